using System ;

namespace CalbeNia.Controls.Pages
{
    /// <summary>
    /// Stores information about the a selectable <see cref="System.Windows.Forms.Control"/> change.
    /// </summary>
    public class PagePanelPageChangedEventArgs : EventArgs
    {
        /// <summary>
        /// These are value copies of the pages, so changing a page never alters the arguments
        /// already raised.
        /// </summary>
        Page newPage,oldPage;

        /// <summary>
        /// Gets or sets the new <see cref="System.Windows.Forms.Control"/>.
        /// </summary>
        public Page NewPage
        {
            // The setters allow handlers to overwrite the pages. Because PageManager does not read
            // the arguments back afterwards, overwriting them does not change which page is
            // selected.
            get { return newPage; }
            set { newPage = value; }
        }
        /// <summary>
        /// Gets or sets the old <see cref="System.Windows.Forms.Control"/>.
        /// </summary>
        public Page OldPage
        {
            get { return oldPage; }
            set { oldPage = value; }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PagePanelPageChangedEventArgs"/>.
        /// </summary>
        /// <param name="newPage">The new page to display.</param>
        /// <param name="oldPage">The old page before being switched.</param>
        public PagePanelPageChangedEventArgs(Page newPage, Page oldPage)
        {
            // On the first selection, oldPage is a default Page with a null Name and a null
            // Control.
            this.newPage = newPage;
            this.oldPage = oldPage;
        }
    }
}
