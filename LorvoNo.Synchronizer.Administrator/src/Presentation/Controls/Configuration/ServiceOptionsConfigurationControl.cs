/*
 * Edits the service's database connection options and server rank id, reading and writing the
 * shared context.ServiceOptions rather than the UserConfig passed in. RetrieveSuperofficeSettings
 * starts a temporary object server and logs in with the entered credentials. It then asks the
 * database service for its connection details and copies them into the text boxes. SaveSettings
 * moves the box values into the options when the container applies the configuration. The reset
 * overrides do nothing, so resetting a user configuration leaves these options as they are.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Connector;
using LorvoNo.Synchronizer.Object.Server.Common;
using LorvoNo.Synchronizer.Object.Server.Interfaces;


namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    public class ServiceOptionsConfigurationControl : UserBoundConfigurationControl
    {
        private IContainer components;
        private Label label1;
        private Label label5;
        private TextBox txtUserName;
        private Label label2;
        private TextBox txtPassword;
        private Label label3;
        private TextBox txtDataSource;
        private Label label4;
        private TextBox txtDatabaseSchema;
        private Button btnRetrieveSettingsSO;
        private Label label6;
        private NumericUpDown nudServerRankId;

        public ServiceOptionsConfigurationControl()
            : base(OptionsSettings.SectionName, true)
        {
            InitializeComponent();
        }

        #region "Private methods"

        /// <summary>
        /// ServerId must lie within the up-down's range of 0 to 10000, since assigning a
        /// NumericUpDown value outside its Minimum and Maximum throws.
        /// </summary>
        protected void SetSettings(ServiceOptionsSettings settings)
        {
            txtUserName.Text = settings.DatabaseUID;
            txtPassword.Text = settings.DatabasePWD;
            txtDataSource.Text = settings.DatabaseDSN;
            txtDatabaseSchema.Text = settings.DatabasePrefix;
            nudServerRankId.Value = settings.ServerId;
        }

        protected void SaveSettings(ServiceOptionsSettings settings)
        {
            settings.DatabaseUID = txtUserName.Text;
	        settings.DatabasePWD = txtPassword.Text;
	        settings.DatabaseDSN = txtDataSource.Text;
	        settings.DatabasePrefix = txtDatabaseSchema.Text;
            // The up-down holds whole numbers from 0 to 10000, so the cast always fits in an int.
            settings.ServerId = (int)nudServerRankId.Value;
        }

        #endregion

        #region "DataConfigurationControl partial methods"

        public override void SetUserConfiguration(UserConfig config)
        {
            SetSettings(context.ServiceOptions);
        }

        /// <summary>
        /// Overrideable methods called by the container controller to apply the settings to
        /// the service options.
        /// </summary>
        public override void ApplyUserConfiguration(UserConfig config)
        {
            SaveSettings(context.ServiceOptions);
        }

        public override void ResetUserConfiguration(UserConfig config)
        {
        }

        protected override void ResetUserConfigurationSection(UserConfig config, string section)
        {
        }
        #endregion

        /// <summary>
        /// Returns true only when login, connection lookup and the travelling check all succeed.
        /// Each failure shows a message, except an authentication failure, and returns false; the
        /// text boxes change only on success. Once the server exists, the finally block shuts it
        /// down on every path.
        /// </summary>
        public bool RetrieveSuperofficeSettings()
        {
            IObjectServer server = null;
            try
            {
                // create an object server
                server = ObjectServerInitializer.CreateServer(false, ConfigurationPathHelper.ConfigurationName);

                // create the SuperOffice Database object
                var superOfficeDatabase = server.GetDbService();

                // login to the database
                bool authenticationFailure;
                // The third argument is true only when the startup context reports both
                // SuperOffice seven and the personal edition.
                if (!superOfficeDatabase.Login(txtUserName.Text, txtPassword.Text, context.StartupContext.IsSuperOfficeSeven &&
                    context.StartupContext.PersonalEdition, true, out authenticationFailure))
                {
                    // When the login fails for authentication reasons no message is shown here,
                    // and the method still returns false.
                    if (!authenticationFailure)
                    {
                        	MessageControl.ShowError("Unable to create SuperOffice Database object, please re-check your connection and make sure your SuperOffice CRM client is fuctioning correctly");
                    }
                    return false;
                }

                // get the actual connection settings from the database object
                string datasource = txtDataSource.Text;
                string dbschema = txtDatabaseSchema.Text;
                string dbuserid = txtUserName.Text;
                string dbuserpwd = txtPassword.Text;
                string connection;
                string odbc;
                // The out arguments are assigned by this call, so the text box values stored in
                // the locals above are replaced by what the database service reports.
                if (!superOfficeDatabase.GetConnectionInformation(context.StartupContext.IsSuperOfficeSeven, 
                    out datasource, 
                    out dbschema, 
                    out dbuserid, 
                    out dbuserpwd,
                    out connection, 
                    out odbc))
                {
                    MessageControl.ShowError("Unable to retrieve database connection settings from SuperOffice Database object.");
                    return false;
                }
                // Checked after the lookup but before anything is written, so a travelling
                // database leaves the form unchanged.
                if (superOfficeDatabase.IsTravelling())
                {
                    MessageControl.ShowError("Unsupported database state!\r\nSuperOffice CRM Application is in travelling mode.");
                    return false;
                }

                // Odbc string is prefixed with ODBC:, remove this
                if (!string.IsNullOrEmpty(datasource) && datasource.ToLower().StartsWith("odbc:"))
                {
                    // Five is the length of the "odbc:" prefix, matched case-insensitively through
                    // ToLower; for example "ODBC:SoDsn" becomes "SoDsn", while a value without the
                    // prefix is kept as it is.
                    datasource = datasource.Substring(5);
                }

                // show the values in the form
                txtDataSource.Text = datasource;
                txtDatabaseSchema.Text = dbschema;
                txtUserName.Text = dbuserid;
                txtPassword.Text = dbuserpwd;
            }
            catch (System.Exception ex)
            {
                // Any exception, including one raised while creating the server, ends here as a
                // warning, and the form keeps its current values.
                MessageControl.ShowWarning("Unable to retrieve SuperOffice Settings\r\nError: " + ex.Message);
                return false;
            }
            finally
            {
                if (server != null)
                {
                    server.Shutdown();
                }
            }
            return true;
        }

        private void ServiceOptionsConfigurationControl_Load(object sender, EventArgs e)
        {
            // On SuperOffice seven the first two boxes take database credentials, so their labels
            // are renamed; other versions keep the designer's SuperOffice labels.
            if (context != null && context.StartupContext.IsSuperOfficeSeven)
            {
                label5.Text = "Database user: ";
                label2.Text = "Database password: ";
            }
        }

        private void btnRetrieveSettingsSO_Click(object sender, EventArgs e)
        {
            // The result is ignored because the method reports its failures itself.
            RetrieveSuperofficeSettings();
        }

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
        /// Wires the retrieve button and Load handlers; the password box masks its text, and the
        /// up-down's Maximum of 10000 sets the upper bound for ServerId.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label5 = new Label();
            this.txtUserName = new TextBox();
            this.label2 = new Label();
            this.txtPassword = new TextBox();
            this.label3 = new Label();
            this.txtDataSource = new TextBox();
            this.label4 = new Label();
            this.txtDatabaseSchema = new TextBox();
            this.btnRetrieveSettingsSO = new Button();
            this.label6 = new Label();
            this.nudServerRankId = new NumericUpDown();
            ((ISupportInitialize)(this.nudServerRankId)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = SystemColors.ControlDark;
            this.label1.Location = new Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(304, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Configure the behaviour of the service by setting these options.\r\n";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = SystemColors.ControlDark;
            this.label5.Location = new Point(3, 34);
            this.label5.Name = "label5";
            this.label5.Size = new Size(117, 13);
            this.label5.TabIndex = 44;
            this.label5.Text = "SuperOffice Username:";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new Point(6, 50);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new Size(265, 20);
            this.txtUserName.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = SystemColors.ControlDark;
            this.label2.Location = new Point(3, 81);
            this.label2.Name = "label2";
            this.label2.Size = new Size(115, 13);
            this.label2.TabIndex = 46;
            this.label2.Text = "SuperOffice Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new Point(6, 97);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new Size(265, 20);
            this.txtPassword.TabIndex = 1;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = SystemColors.ControlDark;
            this.label3.Location = new Point(3, 131);
            this.label3.Name = "label3";
            this.label3.Size = new Size(159, 13);
            this.label3.TabIndex = 48;
            this.label3.Text = "SuperOffice ODBC DataSource:";
            // 
            // txtDataSource
            // 
            this.txtDataSource.Location = new Point(6, 147);
            this.txtDataSource.Name = "txtDataSource";
            this.txtDataSource.Size = new Size(265, 20);
            this.txtDataSource.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = SystemColors.ControlDark;
            this.label4.Location = new Point(3, 184);
            this.label4.Name = "label4";
            this.label4.Size = new Size(157, 13);
            this.label4.TabIndex = 50;
            this.label4.Text = "SuperOffice Database Schema:";
            // 
            // txtDatabaseSchema
            // 
            this.txtDatabaseSchema.Location = new Point(6, 200);
            this.txtDatabaseSchema.Name = "txtDatabaseSchema";
            this.txtDatabaseSchema.Size = new Size(265, 20);
            this.txtDatabaseSchema.TabIndex = 3;
            // 
            // btnRetrieveSettingsSO
            // 
            this.btnRetrieveSettingsSO.FlatStyle = FlatStyle.Flat;
            this.btnRetrieveSettingsSO.Location = new Point(6, 235);
            this.btnRetrieveSettingsSO.Name = "btnRetrieveSettingsSO";
            this.btnRetrieveSettingsSO.Size = new Size(207, 26);
            this.btnRetrieveSettingsSO.TabIndex = 4;
            this.btnRetrieveSettingsSO.Text = "&Retrieve settings from SuperOffice";
            this.btnRetrieveSettingsSO.UseVisualStyleBackColor = true;
            this.btnRetrieveSettingsSO.Click += new EventHandler(this.btnRetrieveSettingsSO_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = SystemColors.ControlDark;
            this.label6.Location = new Point(3, 282);
            this.label6.Name = "label6";
            this.label6.Size = new Size(76, 13);
            this.label6.TabIndex = 53;
            this.label6.Text = "Server rank id:";
            // 
            // nudServerRankId
            // 
            this.nudServerRankId.Location = new Point(6, 298);
            this.nudServerRankId.Maximum = 10000;
            this.nudServerRankId.Name = "nudServerRankId";
            this.nudServerRankId.Size = new Size(265, 20);
            this.nudServerRankId.TabIndex = 5;
            // 
            // ServiceOptionsConfigurationControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.nudServerRankId);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btnRetrieveSettingsSO);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtDatabaseSchema);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtDataSource);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.label1);
            this.Name = "ServiceOptionsConfigurationControl";
            this.Size = new Size(385, 343);
            this.Load += new EventHandler(this.ServiceOptionsConfigurationControl_Load);
            ((ISupportInitialize)(this.nudServerRankId)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
