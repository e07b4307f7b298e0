using CalbeNia.Controls;
using System.Windows.Forms;
using System.Drawing;
using CalbeNia.Controls.Pages;
namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    partial class MainConfigurationControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.pagePanel = new CalbeNia.Controls.Pages.PagePanel();
            this.viewPanelSelector = new CalbeNia.Controls.Pages.PageComboBoxSelector();
            this.separator1 = new CalbeNia.Controls.Separator();
            this.lblStatusMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.Gray;
            this.label1.Location = new System.Drawing.Point(20, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "View Panel";
            // 
            // pagePanel
            // 
            this.pagePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pagePanel.BackColor = System.Drawing.Color.Transparent;
            this.pagePanel.Location = new System.Drawing.Point(20, 84);
            this.pagePanel.Name = "pagePanel";
            this.pagePanel.PageManager = null;
            this.pagePanel.Size = new System.Drawing.Size(342, 206);
            this.pagePanel.TabIndex = 4;
            // 
            // viewPanelSelector
            // 
            this.viewPanelSelector.BackColor = System.Drawing.Color.Transparent;
            this.viewPanelSelector.Location = new System.Drawing.Point(20, 24);
            this.viewPanelSelector.Name = "viewPanelSelector";
            this.viewPanelSelector.PageManager = null;
            this.viewPanelSelector.Size = new System.Drawing.Size(188, 24);
            this.viewPanelSelector.TabIndex = 1;
            // 
            // separator1
            // 
            this.separator1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separator1.BackColor = System.Drawing.Color.White;
            this.separator1.BackgroundImage = global::LorvoNo.Synchronizer.Administrator.Properties.Resources.data;
            this.separator1.LineWidth = 1;
            this.separator1.Location = new System.Drawing.Point(20, 54);
            this.separator1.Name = "separator1";
            this.separator1.Orientation = CalbeNia.Controls.SeparatorOrientation.Regular;
            this.separator1.Size = new System.Drawing.Size(342, 23);
            this.separator1.TabIndex = 0;
            this.separator1.Text = "separator1";
            // 
            // lblStatusMessage
            // 
            this.lblStatusMessage.AutoSize = true;
            this.lblStatusMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblStatusMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatusMessage.ForeColor = System.Drawing.Color.Red;
            this.lblStatusMessage.Location = new System.Drawing.Point(224, 24);
            this.lblStatusMessage.Name = "lblStatusMessage";
            this.lblStatusMessage.Size = new System.Drawing.Size(0, 13);
            this.lblStatusMessage.TabIndex = 5;
            // 
            // MainConfigurationControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::LorvoNo.Synchronizer.Administrator.Properties.Resources.data;
            this.Controls.Add(this.lblStatusMessage);
            this.Controls.Add(this.pagePanel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.viewPanelSelector);
            this.Controls.Add(this.separator1);
            this.Name = "MainConfigurationControl";
            this.Size = new System.Drawing.Size(385, 293);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        private Separator separator1;
        private PageComboBoxSelector viewPanelSelector;
        private Label label1;
        private PagePanel pagePanel;
        private Label lblStatusMessage;
    }
}
