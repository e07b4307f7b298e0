namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    partial class SuperOfficeSIXSettingsConfigurationControl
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
            this.label2 = new System.Windows.Forms.Label();
            this.cbTaskType1 = new System.Windows.Forms.ComboBox();
            this.cbTaskType2 = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbTaskType3 = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.rbSubject2 = new System.Windows.Forms.RadioButton();
            this.rbSubject1 = new System.Windows.Forms.RadioButton();
            this.chkAddress = new System.Windows.Forms.CheckBox();
            this.chkTaskFirst = new System.Windows.Forms.CheckBox();
            this.chkProject = new System.Windows.Forms.CheckBox();
            this.chkSelection = new System.Windows.Forms.CheckBox();
            this.lblSelection = new System.Windows.Forms.Label();
            this.cbSearchCategories = new System.Windows.Forms.ComboBox();
            this.rbSubject3 = new System.Windows.Forms.RadioButton();
            this.chkNoSuperOfficeAlarm = new System.Windows.Forms.CheckBox();
            this.rbSubject4 = new System.Windows.Forms.RadioButton();
            this.txtSubjectFormat = new System.Windows.Forms.TextBox();
            this.btnSelectCustomSubjectFormat = new System.Windows.Forms.Button();
            this.chkParticipants = new System.Windows.Forms.CheckBox();
            this.chkMatchCategory = new System.Windows.Forms.CheckBox();
            this.chkPendingInvitesPrivate = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(239, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Configure the specific SuperOffice CRM Settings.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label2.Location = new System.Drawing.Point(3, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(353, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Default SuperOffice CRM Follow-up type for normal External Appointment:";
            // 
            // cbTaskType1
            // 
            this.cbTaskType1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTaskType1.FormattingEnabled = true;
            this.cbTaskType1.Location = new System.Drawing.Point(6, 39);
            this.cbTaskType1.Name = "cbTaskType1";
            this.cbTaskType1.Size = new System.Drawing.Size(202, 21);
            this.cbTaskType1.TabIndex = 0;
            // 
            // cbTaskType2
            // 
            this.cbTaskType2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTaskType2.FormattingEnabled = true;
            this.cbTaskType2.Location = new System.Drawing.Point(6, 90);
            this.cbTaskType2.Name = "cbTaskType2";
            this.cbTaskType2.Size = new System.Drawing.Size(202, 21);
            this.cbTaskType2.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label3.Location = new System.Drawing.Point(3, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(352, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Default SuperOffice CRM Follow-up type for all-day External Appointment:";
            // 
            // cbTaskType3
            // 
            this.cbTaskType3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTaskType3.FormattingEnabled = true;
            this.cbTaskType3.Location = new System.Drawing.Point(6, 143);
            this.cbTaskType3.Name = "cbTaskType3";
            this.cbTaskType3.Size = new System.Drawing.Size(202, 21);
            this.cbTaskType3.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label4.Location = new System.Drawing.Point(3, 127);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(240, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "Default SuperOffice CRM Task for External Task:\r\n";
            // 
            // rbSubject2
            // 
            this.rbSubject2.AutoSize = true;
            this.rbSubject2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbSubject2.Location = new System.Drawing.Point(6, 219);
            this.rbSubject2.Name = "rbSubject2";
            this.rbSubject2.Size = new System.Drawing.Size(310, 17);
            this.rbSubject2.TabIndex = 4;
            this.rbSubject2.TabStop = true;
            this.rbSubject2.Text = "Ext&ernal Subject line: <250 Characters of App. or Task Text>\r\n";
            this.rbSubject2.UseVisualStyleBackColor = true;
            // 
            // rbSubject1
            // 
            this.rbSubject1.AutoSize = true;
            this.rbSubject1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbSubject1.Location = new System.Drawing.Point(6, 196);
            this.rbSubject1.Name = "rbSubject1";
            this.rbSubject1.Size = new System.Drawing.Size(382, 17);
            this.rbSubject1.TabIndex = 3;
            this.rbSubject1.TabStop = true;
            this.rbSubject1.Text = "E&xternal Subject line: <Company> <Person> <Phone Number> <Task Type>\r\n";
            this.rbSubject1.UseVisualStyleBackColor = true;
            // 
            // chkAddress
            // 
            this.chkAddress.AutoSize = true;
            this.chkAddress.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkAddress.Location = new System.Drawing.Point(6, 293);
            this.chkAddress.Name = "chkAddress";
            this.chkAddress.Size = new System.Drawing.Size(200, 17);
            this.chkAddress.TabIndex = 6;
            this.chkAddress.Text = "Set a&ddress in Appointment and Task";
            this.chkAddress.UseVisualStyleBackColor = true;
            // 
            // chkTaskFirst
            // 
            this.chkTaskFirst.AutoSize = true;
            this.chkTaskFirst.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkTaskFirst.Location = new System.Drawing.Point(6, 360);
            this.chkTaskFirst.Name = "chkTaskFirst";
            this.chkTaskFirst.Size = new System.Drawing.Size(235, 17);
            this.chkTaskFirst.TabIndex = 7;
            this.chkTaskFirst.Text = "Set Tas&k type as first item in External Subject";
            this.chkTaskFirst.UseVisualStyleBackColor = true;
            // 
            // chkProject
            // 
            this.chkProject.AutoSize = true;
            this.chkProject.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkProject.Location = new System.Drawing.Point(6, 382);
            this.chkProject.Name = "chkProject";
            this.chkProject.Size = new System.Drawing.Size(225, 17);
            this.chkProject.TabIndex = 8;
            this.chkProject.Text = "Set Pr&oject name in Appointment and Task";
            this.chkProject.UseVisualStyleBackColor = true;
            // 
            // chkSelection
            // 
            this.chkSelection.AutoSize = true;
            this.chkSelection.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkSelection.Location = new System.Drawing.Point(6, 405);
            this.chkSelection.Name = "chkSelection";
            this.chkSelection.Size = new System.Drawing.Size(219, 17);
            this.chkSelection.TabIndex = 9;
            this.chkSelection.Text = "Syn&chronize SuperOffice CRM Selections";
            this.chkSelection.UseVisualStyleBackColor = true;
            this.chkSelection.CheckedChanged += new System.EventHandler(this.chkSelection_CheckedChanged);
            // 
            // lblSelection
            // 
            this.lblSelection.AutoSize = true;
            this.lblSelection.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblSelection.Location = new System.Drawing.Point(21, 428);
            this.lblSelection.Name = "lblSelection";
            this.lblSelection.Size = new System.Drawing.Size(225, 13);
            this.lblSelection.TabIndex = 21;
            this.lblSelection.Text = "Selection type for SuperOffice CRM Selection:";
            // 
            // cbSearchCategories
            // 
            this.cbSearchCategories.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSearchCategories.FormattingEnabled = true;
            this.cbSearchCategories.Location = new System.Drawing.Point(24, 444);
            this.cbSearchCategories.Name = "cbSearchCategories";
            this.cbSearchCategories.Size = new System.Drawing.Size(202, 21);
            this.cbSearchCategories.TabIndex = 10;
            // 
            // rbSubject3
            // 
            this.rbSubject3.AutoSize = true;
            this.rbSubject3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbSubject3.Location = new System.Drawing.Point(6, 242);
            this.rbSubject3.Name = "rbSubject3";
            this.rbSubject3.Size = new System.Drawing.Size(318, 17);
            this.rbSubject3.TabIndex = 5;
            this.rbSubject3.TabStop = true;
            this.rbSubject3.Text = "Exte&rnal Subject line: <Task Type> <First line of App. or Task>";
            this.rbSubject3.UseVisualStyleBackColor = true;
            // 
            // chkNoSuperOfficeAlarm
            // 
            this.chkNoSuperOfficeAlarm.AutoSize = true;
            this.chkNoSuperOfficeAlarm.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkNoSuperOfficeAlarm.Location = new System.Drawing.Point(6, 469);
            this.chkNoSuperOfficeAlarm.Name = "chkNoSuperOfficeAlarm";
            this.chkNoSuperOfficeAlarm.Size = new System.Drawing.Size(204, 17);
            this.chkNoSuperOfficeAlarm.TabIndex = 11;
            this.chkNoSuperOfficeAlarm.Text = "Do &not Synchronize SuperOffice Alarm";
            this.chkNoSuperOfficeAlarm.UseVisualStyleBackColor = true;
            // 
            // rbSubject4
            // 
            this.rbSubject4.AutoSize = true;
            this.rbSubject4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbSubject4.Location = new System.Drawing.Point(6, 265);
            this.rbSubject4.Name = "rbSubject4";
            this.rbSubject4.Size = new System.Drawing.Size(126, 17);
            this.rbSubject4.TabIndex = 22;
            this.rbSubject4.TabStop = true;
            this.rbSubject4.Text = "External Subject line&: ";
            this.rbSubject4.UseVisualStyleBackColor = true;
            // 
            // txtSubjectFormat
            // 
            this.txtSubjectFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSubjectFormat.Location = new System.Drawing.Point(128, 264);
            this.txtSubjectFormat.Name = "txtSubjectFormat";
            this.txtSubjectFormat.Size = new System.Drawing.Size(297, 20);
            this.txtSubjectFormat.TabIndex = 23;
            this.txtSubjectFormat.TextChanged += new System.EventHandler(this.txtSubjectFormat_TextChanged);
            // 
            // btnSelectCustomSubjectFormat
            // 
            this.btnSelectCustomSubjectFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectCustomSubjectFormat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSelectCustomSubjectFormat.Location = new System.Drawing.Point(431, 263);
            this.btnSelectCustomSubjectFormat.Name = "btnSelectCustomSubjectFormat";
            this.btnSelectCustomSubjectFormat.Size = new System.Drawing.Size(26, 20);
            this.btnSelectCustomSubjectFormat.TabIndex = 24;
            this.btnSelectCustomSubjectFormat.Text = "---";
            this.btnSelectCustomSubjectFormat.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnSelectCustomSubjectFormat.UseVisualStyleBackColor = true;
            this.btnSelectCustomSubjectFormat.Click += new System.EventHandler(this.btnSelectCustomSubjectFormat_Click);
            // 
            // chkParticipants
            // 
            this.chkParticipants.AutoSize = true;
            this.chkParticipants.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkParticipants.Location = new System.Drawing.Point(6, 316);
            this.chkParticipants.Name = "chkParticipants";
            this.chkParticipants.Size = new System.Drawing.Size(253, 17);
            this.chkParticipants.TabIndex = 25;
            this.chkParticipants.Text = "Set &Invited Participants in Appointment and Task";
            this.chkParticipants.UseVisualStyleBackColor = true;
            // 
            // chkMatchCategory
            // 
            this.chkMatchCategory.AutoSize = true;
            this.chkMatchCategory.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkMatchCategory.Location = new System.Drawing.Point(6, 173);
            this.chkMatchCategory.Name = "chkMatchCategory";
            this.chkMatchCategory.Size = new System.Drawing.Size(437, 17);
            this.chkMatchCategory.TabIndex = 26;
            this.chkMatchCategory.Text = "&Use External Category as Follow-up/Task type, when no match is found use the de" +
    "fault.";
            this.chkMatchCategory.UseVisualStyleBackColor = true;
            // 
            // chkPendingInvitesPrivate
            // 
            this.chkPendingInvitesPrivate.AutoSize = true;
            this.chkPendingInvitesPrivate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkPendingInvitesPrivate.Location = new System.Drawing.Point(6, 337);
            this.chkPendingInvitesPrivate.Name = "chkPendingInvitesPrivate";
            this.chkPendingInvitesPrivate.Size = new System.Drawing.Size(285, 17);
            this.chkPendingInvitesPrivate.TabIndex = 27;
            this.chkPendingInvitesPrivate.Text = "Set &Pending Invites as private in Appointment and Task";
            this.chkPendingInvitesPrivate.UseVisualStyleBackColor = true;
            // 
            // SuperOfficeSIXSettingsConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkPendingInvitesPrivate);
            this.Controls.Add(this.chkMatchCategory);
            this.Controls.Add(this.chkParticipants);
            this.Controls.Add(this.btnSelectCustomSubjectFormat);
            this.Controls.Add(this.txtSubjectFormat);
            this.Controls.Add(this.rbSubject4);
            this.Controls.Add(this.chkNoSuperOfficeAlarm);
            this.Controls.Add(this.rbSubject3);
            this.Controls.Add(this.cbSearchCategories);
            this.Controls.Add(this.lblSelection);
            this.Controls.Add(this.chkSelection);
            this.Controls.Add(this.chkProject);
            this.Controls.Add(this.chkTaskFirst);
            this.Controls.Add(this.chkAddress);
            this.Controls.Add(this.rbSubject2);
            this.Controls.Add(this.rbSubject1);
            this.Controls.Add(this.cbTaskType3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbTaskType2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbTaskType1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "SuperOfficeSIXSettingsConfigurationControl";
            this.Size = new System.Drawing.Size(473, 520);
            this.Load += new System.EventHandler(this.SuperOfficeSIXSettingsConfigurationControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbTaskType1;
        private System.Windows.Forms.ComboBox cbTaskType2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbTaskType3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton rbSubject2;
        private System.Windows.Forms.RadioButton rbSubject1;
        private System.Windows.Forms.CheckBox chkAddress;
        private System.Windows.Forms.CheckBox chkTaskFirst;
        private System.Windows.Forms.CheckBox chkProject;
        private System.Windows.Forms.CheckBox chkSelection;
        private System.Windows.Forms.Label lblSelection;
        private System.Windows.Forms.ComboBox cbSearchCategories;
        private System.Windows.Forms.RadioButton rbSubject3;
        private System.Windows.Forms.CheckBox chkNoSuperOfficeAlarm;
        private System.Windows.Forms.RadioButton rbSubject4;
        private System.Windows.Forms.TextBox txtSubjectFormat;
        private System.Windows.Forms.Button btnSelectCustomSubjectFormat;
        private System.Windows.Forms.CheckBox chkParticipants;
        private System.Windows.Forms.CheckBox chkMatchCategory;
        private System.Windows.Forms.CheckBox chkPendingInvitesPrivate;

    }
}
