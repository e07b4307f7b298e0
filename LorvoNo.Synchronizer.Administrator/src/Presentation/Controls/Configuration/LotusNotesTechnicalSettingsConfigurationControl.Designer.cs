namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    partial class LotusNotesTechnicalSettingsConfigurationControl
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.numInterval = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.btnTestServer = new System.Windows.Forms.Button();
            this.btnAddServer = new System.Windows.Forms.Button();
            this.btnRemoveServer = new System.Windows.Forms.Button();
            this.btnGetInfo = new System.Windows.Forms.Button();
            this.viewServers = new System.Windows.Forms.DataGridView();
            this.idDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.addressDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.serverItemBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label5 = new System.Windows.Forms.Label();
            this.txtConnectorAddress = new System.Windows.Forms.TextBox();
            this.btnChangeSOAddress = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.txtExcludedDbs = new System.Windows.Forms.TextBox();
            this.btnEditMailBoxes = new System.Windows.Forms.Button();
            this.lblIdleLoopCount = new System.Windows.Forms.Label();
            this.nudIdleLoopCount = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewServers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverItemBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudIdleLoopCount)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(148, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Specify the technical settings.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label2.Location = new System.Drawing.Point(4, 419);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(166, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Events optimizer interval (minutes)";
            // 
            // numInterval
            // 
            this.numInterval.Location = new System.Drawing.Point(6, 439);
            this.numInterval.Maximum = new decimal(new int[] { 60, 0, 0, 0 });
            this.numInterval.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numInterval.Name = "numInterval";
            this.numInterval.Size = new System.Drawing.Size(67, 20);
            this.numInterval.TabIndex = 6;
            this.numInterval.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label3.Location = new System.Drawing.Point(77, 441);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(138, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "(between 1 and 60 minutes)";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label4.Location = new System.Drawing.Point(3, 35);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(153, 13);
            this.label4.TabIndex = 40;
            this.label4.Text = "Lotus Notes Server Addresses:";
            // 
            // btnTestServer
            // 
            this.btnTestServer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTestServer.Location = new System.Drawing.Point(345, 237);
            this.btnTestServer.Name = "btnTestServer";
            this.btnTestServer.Size = new System.Drawing.Size(56, 25);
            this.btnTestServer.TabIndex = 1;
            this.btnTestServer.Text = "&Test";
            this.btnTestServer.UseVisualStyleBackColor = true;
            this.btnTestServer.Click += new System.EventHandler(this.btnTestServer_Click);
            // 
            // btnAddServer
            // 
            this.btnAddServer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddServer.Location = new System.Drawing.Point(6, 237);
            this.btnAddServer.Name = "btnAddServer";
            this.btnAddServer.Size = new System.Drawing.Size(56, 25);
            this.btnAddServer.TabIndex = 44;
            this.btnAddServer.Text = "&Add";
            this.btnAddServer.UseVisualStyleBackColor = true;
            this.btnAddServer.Click += new System.EventHandler(this.btnAddServer_Click);
            // 
            // btnRemoveServer
            // 
            this.btnRemoveServer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemoveServer.Location = new System.Drawing.Point(68, 237);
            this.btnRemoveServer.Name = "btnRemoveServer";
            this.btnRemoveServer.Size = new System.Drawing.Size(59, 25);
            this.btnRemoveServer.TabIndex = 45;
            this.btnRemoveServer.Text = "&Remove";
            this.btnRemoveServer.UseVisualStyleBackColor = true;
            this.btnRemoveServer.Click += new System.EventHandler(this.btnRemoveServer_Click);
            // 
            // btnGetInfo
            // 
            this.btnGetInfo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGetInfo.Location = new System.Drawing.Point(283, 237);
            this.btnGetInfo.Name = "btnGetInfo";
            this.btnGetInfo.Size = new System.Drawing.Size(56, 25);
            this.btnGetInfo.TabIndex = 46;
            this.btnGetInfo.Text = "&Info";
            this.btnGetInfo.UseVisualStyleBackColor = true;
            this.btnGetInfo.Click += new System.EventHandler(this.btnGetInfo_Click);
            // 
            // viewServers
            // 
            this.viewServers.AllowUserToAddRows = false;
            this.viewServers.AllowUserToDeleteRows = false;
            this.viewServers.AutoGenerateColumns = false;
            this.viewServers.BackgroundColor = System.Drawing.Color.White;
            this.viewServers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.viewServers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.idDataGridViewTextBoxColumn,
            this.nameDataGridViewTextBoxColumn,
            this.addressDataGridViewTextBoxColumn});
            this.viewServers.DataSource = this.serverItemBindingSource;
            this.viewServers.Location = new System.Drawing.Point(6, 61);
            this.viewServers.MultiSelect = false;
            this.viewServers.Name = "viewServers";
            this.viewServers.ReadOnly = true;
            this.viewServers.RowHeadersVisible = false;
            this.viewServers.Size = new System.Drawing.Size(395, 170);
            this.viewServers.TabIndex = 47;
            this.viewServers.DoubleClick += new System.EventHandler(this.viewServers_DoubleClick);
            // 
            // idDataGridViewTextBoxColumn
            // 
            this.idDataGridViewTextBoxColumn.DataPropertyName = "Id";
            this.idDataGridViewTextBoxColumn.HeaderText = "Id";
            this.idDataGridViewTextBoxColumn.Name = "idDataGridViewTextBoxColumn";
            this.idDataGridViewTextBoxColumn.ReadOnly = true;
            this.idDataGridViewTextBoxColumn.Visible = false;
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
            this.nameDataGridViewTextBoxColumn.Width = 130;
            // 
            // addressDataGridViewTextBoxColumn
            // 
            this.addressDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.addressDataGridViewTextBoxColumn.DataPropertyName = "Address";
            this.addressDataGridViewTextBoxColumn.HeaderText = "Address";
            this.addressDataGridViewTextBoxColumn.Name = "addressDataGridViewTextBoxColumn";
            this.addressDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // serverItemBindingSource
            // 
            this.serverItemBindingSource.DataSource = typeof(LotusNotesTechnicalSettingsConfigurationControl.ServerItem);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label5.Location = new System.Drawing.Point(4, 271);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(222, 13);
            this.label5.TabIndex = 48;
            this.label5.Text = "SuperOffice Synchronizer Connector address:";
            // 
            // txtConnectorAddress
            // 
            this.txtConnectorAddress.BackColor = System.Drawing.Color.White;
            this.txtConnectorAddress.Location = new System.Drawing.Point(7, 287);
            this.txtConnectorAddress.Name = "txtConnectorAddress";
            this.txtConnectorAddress.ReadOnly = true;
            this.txtConnectorAddress.Size = new System.Drawing.Size(394, 20);
            this.txtConnectorAddress.TabIndex = 49;
            // 
            // btnChangeSOAddress
            // 
            this.btnChangeSOAddress.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeSOAddress.Location = new System.Drawing.Point(7, 313);
            this.btnChangeSOAddress.Name = "btnChangeSOAddress";
            this.btnChangeSOAddress.Size = new System.Drawing.Size(56, 25);
            this.btnChangeSOAddress.TabIndex = 50;
            this.btnChangeSOAddress.Text = "&Edit";
            this.btnChangeSOAddress.UseVisualStyleBackColor = true;
            this.btnChangeSOAddress.Click += new System.EventHandler(this.btnChangeSOAddress_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label6.Location = new System.Drawing.Point(4, 344);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(165, 13);
            this.label6.TabIndex = 51;
            this.label6.Text = "Lotus Notes excluded databases:";
            // 
            // txtExcludedDbs
            // 
            this.txtExcludedDbs.BackColor = System.Drawing.Color.White;
            this.txtExcludedDbs.Location = new System.Drawing.Point(7, 360);
            this.txtExcludedDbs.Name = "txtExcludedDbs";
            this.txtExcludedDbs.ReadOnly = true;
            this.txtExcludedDbs.Size = new System.Drawing.Size(183, 20);
            this.txtExcludedDbs.TabIndex = 52;
            // 
            // btnEditMailBoxes
            // 
            this.btnEditMailBoxes.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEditMailBoxes.Location = new System.Drawing.Point(7, 386);
            this.btnEditMailBoxes.Name = "btnEditMailBoxes";
            this.btnEditMailBoxes.Size = new System.Drawing.Size(56, 25);
            this.btnEditMailBoxes.TabIndex = 53;
            this.btnEditMailBoxes.Text = "&Edit";
            this.btnEditMailBoxes.UseVisualStyleBackColor = true;
            this.btnEditMailBoxes.Click += new System.EventHandler(this.btnEditMailBoxes_Click);
            // 
            // lblIdleLoopCount
            // 
            this.lblIdleLoopCount.AutoSize = true;
            this.lblIdleLoopCount.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblIdleLoopCount.Location = new System.Drawing.Point(77, 486);
            this.lblIdleLoopCount.Name = "lblIdleLoopCount";
            this.lblIdleLoopCount.Size = new System.Drawing.Size(117, 13);
            this.lblIdleLoopCount.TabIndex = 55;
            this.lblIdleLoopCount.Text = "(between 0 and 16384)";
            // 
            // nudIdleLoopCount
            // 
            this.nudIdleLoopCount.Location = new System.Drawing.Point(6, 484);
            this.nudIdleLoopCount.Maximum = new decimal(new int[] { 16384, 0, 0, 0 });
            this.nudIdleLoopCount.Name = "nudIdleLoopCount";
            this.nudIdleLoopCount.Size = new System.Drawing.Size(67, 20);
            this.nudIdleLoopCount.TabIndex = 56;
            this.nudIdleLoopCount.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label8.Location = new System.Drawing.Point(4, 464);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(138, 13);
            this.label8.TabIndex = 54;
            this.label8.Text = "Events idle loop limit (count)";
            // 
            // LotusNotesTechnicalSettingsConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblIdleLoopCount);
            this.Controls.Add(this.nudIdleLoopCount);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.btnEditMailBoxes);
            this.Controls.Add(this.txtExcludedDbs);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btnChangeSOAddress);
            this.Controls.Add(this.txtConnectorAddress);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.viewServers);
            this.Controls.Add(this.btnGetInfo);
            this.Controls.Add(this.btnRemoveServer);
            this.Controls.Add(this.btnAddServer);
            this.Controls.Add(this.btnTestServer);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numInterval);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "LotusNotesTechnicalSettingsConfigurationControl";
            this.Size = new System.Drawing.Size(518, 528);
            this.Load += new System.EventHandler(this.TechnicalSettingsConfigurationControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewServers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverItemBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudIdleLoopCount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numInterval;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnTestServer;
        private System.Windows.Forms.Button btnAddServer;
        private System.Windows.Forms.Button btnRemoveServer;
        private System.Windows.Forms.Button btnGetInfo;
        private System.Windows.Forms.DataGridView viewServers;
        private System.Windows.Forms.BindingSource serverItemBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn idDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn addressDataGridViewTextBoxColumn;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtConnectorAddress;
        private System.Windows.Forms.Button btnChangeSOAddress;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtExcludedDbs;
        private System.Windows.Forms.Button btnEditMailBoxes;
        private System.Windows.Forms.Label lblIdleLoopCount;
        private System.Windows.Forms.NumericUpDown nudIdleLoopCount;
        private System.Windows.Forms.Label label8;
    }
}
