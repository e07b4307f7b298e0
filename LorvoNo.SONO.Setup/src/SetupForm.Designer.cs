using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace LorvoNo.SONO.Setup
{
    [DesignerGenerated]
    public partial class SetupForm : Office2007Form
    {
        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Required by the Windows Form Designer
        private IContainer components;

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetupForm));
            this.StyleManagerX = new StyleManager(this.components);
            this.SuperTabControlX = new SuperTabControl();
            ((ISupportInitialize)(this.SuperTabControlX)).BeginInit();
            this.SuspendLayout();
            // StyleManagerX
            this.StyleManagerX.ManagerStyle = eStyle.Office2010Blue;
            // SuperTabControlX
            this.SuperTabControlX.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.SuperTabControlX.ControlBox.CloseBox.Name = "";
            this.SuperTabControlX.ControlBox.MenuBox.Name = "";
            this.SuperTabControlX.ControlBox.Name = "";
            this.SuperTabControlX.ControlBox.SubItems.AddRange(new BaseItem[] {
            this.SuperTabControlX.ControlBox.MenuBox,
            this.SuperTabControlX.ControlBox.CloseBox});
            this.SuperTabControlX.ControlBox.Visible = false;
            this.SuperTabControlX.FixedTabSize = new Size(192, 48);
            this.SuperTabControlX.Location = new Point(12, 12);
            this.SuperTabControlX.Name = "SuperTabControlX";
            this.SuperTabControlX.ReorderTabsEnabled = false;
            this.SuperTabControlX.SelectedTabFont = new Font("Tahoma", 8.25F, FontStyle.Bold);
            this.SuperTabControlX.SelectedTabIndex = -1;
            this.SuperTabControlX.Size = new Size(768, 429);
            this.SuperTabControlX.TabAlignment = eTabStripAlignment.Left;
            this.SuperTabControlX.TabFont = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.SuperTabControlX.TabIndex = 0;
            // SetupForm
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(792, 453);
            this.Controls.Add(this.SuperTabControlX);
            this.EnableGlass = false;
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new Size(800, 480);
            this.Name = "SetupForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "SetupForm";
            ((ISupportInitialize)(this.SuperTabControlX)).EndInit();
            this.ResumeLayout(false);
        }

        internal virtual StyleManager StyleManagerX
        {
            [DebuggerNonUserCode]
            get
            {
                return _StyleManagerX;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                _StyleManagerX = value;
            }
        }

        private StyleManager _StyleManagerX;

        internal virtual SuperTabControl SuperTabControlX
        {
            [DebuggerNonUserCode]
            get
            {
                return _SuperTabControlX;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            [DebuggerNonUserCode]
            set
            {
                EventHandler<SuperTabStripSelectedTabChangedEventArgs> handler = SuperTabControlX_SelectedTabChanged;
                EventHandler<SuperTabStripSelectedTabChangingEventArgs> handler1 = SuperTabControlX_SelectedTabChanging;
                if (_SuperTabControlX != null)
                {
                    _SuperTabControlX.SelectedTabChanged -= handler;
                    _SuperTabControlX.SelectedTabChanging -= handler1;
                }

                _SuperTabControlX = value;
                if (_SuperTabControlX != null)
                {
                    _SuperTabControlX.SelectedTabChanged += handler;
                    _SuperTabControlX.SelectedTabChanging += handler1;
                }
            }
        }

        private SuperTabControl _SuperTabControlX;
    }
}
