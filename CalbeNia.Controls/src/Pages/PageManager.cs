using System;
using System.Windows.Forms;

namespace CalbeNia.Controls.Pages
{
    /// <summary>
    /// Holds named pages and tracks which one is selected, raising SelectedViewChanged on every
    /// assignment.
    /// </summary>
    public class PageManager
    {
        public PageManager()
        { }
        /// <summary>
        /// Raised when the selected control changes via <see cref="SelectedControl"/>.
        /// </summary>
        public event EventHandler<PagePanelPageChangedEventArgs> SelectedViewChanged;

        /// <summary>
        /// Gets the <see cref="PagesCollection"/> that can be operated on.
        /// </summary>
        public PagesCollection SelectableControls
        {
            get
            {
                return selectableControls;
            }
        }

        /// <summary>
        /// Gets or sets the selected control.
        /// </summary>
        public Page SelectedControl
        {
            get { return selectedPage; }
            // The event fires on every set, even when the same page is assigned again, and it
            // carries both the new page and the previous one.
            set
            {
                Page oldPage = selectedPage;
                selectedPage = value;
                if (SelectedViewChanged != null)
                {
                    SelectedViewChanged(this, new PagePanelPageChangedEventArgs(selectedPage, oldPage));
                }
            }
        }
        /// <summary>
        /// Looks the page up by name through the collection's string indexer, so lookup failures
        /// come from that indexer.
        /// </summary>
        public void ActivatePage(string pageName)
        {
            SelectedControl = SelectableControls[pageName];
        }
        /// <summary>
        /// Stores the soon to be or currently selected control.
        /// </summary>
        Page selectedPage;
        /// <summary>
        /// The list of selectable controls.
        /// </summary>
        PagesCollection selectableControls = new PagesCollection();

        

       
    }
}
