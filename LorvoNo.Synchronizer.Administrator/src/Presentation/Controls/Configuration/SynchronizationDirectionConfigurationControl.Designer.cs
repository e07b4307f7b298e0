namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    partial class SynchronizationDirectionConfigurationControl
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
            this.radioBothWays = new System.Windows.Forms.RadioButton();
            this.radioSixToExternal = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(163, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Set the synchronization direction.";
            // 
            // radioBothWays
            // 
            this.radioBothWays.AutoSize = true;
            this.radioBothWays.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioBothWays.Location = new System.Drawing.Point(6, 27);
            this.radioBothWays.Name = "radioBothWays";
            this.radioBothWays.Size = new System.Drawing.Size(199, 17);
            this.radioBothWays.TabIndex = 0;
            this.radioBothWays.TabStop = true;
            this.radioBothWays.Text = "Su&perOffice CRM <--> External System";
            this.radioBothWays.UseVisualStyleBackColor = true;
            // 
            // radioSixToExternal
            // 
            this.radioSixToExternal.AutoSize = true;
            this.radioSixToExternal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioSixToExternal.Location = new System.Drawing.Point(6, 50);
            this.radioSixToExternal.Name = "radioSixToExternal";
            this.radioSixToExternal.Size = new System.Drawing.Size(193, 17);
            this.radioSixToExternal.TabIndex = 1;
            this.radioSixToExternal.TabStop = true;
            this.radioSixToExternal.Text = "Sup&erOffice CRM --> External System";
            this.radioSixToExternal.UseVisualStyleBackColor = true;
            // 
            // SynchronizationDirectionConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioSixToExternal);
            this.Controls.Add(this.radioBothWays);
            this.Controls.Add(this.label1);
            this.Name = "SynchronizationDirectionConfigurationControl";
            this.Size = new System.Drawing.Size(416, 248);
            this.Load += new System.EventHandler(this.SynchronizationDirectionConfigurationControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radioBothWays;
        private System.Windows.Forms.RadioButton radioSixToExternal;
    }
}
