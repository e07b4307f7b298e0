namespace LorvoNo.Exchange.Synchronizer.Converter
{
    partial class MainForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtSchema = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.cmbDSN = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkUseSmtpAddress = new System.Windows.Forms.CheckBox();
            this.btnEwsTest = new System.Windows.Forms.Button();
            this.rbDelegation = new System.Windows.Forms.RadioButton();
            this.rbImpersonation = new System.Windows.Forms.RadioButton();
            this.btnEwsAutoDiscoverUrl = new System.Windows.Forms.Button();
            this.btnEwsAutodiscover = new System.Windows.Forms.Button();
            this.txtEwsOabUrl = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtEwsUrl = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtEwsDomain = new System.Windows.Forms.TextBox();
            this.txtEwsPassword = new System.Windows.Forms.TextBox();
            this.txtEwsUserName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btnExportV2Database = new System.Windows.Forms.Button();
            this.btnExportV3Database = new System.Windows.Forms.Button();
            this.btnConvertV2 = new System.Windows.Forms.Button();
            this.btnImportV2 = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.lblVersion = new System.Windows.Forms.Label();
            this.btnClearLog = new System.Windows.Forms.Button();
            this.btnSaveLog = new System.Windows.Forms.Button();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog2 = new System.Windows.Forms.SaveFileDialog();
            this.cmbAssociate = new System.Windows.Forms.ComboBox();
            this.lblAssociate = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblAssociate);
            this.groupBox2.Controls.Add(this.cmbAssociate);
            this.groupBox2.Controls.Add(this.txtSchema);
            this.groupBox2.Controls.Add(this.txtPassword);
            this.groupBox2.Controls.Add(this.txtUserName);
            this.groupBox2.Controls.Add(this.cmbDSN);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Location = new System.Drawing.Point(12, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(222, 153);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "SuperOffice Database";
            this.groupBox2.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // txtSchema
            // 
            this.txtSchema.Location = new System.Drawing.Point(71, 98);
            this.txtSchema.Name = "txtSchema";
            this.txtSchema.Size = new System.Drawing.Size(134, 20);
            this.txtSchema.TabIndex = 7;
            this.txtSchema.Text = "crm7";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(71, 74);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(134, 20);
            this.txtPassword.TabIndex = 6;
            this.txtPassword.Text = "crm7myd";
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(71, 50);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(134, 20);
            this.txtUserName.TabIndex = 5;
            this.txtUserName.Text = "crm7";
            // 
            // cmbDSN
            // 
            this.cmbDSN.FormattingEnabled = true;
            this.cmbDSN.Location = new System.Drawing.Point(71, 25);
            this.cmbDSN.Name = "cmbDSN";
            this.cmbDSN.Size = new System.Drawing.Size(134, 21);
            this.cmbDSN.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 101);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(49, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = "Schema:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 77);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(56, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Password:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(7, 53);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(58, 13);
            this.label7.TabIndex = 1;
            this.label7.Text = "Username:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(7, 28);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(33, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "DSN:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkUseSmtpAddress);
            this.groupBox1.Controls.Add(this.btnEwsTest);
            this.groupBox1.Controls.Add(this.rbDelegation);
            this.groupBox1.Controls.Add(this.rbImpersonation);
            this.groupBox1.Controls.Add(this.btnEwsAutoDiscoverUrl);
            this.groupBox1.Controls.Add(this.btnEwsAutodiscover);
            this.groupBox1.Controls.Add(this.txtEwsOabUrl);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.txtEwsUrl);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.txtEwsDomain);
            this.groupBox1.Controls.Add(this.txtEwsPassword);
            this.groupBox1.Controls.Add(this.txtEwsUserName);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Location = new System.Drawing.Point(240, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(446, 153);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Exchange Web Services";
            // 
            // chkUseSmtpAddress
            // 
            this.chkUseSmtpAddress.AutoSize = true;
            this.chkUseSmtpAddress.Location = new System.Drawing.Point(72, 98);
            this.chkUseSmtpAddress.Name = "chkUseSmtpAddress";
            this.chkUseSmtpAddress.Size = new System.Drawing.Size(349, 17);
            this.chkUseSmtpAddress.TabIndex = 54;
            this.chkUseSmtpAddress.Text = "Match users by using smtp address (slower and needs MAPI access)";
            this.chkUseSmtpAddress.UseVisualStyleBackColor = true;
            // 
            // btnEwsTest
            // 
            this.btnEwsTest.Location = new System.Drawing.Point(243, 121);
            this.btnEwsTest.Name = "btnEwsTest";
            this.btnEwsTest.Size = new System.Drawing.Size(104, 23);
            this.btnEwsTest.TabIndex = 53;
            this.btnEwsTest.Text = "Test connection";
            this.btnEwsTest.UseVisualStyleBackColor = true;
            this.btnEwsTest.Click += new System.EventHandler(this.btnEwsTest_Click);
            // 
            // rbDelegation
            // 
            this.rbDelegation.AutoSize = true;
            this.rbDelegation.Checked = true;
            this.rbDelegation.Location = new System.Drawing.Point(339, 77);
            this.rbDelegation.Name = "rbDelegation";
            this.rbDelegation.Size = new System.Drawing.Size(98, 17);
            this.rbDelegation.TabIndex = 52;
            this.rbDelegation.TabStop = true;
            this.rbDelegation.Text = "Use &Delegation";
            this.rbDelegation.UseVisualStyleBackColor = true;
            // 
            // rbImpersonation
            // 
            this.rbImpersonation.AutoSize = true;
            this.rbImpersonation.Location = new System.Drawing.Point(220, 77);
            this.rbImpersonation.Name = "rbImpersonation";
            this.rbImpersonation.Size = new System.Drawing.Size(113, 17);
            this.rbImpersonation.TabIndex = 51;
            this.rbImpersonation.Text = "&Use Impersonation";
            this.rbImpersonation.UseVisualStyleBackColor = true;
            // 
            // btnEwsAutoDiscoverUrl
            // 
            this.btnEwsAutoDiscoverUrl.Location = new System.Drawing.Point(102, 121);
            this.btnEwsAutoDiscoverUrl.Name = "btnEwsAutoDiscoverUrl";
            this.btnEwsAutoDiscoverUrl.Size = new System.Drawing.Size(135, 23);
            this.btnEwsAutoDiscoverUrl.TabIndex = 19;
            this.btnEwsAutoDiscoverUrl.Text = "Autodiscover via URL";
            this.btnEwsAutoDiscoverUrl.UseVisualStyleBackColor = true;
            this.btnEwsAutoDiscoverUrl.Click += new System.EventHandler(this.btnEwsAutoDiscoverUrl_Click);
            // 
            // btnEwsAutodiscover
            // 
            this.btnEwsAutodiscover.Location = new System.Drawing.Point(11, 121);
            this.btnEwsAutodiscover.Name = "btnEwsAutodiscover";
            this.btnEwsAutodiscover.Size = new System.Drawing.Size(85, 23);
            this.btnEwsAutodiscover.TabIndex = 18;
            this.btnEwsAutodiscover.Text = "Autodiscover";
            this.btnEwsAutodiscover.UseVisualStyleBackColor = true;
            this.btnEwsAutodiscover.Click += new System.EventHandler(this.btnEwsAutodiscover_Click);
            // 
            // txtEwsOabUrl
            // 
            this.txtEwsOabUrl.Location = new System.Drawing.Point(282, 49);
            this.txtEwsOabUrl.Name = "txtEwsOabUrl";
            this.txtEwsOabUrl.Size = new System.Drawing.Size(152, 20);
            this.txtEwsOabUrl.TabIndex = 17;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(217, 52);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(48, 13);
            this.label9.TabIndex = 16;
            this.label9.Text = "OAB Url:";
            // 
            // txtEwsUrl
            // 
            this.txtEwsUrl.Location = new System.Drawing.Point(282, 25);
            this.txtEwsUrl.Name = "txtEwsUrl";
            this.txtEwsUrl.Size = new System.Drawing.Size(152, 20);
            this.txtEwsUrl.TabIndex = 15;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(217, 28);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(62, 13);
            this.label4.TabIndex = 14;
            this.label4.Text = "Service Url:";
            // 
            // txtEwsDomain
            // 
            this.txtEwsDomain.Location = new System.Drawing.Point(72, 73);
            this.txtEwsDomain.Name = "txtEwsDomain";
            this.txtEwsDomain.Size = new System.Drawing.Size(134, 20);
            this.txtEwsDomain.TabIndex = 13;
            // 
            // txtEwsPassword
            // 
            this.txtEwsPassword.Location = new System.Drawing.Point(72, 49);
            this.txtEwsPassword.Name = "txtEwsPassword";
            this.txtEwsPassword.Size = new System.Drawing.Size(134, 20);
            this.txtEwsPassword.TabIndex = 12;
            this.txtEwsPassword.UseSystemPasswordChar = true;
            // 
            // txtEwsUserName
            // 
            this.txtEwsUserName.Location = new System.Drawing.Point(72, 25);
            this.txtEwsUserName.Name = "txtEwsUserName";
            this.txtEwsUserName.Size = new System.Drawing.Size(134, 20);
            this.txtEwsUserName.TabIndex = 11;
            this.txtEwsUserName.Text = "Exchange";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 76);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Domain:";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Password:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 28);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Username:";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnExportV2Database);
            this.groupBox3.Controls.Add(this.btnExportV3Database);
            this.groupBox3.Controls.Add(this.btnConvertV2);
            this.groupBox3.Controls.Add(this.btnImportV2);
            this.groupBox3.Location = new System.Drawing.Point(692, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(192, 153);
            this.groupBox3.TabIndex = 9;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Options";
            this.groupBox3.Enter += new System.EventHandler(this.groupBox3_Enter);
            // 
            // btnExportV2Database
            // 
            this.btnExportV2Database.Location = new System.Drawing.Point(10, 97);
            this.btnExportV2Database.Name = "btnExportV2Database";
            this.btnExportV2Database.Size = new System.Drawing.Size(170, 23);
            this.btnExportV2Database.TabIndex = 3;
            this.btnExportV2Database.Text = "Export Backup Database";
            this.btnExportV2Database.UseVisualStyleBackColor = true;
            this.btnExportV2Database.Click += new System.EventHandler(this.btnExportV2Database_Click);
            // 
            // btnExportV3Database
            // 
            this.btnExportV3Database.Location = new System.Drawing.Point(10, 71);
            this.btnExportV3Database.Name = "btnExportV3Database";
            this.btnExportV3Database.Size = new System.Drawing.Size(170, 23);
            this.btnExportV3Database.TabIndex = 2;
            this.btnExportV3Database.Text = "Export Converted Database";
            this.btnExportV3Database.UseVisualStyleBackColor = true;
            this.btnExportV3Database.Click += new System.EventHandler(this.btnExportV3Database_Click);
            // 
            // btnConvertV2
            // 
            this.btnConvertV2.Location = new System.Drawing.Point(10, 45);
            this.btnConvertV2.Name = "btnConvertV2";
            this.btnConvertV2.Size = new System.Drawing.Size(170, 23);
            this.btnConvertV2.TabIndex = 1;
            this.btnConvertV2.Text = "Convert V2 Database to V3";
            this.btnConvertV2.UseVisualStyleBackColor = true;
            this.btnConvertV2.Click += new System.EventHandler(this.btnConvertV2_Click);
            // 
            // btnImportV2
            // 
            this.btnImportV2.Location = new System.Drawing.Point(10, 19);
            this.btnImportV2.Name = "btnImportV2";
            this.btnImportV2.Size = new System.Drawing.Size(170, 23);
            this.btnImportV2.TabIndex = 0;
            this.btnImportV2.Text = "Backup Synchronizer Database";
            this.btnImportV2.UseVisualStyleBackColor = true;
            this.btnImportV2.Click += new System.EventHandler(this.btnImportV2_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.lblVersion);
            this.groupBox4.Controls.Add(this.btnClearLog);
            this.groupBox4.Controls.Add(this.btnSaveLog);
            this.groupBox4.Controls.Add(this.txtLog);
            this.groupBox4.Location = new System.Drawing.Point(12, 171);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(872, 377);
            this.groupBox4.TabIndex = 10;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Messages";
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(7, 352);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(48, 13);
            this.lblVersion.TabIndex = 6;
            this.lblVersion.Text = "Version: ";
            // 
            // btnClearLog
            // 
            this.btnClearLog.Location = new System.Drawing.Point(514, 347);
            this.btnClearLog.Name = "btnClearLog";
            this.btnClearLog.Size = new System.Drawing.Size(170, 23);
            this.btnClearLog.TabIndex = 5;
            this.btnClearLog.Text = "Clear log";
            this.btnClearLog.UseVisualStyleBackColor = true;
            this.btnClearLog.Click += new System.EventHandler(this.btnClearLog_Click);
            // 
            // btnSaveLog
            // 
            this.btnSaveLog.Location = new System.Drawing.Point(690, 347);
            this.btnSaveLog.Name = "btnSaveLog";
            this.btnSaveLog.Size = new System.Drawing.Size(170, 23);
            this.btnSaveLog.TabIndex = 4;
            this.btnSaveLog.Text = "Save log";
            this.btnSaveLog.UseVisualStyleBackColor = true;
            this.btnSaveLog.Click += new System.EventHandler(this.btnSaveLog_Click);
            // 
            // txtLog
            // 
            this.txtLog.BackColor = System.Drawing.Color.White;
            this.txtLog.Location = new System.Drawing.Point(10, 19);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLog.Size = new System.Drawing.Size(850, 321);
            this.txtLog.TabIndex = 0;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.FileName = "backup.xml";
            this.saveFileDialog1.Filter = "Synchronizer Backup (*.xml)|*.xml|All files|*.*";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "backup.xml";
            this.openFileDialog1.Filter = "Synchronizer Backup (*.xml)|*.xml|All files|*.*";
            // 
            // saveFileDialog2
            // 
            this.saveFileDialog2.FileName = "conversion.txt";
            this.saveFileDialog2.Filter = "Synchronizer Conversion Logfile (*.txt)|*.txt|All files|*.*";
            // 
            // cmbAssociate
            // 
            this.cmbAssociate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAssociate.FormattingEnabled = true;
            this.cmbAssociate.Location = new System.Drawing.Point(71, 123);
            this.cmbAssociate.Name = "cmbAssociate";
            this.cmbAssociate.Size = new System.Drawing.Size(134, 21);
            this.cmbAssociate.TabIndex = 8;
            this.cmbAssociate.DropDown += new System.EventHandler(this.cmbAssociate_DropDown);
            this.cmbAssociate.Enter += new System.EventHandler(this.cmbAssociate_Enter);
            // 
            // lblAssociate
            // 
            this.lblAssociate.AutoSize = true;
            this.lblAssociate.Location = new System.Drawing.Point(7, 126);
            this.lblAssociate.Name = "lblAssociate";
            this.lblAssociate.Size = new System.Drawing.Size(56, 13);
            this.lblAssociate.TabIndex = 9;
            this.lblAssociate.Text = "Associate:";
            this.lblAssociate.Click += new System.EventHandler(this.label10_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(892, 555);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(908, 594);
            this.MinimumSize = new System.Drawing.Size(908, 594);
            this.Name = "MainForm";
            this.Text = "LorvoNo Synchronizer Exchange Version Converter";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.ComboBox cmbDSN;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtSchema;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnImportV2;
        private System.Windows.Forms.Button btnConvertV2;
        private System.Windows.Forms.Button btnExportV3Database;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox txtEwsDomain;
        private System.Windows.Forms.TextBox txtEwsPassword;
        private System.Windows.Forms.TextBox txtEwsUserName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnEwsAutodiscover;
        private System.Windows.Forms.TextBox txtEwsOabUrl;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtEwsUrl;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnEwsAutoDiscoverUrl;
        private System.Windows.Forms.RadioButton rbDelegation;
        private System.Windows.Forms.RadioButton rbImpersonation;
        private System.Windows.Forms.Button btnEwsTest;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button btnExportV2Database;
        private System.Windows.Forms.TextBox txtLog;
        private System.Windows.Forms.Button btnSaveLog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog2;
        private System.Windows.Forms.Button btnClearLog;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.CheckBox chkUseSmtpAddress;
        private System.Windows.Forms.Label lblAssociate;
        private System.Windows.Forms.ComboBox cmbAssociate;
    }
}
