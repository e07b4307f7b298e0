/*
 * Hosts the control of each page, docked to fill the panel, and shows only the selected one.
 * Controls are added when the manager's page collection changes. When the selection changes, the
 * old page's control is hidden and the new one is shown and brought to the front. Pages without a
 * control are skipped.
 */
using System.Windows.Forms;

namespace CalbeNia.Controls.Pages
{
    /// <summary>
    /// A panel that holds the controls of a <see cref="PageManager"/>'s pages and shows the
    /// selected one, filling the panel.
    /// </summary>
    public class PagePanel : Panel
    {
        PageManager pageManager;

        /// <summary>
        /// Gets or sets the manager whose pages this panel shows.
        /// </summary>
        public PageManager PageManager
        {
            get { return pageManager; }
            set
            {
                if (pageManager != null)
                {
                    pageManager.SelectedViewChanged -= PageManager_SelectedViewChanged;
                    pageManager.SelectableControls.CollectionChanged -= SelectableControls_CollectionChanged;
                }
                pageManager = value;
                // Removes the previous manager's controls; with a null manager the panel stays
                // empty.
                Controls.Clear();
                if (pageManager != null)
                {
                    pageManager.SelectedViewChanged += PageManager_SelectedViewChanged;
                    pageManager.SelectableControls.CollectionChanged += SelectableControls_CollectionChanged;
                    SelectableControls_CollectionChanged(this, null);
                    ShowPage(pageManager.SelectedControl);
                }
            }
        }

        void SelectableControls_CollectionChanged(object sender, System.EventArgs e)
        {
            foreach (Page page in pageManager.SelectableControls)
            {
                // The Parent check keeps a control that is already hosted from being added again
                // on each collection change.
                if (page.Control != null && page.Control.Parent != this)
                {
                    page.Control.Dock = DockStyle.Fill;
                    Controls.Add(page.Control);
                }
            }
        }

        void PageManager_SelectedViewChanged(object sender, PagePanelPageChangedEventArgs e)
        {
            // When both pages share one control, it is not hidden, so it stays visible.
            if (e.OldPage.Control != null && e.OldPage.Control != e.NewPage.Control)
            {
                e.OldPage.Control.Visible = false;
            }
            ShowPage(e.NewPage);
        }

        void ShowPage(Page page)
        {
            if (page.Control != null)
            {
                page.Control.Visible = true;
                // Brings the control to the top of the z-order, so it covers any other filled page
                // controls that are still visible.
                page.Control.BringToFront();
            }
        }
    }
}
