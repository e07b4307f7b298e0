namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    partial class ExternalSettingsConfigurationControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblCategoryAppointment = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chkCatUseSOAppointment = new System.Windows.Forms.CheckBox();
            this.chkCatUseSOTask = new System.Windows.Forms.CheckBox();
            this.lblCategoryTask = new System.Windows.Forms.Label();
            this.chkCatUseSOSelection = new System.Windows.Forms.CheckBox();
            this.lblCatSelections = new System.Windows.Forms.Label();
            this.chkCatUseSOCompany = new System.Windows.Forms.CheckBox();
            this.lblCatCompanies = new System.Windows.Forms.Label();
            this.chkSkipAllDay = new System.Windows.Forms.CheckBox();
            this.chkBirthday = new System.Windows.Forms.CheckBox();
            this.chkResetTaskDate = new System.Windows.Forms.CheckBox();
            this.chkSkipTasks = new System.Windows.Forms.CheckBox();
            this.chkSkipFreeTimeAppointments = new System.Windows.Forms.CheckBox();
            this.chkSkipRecurringAppointments = new System.Windows.Forms.CheckBox();
            this.chkSkipCompleted = new System.Windows.Forms.CheckBox();
            this.chkSoftDelete = new System.Windows.Forms.CheckBox();
            this.txtCategoryAppointment = new System.Windows.Forms.TextBox();
            this.txtCategoryTask = new System.Windows.Forms.TextBox();
            this.txtCategorySelection = new System.Windows.Forms.TextBox();
            this.txtCategoryCompany = new System.Windows.Forms.TextBox();
            this.chkNoOutlookAlarm = new System.Windows.Forms.CheckBox();
            this.chkNoPrivateItems = new System.Windows.Forms.CheckBox();
            this.chkUseDefaultCompany = new System.Windows.Forms.CheckBox();
            this.cbDefaultCompany = new System.Windows.Forms.ComboBox();
            this.chkSyncExternalAsPrivate = new System.Windows.Forms.CheckBox();
            this.chkSyncExternalTaskAsPrivate = new System.Windows.Forms.CheckBox();
            this.chkPendingInvitesPrivate = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lblCategoryAppointment
            // 
            this.lblCategoryAppointment.AutoSize = true;
            this.lblCategoryAppointment.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblCategoryAppointment.Location = new System.Drawing.Point(3, 23);
            this.lblCategoryAppointment.Name = "lblCategoryAppointment";
            this.lblCategoryAppointment.Size = new System.Drawing.Size(191, 13);
            this.lblCategoryAppointment.TabIndex = 11;
            this.lblCategoryAppointment.Text = "Default External Appointment category:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(192, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Configure the specific External settings.";
            // 
            // chkCatUseSOAppointment
            // 
            this.chkCatUseSOAppointment.AutoSize = true;
            this.chkCatUseSOAppointment.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkCatUseSOAppointment.Location = new System.Drawing.Point(215, 42);
            this.chkCatUseSOAppointment.Name = "chkCatUseSOAppointment";
            this.chkCatUseSOAppointment.Size = new System.Drawing.Size(131, 17);
            this.chkCatUseSOAppointment.TabIndex = 1;
            this.chkCatUseSOAppointment.Text = "&Use SuperOffice Value";
            this.chkCatUseSOAppointment.UseVisualStyleBackColor = true;
            this.chkCatUseSOAppointment.CheckedChanged += new System.EventHandler(this.Category_CheckedChanged);
            // 
            // chkCatUseSOTask
            // 
            this.chkCatUseSOTask.AutoSize = true;
            this.chkCatUseSOTask.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkCatUseSOTask.Location = new System.Drawing.Point(215, 85);
            this.chkCatUseSOTask.Name = "chkCatUseSOTask";
            this.chkCatUseSOTask.Size = new System.Drawing.Size(131, 17);
            this.chkCatUseSOTask.TabIndex = 3;
            this.chkCatUseSOTask.Text = "Us&e SuperOffice Value";
            this.chkCatUseSOTask.UseVisualStyleBackColor = true;
            this.chkCatUseSOTask.CheckedChanged += new System.EventHandler(this.Category_CheckedChanged);
            // 
            // lblCategoryTask
            // 
            this.lblCategoryTask.AutoSize = true;
            this.lblCategoryTask.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblCategoryTask.Location = new System.Drawing.Point(3, 66);
            this.lblCategoryTask.Name = "lblCategoryTask";
            this.lblCategoryTask.Size = new System.Drawing.Size(156, 13);
            this.lblCategoryTask.TabIndex = 14;
            this.lblCategoryTask.Text = "Default External Task category:";
            // 
            // chkCatUseSOSelection
            // 
            this.chkCatUseSOSelection.AutoSize = true;
            this.chkCatUseSOSelection.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkCatUseSOSelection.Location = new System.Drawing.Point(215, 129);
            this.chkCatUseSOSelection.Name = "chkCatUseSOSelection";
            this.chkCatUseSOSelection.Size = new System.Drawing.Size(120, 17);
            this.chkCatUseSOSelection.TabIndex = 5;
            this.chkCatUseSOSelection.Text = "Use Se&lection Name";
            this.chkCatUseSOSelection.UseVisualStyleBackColor = true;
            this.chkCatUseSOSelection.CheckedChanged += new System.EventHandler(this.Category_CheckedChanged);
            // 
            // lblCatSelections
            // 
            this.lblCatSelections.AutoSize = true;
            this.lblCatSelections.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblCatSelections.Location = new System.Drawing.Point(3, 110);
            this.lblCatSelections.Name = "lblCatSelections";
            this.lblCatSelections.Size = new System.Drawing.Size(282, 13);
            this.lblCatSelections.TabIndex = 17;
            this.lblCatSelections.Text = "Default External category for SuperOffice CRM Selections:";
            // 
            // chkCatUseSOCompany
            // 
            this.chkCatUseSOCompany.AutoSize = true;
            this.chkCatUseSOCompany.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkCatUseSOCompany.Location = new System.Drawing.Point(215, 174);
            this.chkCatUseSOCompany.Name = "chkCatUseSOCompany";
            this.chkCatUseSOCompany.Size = new System.Drawing.Size(131, 17);
            this.chkCatUseSOCompany.TabIndex = 7;
            this.chkCatUseSOCompany.Text = "Use S&uperOffice Value";
            this.chkCatUseSOCompany.UseVisualStyleBackColor = true;
            this.chkCatUseSOCompany.CheckedChanged += new System.EventHandler(this.Category_CheckedChanged);
            // 
            // lblCatCompanies
            // 
            this.lblCatCompanies.AutoSize = true;
            this.lblCatCompanies.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblCatCompanies.Location = new System.Drawing.Point(3, 155);
            this.lblCatCompanies.Name = "lblCatCompanies";
            this.lblCatCompanies.Size = new System.Drawing.Size(285, 13);
            this.lblCatCompanies.TabIndex = 20;
            this.lblCatCompanies.Text = "Default External category for SuperOffice CRM Companies:";
            // 
            // chkSkipAllDay
            // 
            this.chkSkipAllDay.AutoSize = true;
            this.chkSkipAllDay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkSkipAllDay.Location = new System.Drawing.Point(6, 247);
            this.chkSkipAllDay.Name = "chkSkipAllDay";
            this.chkSkipAllDay.Size = new System.Drawing.Size(182, 17);
            this.chkSkipAllDay.TabIndex = 8;
            this.chkSkipAllDay.Text = "&Do not synchronize all-day events";
            this.chkSkipAllDay.UseVisualStyleBackColor = true;
            // 
            // chkBirthday
            // 
            this.chkBirthday.AutoSize = true;
            this.chkBirthday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkBirthday.Location = new System.Drawing.Point(6, 270);
            this.chkBirthday.Name = "chkBirthday";
            this.chkBirthday.Size = new System.Drawing.Size(234, 17);
            this.chkBirthday.TabIndex = 9;
            this.chkBirthday.Text = "Sy&nchronize Contacts Birthdate with External";
            this.chkBirthday.UseVisualStyleBackColor = true;
            // 
            // chkResetTaskDate
            // 
            this.chkResetTaskDate.AutoSize = true;
            this.chkResetTaskDate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkResetTaskDate.Location = new System.Drawing.Point(6, 516);
            this.chkResetTaskDate.Name = "chkResetTaskDate";
            this.chkResetTaskDate.Size = new System.Drawing.Size(293, 17);
            this.chkResetTaskDate.TabIndex = 10;
            this.chkResetTaskDate.Text = "Set t&he Task Start date to Due date, if Start date is empty";
            this.chkResetTaskDate.UseVisualStyleBackColor = true;
            this.chkResetTaskDate.Visible = false;
            // 
            // chkSkipTasks
            // 
            this.chkSkipTasks.AutoSize = true;
            this.chkSkipTasks.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkSkipTasks.Location = new System.Drawing.Point(6, 336);
            this.chkSkipTasks.Name = "chkSkipTasks";
            this.chkSkipTasks.Size = new System.Drawing.Size(117, 17);
            this.chkSkipTasks.TabIndex = 13;
            this.chkSkipTasks.Text = "Ski&p External Tasks";
            this.chkSkipTasks.UseVisualStyleBackColor = true;
            // 
            // chkSkipFreeTimeAppointments
            // 
            this.chkSkipFreeTimeAppointments.AutoSize = true;
            this.chkSkipFreeTimeAppointments.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkSkipFreeTimeAppointments.Location = new System.Drawing.Point(6, 313);
            this.chkSkipFreeTimeAppointments.Name = "chkSkipFreeTimeAppointments";
            this.chkSkipFreeTimeAppointments.Size = new System.Drawing.Size(376, 17);
            this.chkSkipFreeTimeAppointments.TabIndex = 12;
            this.chkSkipFreeTimeAppointments.Text = "Sk&ip External Appointments, incl. recurring ones, where time is marked Free";
            this.chkSkipFreeTimeAppointments.UseVisualStyleBackColor = true;
            // 
            // chkSkipRecurringAppointments
            // 
            this.chkSkipRecurringAppointments.AutoSize = true;
            this.chkSkipRecurringAppointments.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkSkipRecurringAppointments.Location = new System.Drawing.Point(6, 290);
            this.chkSkipRecurringAppointments.Name = "chkSkipRecurringAppointments";
            this.chkSkipRecurringAppointments.Size = new System.Drawing.Size(257, 17);
            this.chkSkipRecurringAppointments.TabIndex = 11;
            this.chkSkipRecurringAppointments.Text = "S&kip External/SuperOffice recurring Appointments";
            this.chkSkipRecurringAppointments.UseVisualStyleBackColor = true;
            // 
            // chkSkipCompleted
            // 
            this.chkSkipCompleted.AutoSize = true;
            this.chkSkipCompleted.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkSkipCompleted.Location = new System.Drawing.Point(6, 382);
            this.chkSkipCompleted.Name = "chkSkipCompleted";
            this.chkSkipCompleted.Size = new System.Drawing.Size(361, 17);
            this.chkSkipCompleted.TabIndex = 15;
            this.chkSkipCompleted.Text = "Do not synchroni&ze Completed SuperOffice CRM Appointments && Tasks";
            this.chkSkipCompleted.UseVisualStyleBackColor = true;
            this.chkSkipCompleted.CheckedChanged += new System.EventHandler(this.chkSkipCompleted_CheckedChanged);
            // 
            // chkSoftDelete
            // 
            this.chkSoftDelete.AutoSize = true;
            this.chkSoftDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkSoftDelete.Location = new System.Drawing.Point(6, 359);
            this.chkSoftDelete.Name = "chkSoftDelete";
            this.chkSoftDelete.Size = new System.Drawing.Size(296, 17);
            this.chkSoftDelete.TabIndex = 14;
            this.chkSoftDelete.Text = "Mark E&xternal deletions as completed in SuperOffice CRM";
            this.chkSoftDelete.UseVisualStyleBackColor = true;
            this.chkSoftDelete.CheckedChanged += new System.EventHandler(this.chkSoftDelete_CheckedChanged);
            // 
            // txtCategoryAppointment
            // 
            this.txtCategoryAppointment.Location = new System.Drawing.Point(6, 41);
            this.txtCategoryAppointment.Name = "txtCategoryAppointment";
            this.txtCategoryAppointment.Size = new System.Drawing.Size(203, 20);
            this.txtCategoryAppointment.TabIndex = 0;
            // 
            // txtCategoryTask
            // 
            this.txtCategoryTask.Location = new System.Drawing.Point(6, 84);
            this.txtCategoryTask.Name = "txtCategoryTask";
            this.txtCategoryTask.Size = new System.Drawing.Size(203, 20);
            this.txtCategoryTask.TabIndex = 2;
            // 
            // txtCategorySelection
            // 
            this.txtCategorySelection.Location = new System.Drawing.Point(6, 128);
            this.txtCategorySelection.Name = "txtCategorySelection";
            this.txtCategorySelection.Size = new System.Drawing.Size(203, 20);
            this.txtCategorySelection.TabIndex = 4;
            // 
            // txtCategoryCompany
            // 
            this.txtCategoryCompany.Location = new System.Drawing.Point(6, 173);
            this.txtCategoryCompany.Name = "txtCategoryCompany";
            this.txtCategoryCompany.Size = new System.Drawing.Size(203, 20);
            this.txtCategoryCompany.TabIndex = 6;
            // 
            // chkNoOutlookAlarm
            // 
            this.chkNoOutlookAlarm.AutoSize = true;
            this.chkNoOutlookAlarm.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkNoOutlookAlarm.Location = new System.Drawing.Point(6, 405);
            this.chkNoOutlookAlarm.Name = "chkNoOutlookAlarm";
            this.chkNoOutlookAlarm.Size = new System.Drawing.Size(184, 17);
            this.chkNoOutlookAlarm.TabIndex = 16;
            this.chkNoOutlookAlarm.Text = "Do not syn&chronize External Alarm";
            this.chkNoOutlookAlarm.UseVisualStyleBackColor = true;
            // 
            // chkNoPrivateItems
            // 
            this.chkNoPrivateItems.AutoSize = true;
            this.chkNoPrivateItems.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkNoPrivateItems.Location = new System.Drawing.Point(6, 428);
            this.chkNoPrivateItems.Name = "chkNoPrivateItems";
            this.chkNoPrivateItems.Size = new System.Drawing.Size(258, 17);
            this.chkNoPrivateItems.TabIndex = 21;
            this.chkNoPrivateItems.Text = "Do not synch&ronize Private Appointments && Tasks";
            this.chkNoPrivateItems.UseVisualStyleBackColor = true;
            // 
            // chkUseDefaultCompany
            // 
            this.chkUseDefaultCompany.AutoSize = true;
            this.chkUseDefaultCompany.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkUseDefaultCompany.Location = new System.Drawing.Point(6, 201);
            this.chkUseDefaultCompany.Name = "chkUseDefaultCompany";
            this.chkUseDefaultCompany.Size = new System.Drawing.Size(269, 17);
            this.chkUseDefaultCompany.TabIndex = 22;
            this.chkUseDefaultCompany.Text = "&Set default company for new Appointments && Tasks:";
            this.chkUseDefaultCompany.UseVisualStyleBackColor = true;
            this.chkUseDefaultCompany.CheckedChanged += new System.EventHandler(this.chkUseDefaultCompany_CheckedChanged);
            // 
            // cbDefaultCompany
            // 
            this.cbDefaultCompany.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDefaultCompany.Enabled = false;
            this.cbDefaultCompany.FormattingEnabled = true;
            this.cbDefaultCompany.Location = new System.Drawing.Point(38, 220);
            this.cbDefaultCompany.Name = "cbDefaultCompany";
            this.cbDefaultCompany.Size = new System.Drawing.Size(297, 21);
            this.cbDefaultCompany.TabIndex = 23;
            // 
            // chkSyncExternalAsPrivate
            // 
            this.chkSyncExternalAsPrivate.AutoSize = true;
            this.chkSyncExternalAsPrivate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkSyncExternalAsPrivate.Location = new System.Drawing.Point(6, 451);
            this.chkSyncExternalAsPrivate.Name = "chkSyncExternalAsPrivate";
            this.chkSyncExternalAsPrivate.Size = new System.Drawing.Size(238, 17);
            this.chkSyncExternalAsPrivate.TabIndex = 24;
            this.chkSyncExternalAsPrivate.Text = "Synchronize External appointments as &Private";
            this.chkSyncExternalAsPrivate.UseVisualStyleBackColor = true;
            // 
            // chkSyncExternalTaskAsPrivate
            // 
            this.chkSyncExternalTaskAsPrivate.AutoSize = true;
            this.chkSyncExternalTaskAsPrivate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkSyncExternalTaskAsPrivate.Location = new System.Drawing.Point(6, 474);
            this.chkSyncExternalTaskAsPrivate.Name = "chkSyncExternalTaskAsPrivate";
            this.chkSyncExternalTaskAsPrivate.Size = new System.Drawing.Size(200, 17);
            this.chkSyncExternalTaskAsPrivate.TabIndex = 25;
            this.chkSyncExternalTaskAsPrivate.Text = "Synchronize External tasks as &Private";
            this.chkSyncExternalTaskAsPrivate.UseVisualStyleBackColor = true;
            // 
            // chkPendingInvitesPrivate
            // 
            this.chkPendingInvitesPrivate.AutoSize = true;
            this.chkPendingInvitesPrivate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkPendingInvitesPrivate.Location = new System.Drawing.Point(6, 495);
            this.chkPendingInvitesPrivate.Name = "chkPendingInvitesPrivate";
            this.chkPendingInvitesPrivate.Size = new System.Drawing.Size(285, 17);
            this.chkPendingInvitesPrivate.TabIndex = 28;
            this.chkPendingInvitesPrivate.Text = "Set &Pending Invites as private in Appointment and Task";
            this.chkPendingInvitesPrivate.UseVisualStyleBackColor = true;
            // 
            // ExternalSettingsConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkPendingInvitesPrivate);
            this.Controls.Add(this.chkSyncExternalTaskAsPrivate);
            this.Controls.Add(this.chkSyncExternalAsPrivate);
            this.Controls.Add(this.cbDefaultCompany);
            this.Controls.Add(this.chkUseDefaultCompany);
            this.Controls.Add(this.chkNoPrivateItems);
            this.Controls.Add(this.chkNoOutlookAlarm);
            this.Controls.Add(this.txtCategoryCompany);
            this.Controls.Add(this.txtCategorySelection);
            this.Controls.Add(this.txtCategoryTask);
            this.Controls.Add(this.txtCategoryAppointment);
            this.Controls.Add(this.chkSkipCompleted);
            this.Controls.Add(this.chkSoftDelete);
            this.Controls.Add(this.chkSkipTasks);
            this.Controls.Add(this.chkSkipFreeTimeAppointments);
            this.Controls.Add(this.chkSkipRecurringAppointments);
            this.Controls.Add(this.chkResetTaskDate);
            this.Controls.Add(this.chkBirthday);
            this.Controls.Add(this.chkSkipAllDay);
            this.Controls.Add(this.chkCatUseSOCompany);
            this.Controls.Add(this.lblCatCompanies);
            this.Controls.Add(this.chkCatUseSOSelection);
            this.Controls.Add(this.lblCatSelections);
            this.Controls.Add(this.chkCatUseSOTask);
            this.Controls.Add(this.lblCategoryTask);
            this.Controls.Add(this.chkCatUseSOAppointment);
            this.Controls.Add(this.lblCategoryAppointment);
            this.Controls.Add(this.label1);
            this.Name = "ExternalSettingsConfigurationControl";
            this.Size = new System.Drawing.Size(482, 552);
            this.Load += new System.EventHandler(this.ExternalSettingsConfigurationControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblCategoryAppointment;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkCatUseSOAppointment;
        private System.Windows.Forms.CheckBox chkCatUseSOTask;
        private System.Windows.Forms.Label lblCategoryTask;
        private System.Windows.Forms.CheckBox chkCatUseSOSelection;
        private System.Windows.Forms.Label lblCatSelections;
        private System.Windows.Forms.CheckBox chkCatUseSOCompany;
        private System.Windows.Forms.Label lblCatCompanies;
        private System.Windows.Forms.CheckBox chkSkipAllDay;
        private System.Windows.Forms.CheckBox chkBirthday;
        private System.Windows.Forms.CheckBox chkResetTaskDate;
        private System.Windows.Forms.CheckBox chkSkipTasks;
        private System.Windows.Forms.CheckBox chkSkipFreeTimeAppointments;
        private System.Windows.Forms.CheckBox chkSkipRecurringAppointments;
        private System.Windows.Forms.CheckBox chkSkipCompleted;
        private System.Windows.Forms.CheckBox chkSoftDelete;
        private System.Windows.Forms.TextBox txtCategoryAppointment;
        private System.Windows.Forms.TextBox txtCategoryTask;
        private System.Windows.Forms.TextBox txtCategorySelection;
        private System.Windows.Forms.TextBox txtCategoryCompany;
        private System.Windows.Forms.CheckBox chkNoOutlookAlarm;
        private System.Windows.Forms.CheckBox chkNoPrivateItems;
        private System.Windows.Forms.CheckBox chkUseDefaultCompany;
        private System.Windows.Forms.ComboBox cbDefaultCompany;
        private System.Windows.Forms.CheckBox chkSyncExternalAsPrivate;
        private System.Windows.Forms.CheckBox chkSyncExternalTaskAsPrivate;
        private System.Windows.Forms.CheckBox chkPendingInvitesPrivate;
    }
}
