// Stand-in for DevComponents DotNetBar: SuperTabControl with its items, over plain WinForms controls.
// The tab headers are labels in a strip at the left; the selected tab's page fills the rest.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class BaseItem
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
        public List<BaseItem> SubItems { get; } = new List<BaseItem>();
    }

    public class SuperTabControlBox : BaseItem
    {
        public BaseItem MenuBox { get; } = new BaseItem();
        public BaseItem CloseBox { get; } = new BaseItem();
    }

    public class SuperTabItem : BaseItem
    {
        public Control AttachedControl { get; internal set; }
        internal Label Header;
    }

    public class SuperTabStripSelectedTabChangingEventArgs : EventArgs
    {
        public BaseItem OldValue { get; internal set; }
        public BaseItem NewValue { get; internal set; }
        public bool Cancel { get; set; }
    }

    public class SuperTabStripSelectedTabChangedEventArgs : EventArgs
    {
        public BaseItem OldValue { get; internal set; }
        public BaseItem NewValue { get; internal set; }
    }

    public class SuperTabControl : Control, ISupportInitialize
    {
        readonly Panel strip = new Panel { Dock = DockStyle.Left, BackColor = SystemColors.ControlDark };
        Size fixedTabSize = new Size(120, 24);
        SuperTabItem selectedTab;

        public SuperTabControl() { strip.Width = fixedTabSize.Width; Controls.Add(strip); }

        public event EventHandler<SuperTabStripSelectedTabChangingEventArgs> SelectedTabChanging;
        public event EventHandler<SuperTabStripSelectedTabChangedEventArgs> SelectedTabChanged;

        /// <summary>
        /// The menu box and close box are only held and never drawn, whatever their Visible says,
        /// unlike DotNetBar, which shows them in the tab strip.
        /// </summary>
        public SuperTabControlBox ControlBox { get; } = new SuperTabControlBox();
        public List<BaseItem> Tabs { get; } = new List<BaseItem>();
        /// <summary>
        /// ReorderTabsEnabled is only held: headers cannot be dragged, unlike DotNetBar, where it
        /// lets the user reorder tabs by dragging them.
        /// </summary>
        public bool ReorderTabsEnabled { get; set; }
        public Font TabFont { get; set; }
        public Font SelectedTabFont { get; set; }
        /// <summary>
        /// TabAlignment is only held, and the strip stays docked at the left, unlike DotNetBar,
        /// where this property puts the tab strip on the chosen side.
        /// </summary>
        public eTabStripAlignment TabAlignment { get; set; }
        public Size FixedTabSize { get { return fixedTabSize; } set { fixedTabSize = value; strip.Width = value.Width; } }
        public int SelectedTabIndex { get { return Tabs.IndexOf(selectedTab); } set { if (value >= 0 && value < Tabs.Count) SelectedTab = (SuperTabItem)Tabs[value]; } }

        public SuperTabItem CreateTab(string text)
        {
            // The page gets the page area's size before it docks, so the anchored controls put on it keep their margins.
            var page = new Panel { Bounds = new Rectangle(strip.Width, 0, Math.Max(0, Width - strip.Width), Height), Visible = false };
            page.Dock = DockStyle.Fill;
            var tab = new SuperTabItem { Text = text, AttachedControl = page };
            tab.Header = new Label { Text = text, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(8, 0, 0, 0), Font = TabFont ?? Font,
                Bounds = new Rectangle(0, Tabs.Count * fixedTabSize.Height, fixedTabSize.Width, fixedTabSize.Height) };
            tab.Header.Click += (s, e) => SelectedTab = tab;
            Tabs.Add(tab);
            strip.Controls.Add(tab.Header);
            Controls.Add(tab.AttachedControl);
            tab.AttachedControl.BringToFront();
            return tab;
        }

        public SuperTabItem SelectedTab
        {
            get { return selectedTab; }
            set
            {
                if (value == selectedTab) return;
                var changing = new SuperTabStripSelectedTabChangingEventArgs { OldValue = selectedTab, NewValue = value };
                SelectedTabChanging?.Invoke(this, changing);
                if (changing.Cancel) return;
                var old = selectedTab;
                selectedTab = value;
                foreach (SuperTabItem tab in Tabs)
                {
                    bool on = tab == value;
                    tab.Header.Font = on ? SelectedTabFont ?? Font : TabFont ?? Font;
                    tab.Header.BackColor = on ? SystemColors.Window : SystemColors.Control;
                    tab.AttachedControl.Visible = on;
                }
                SelectedTabChanged?.Invoke(this, new SuperTabStripSelectedTabChangedEventArgs { OldValue = old, NewValue = value });
            }
        }

        public bool SelectNextTab() { return SelectAt(SelectedTabIndex + 1); }
        public bool SelectPreviousTab() { return SelectAt(SelectedTabIndex - 1); }

        bool SelectAt(int index)
        {
            if (index < 0 || index >= Tabs.Count) return false;
            SelectedTab = (SuperTabItem)Tabs[index];
            return SelectedTab == Tabs[index];
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
