/*
 * Keeps a drop-down list in step with a PageManager. The list is refilled from SelectableControls
 * whenever that collection changes. A selection change in the manager moves the list's choice, and
 * a choice made in the list activates the named page. Both directions compare names first, so a
 * change coming from one side does not start the other again.
 */
using System;
using System.Windows.Forms;

namespace CalbeNia.Controls.Pages
{
    /// <summary>
    /// A drop-down list of the names of a <see cref="PageManager"/>'s pages; choosing one selects
    /// that page, and a page selected elsewhere is shown as chosen.
    /// </summary>
    public class PageComboBoxSelector : UserControl
    {
        readonly ComboBox comboBox = new ComboBox();
        PageManager pageManager;

        public PageComboBoxSelector()
        {
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.Dock = DockStyle.Fill;
            comboBox.SelectedIndexChanged += ComboBox_SelectedIndexChanged;
            Controls.Add(comboBox);
        }

        /// <summary>
        /// Gets or sets the manager whose pages are listed.
        /// </summary>
        public PageManager PageManager
        {
            get { return pageManager; }
            set
            {
                // Unhooks the previous manager so its events no longer reach this control.
                if (pageManager != null)
                {
                    pageManager.SelectedViewChanged -= PageManager_SelectedViewChanged;
                    pageManager.SelectableControls.CollectionChanged -= SelectableControls_CollectionChanged;
                }
                pageManager = value;
                if (pageManager != null)
                {
                    pageManager.SelectedViewChanged += PageManager_SelectedViewChanged;
                    pageManager.SelectableControls.CollectionChanged += SelectableControls_CollectionChanged;
                }
                // Rebuilds the list at once for the new manager; when the new manager is null, the
                // list is left empty.
                SelectableControls_CollectionChanged(this, null);
            }
        }

        void SelectableControls_CollectionChanged(object sender, EventArgs e)
        {
            // Clearing leaves no selected item, so any SelectedIndexChanged this raises finds a
            // null name and activates nothing.
            comboBox.Items.Clear();
            if (pageManager == null)
            {
                return;
            }
            foreach (Page page in pageManager.SelectableControls)
            {
                comboBox.Items.Add(page.Name);
            }
            // Assigning this raises SelectedIndexChanged, which finds the name already selected in
            // the manager and does not activate it again.
            comboBox.SelectedItem = pageManager.SelectedControl.Name;
        }

        void PageManager_SelectedViewChanged(object sender, PagePanelPageChangedEventArgs e)
        {
            if (!Equals(comboBox.SelectedItem, e.NewPage.Name))
            {
                comboBox.SelectedItem = e.NewPage.Name;
            }
        }

        void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = comboBox.SelectedItem as string;
            // The name check stops the combo box from activating a page the manager already has
            // selected, which happens when the manager itself moved the selection.
            if (pageManager != null && name != null && name != pageManager.SelectedControl.Name)
            {
                pageManager.ActivatePage(name);
            }
        }
    }
}
