/*
 * Runs a step-by-step setup wizard in a tabbed form. The constructor stores the form and a new
 * SetupController in SetupFormModule, sets the title, and builds one tab per panel through Init
 * and InitPanel. It then disables Previous on the first panel and Next on the last, and selects
 * the first tab. Tabs and panels point to each other through their Tag properties. The navigation
 * methods set TabChanging around each selection, and the changing handler cancels every selection
 * made while it is false.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;

namespace LorvoNo.SONO.Setup
{
    public partial class SetupForm
    {
        /// <summary>
        /// Setting the title also rebuilds TitleText as right-aligned, white, bold HTML holding the
        /// upper-cased, letter-spaced title.
        /// </summary>
        public string FormTitle
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
                string str = "";
                // Each letter is followed by a space and each space becomes two &nbsp;, so "My
                // App" gives "M Y &nbsp;&nbsp;A P P ".
                foreach (char ch in Text.ToUpper().ToCharArray()) {
                    if (ch.ToString() == " ") {
                        str += "&nbsp;&nbsp;";
                    } else {
                        str += ch.ToString() + " ";
                    }
                }
                TitleText = @"<p align='right'><font color='#FFFFFF' size='4'><br /><b>" + str + @"</b></font></p>";
            }
        }

        /// <summary>
        /// True only while one of the four navigation methods is changing the selection.
        /// </summary>
        bool TabChanging;

        public SetupForm()
        {
            TabChanging = false;
            MessageBoxEx.ButtonsDividerVisible = false;
            TaskDialog.EnableGlass = false;
            InitializeComponent();
            // The form and controller are stored in SetupFormModule before Init creates any panel.
            SetupFormModule._SetupForm = this;
            SetupFormModule._SetupController = new SetupController();
            FormTitle = My.MyProject.Application.Info.Description;
            // Init must run before the next lines, which read Tabs[0] and the last tab and cast
            // their Tag to SetupPanel; with no tabs, Tabs[0] would throw.
            Init();

            (SuperTabControlX.Tabs[0].Tag as SetupPanel).ButtonXPrevious.Enabled = false;
            (SuperTabControlX.Tabs[SuperTabControlX.Tabs.Count - 1].Tag as SetupPanel).ButtonXNext.Enabled = false;

            FirstTab();
        }

        /// <summary>
        /// Tabs are created in call order, so this order is the sequence that PrevTab and NextTab
        /// walk through.
        /// </summary>
        protected virtual void Init()
        {
            SetupPanel _SetupPanel = new SetupPanelWelcome();
            InitPanel(ref _SetupPanel);
            _SetupPanel = new SetupPanelDeployAs64Bit();
            InitPanel(ref _SetupPanel);
            _SetupPanel = new SetupPanelSystemCheck();
            InitPanel(ref _SetupPanel);
            _SetupPanel = new SetupPanelCopyFiles();
            InitPanel(ref _SetupPanel);
            _SetupPanel = new SetupPanelUpdateConfiguration();
            InitPanel(ref _SetupPanel);
            _SetupPanel = new SetupPanelFinished();
            InitPanel(ref _SetupPanel);
        }

        /// <summary>
        /// The tab and panel are cross-linked through Tag, which the SelectedTabChanged handler
        /// uses to reach the panel.
        /// </summary>
        protected void InitPanel(ref SetupPanel _SetupPanel)
        {
            var _SetupTab = SuperTabControlX.CreateTab(_SetupPanel.PanelTitle);
            _SetupTab.Tag = _SetupPanel;
            _SetupPanel.Tag = _SetupTab;
            _SetupPanel.Dock = DockStyle.Fill;
            _SetupTab.AttachedControl.Controls.Add(_SetupPanel);
        }

        public void FirstTab()
        {
            // Raised before the selection and cleared after it, so the SelectedTabChanging event
            // fired by the assignment is not cancelled.
            TabChanging = true;

            SuperTabControlX.SelectedTab = (SuperTabItem)SuperTabControlX.Tabs[0];

            TabChanging = false;
        }

        public void PrevTab()
        {
            TabChanging = true;

            SuperTabControlX.SelectPreviousTab();

            TabChanging = false;
        }

        public void NextTab()
        {
            TabChanging = true;
            SuperTabControlX.SelectNextTab();
            TabChanging = false;
        }

        public void LastTab()
        {
            TabChanging = true;

            SuperTabControlX.SelectedTab = (SuperTabItem)SuperTabControlX.Tabs[SuperTabControlX.Tabs.Count - 1];

            TabChanging = false;
        }

        private void SuperTabControlX_SelectedTabChanging(object sender, SuperTabStripSelectedTabChangingEventArgs e)
        {
            // Only FirstTab, PrevTab, NextTab and LastTab set TabChanging, so a click on a side tab
            // is cancelled here and the wizard buttons are the only way to move between stages.
            if (!TabChanging) {
                e.Cancel = true;
            }
        }

        private void SuperTabControlX_SelectedTabChanged(object sender, SuperTabStripSelectedTabChangedEventArgs e)
        {
            // Refreshes a panel each time its tab becomes selected, including the first tab shown
            // by FirstTab.
            if (e.NewValue.Tag is SetupPanel) {
                ((SetupPanel)e.NewValue.Tag).PanelRefresh();
            }
        }
    }
}
