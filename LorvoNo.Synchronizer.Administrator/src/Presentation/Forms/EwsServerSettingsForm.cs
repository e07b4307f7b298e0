/*
 * Provides a modal dialog for entering one Exchange Web Services server's settings: rank, name,
 * credentials, service and offline address book URLs, access method, and two synchronization
 * options. A caller fills the public properties, may assign RankMap, shows the dialog, and reads
 * the properties back when it returns OK. The OK handler checks the fields and the rank against
 * RankMap before closing, while Cancel closes with no checks. The autodiscover and test buttons
 * hand the current fields to EwsConfigurationHelper without closing the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Forms
{
	/// <summary>
	/// Holds no copy of the settings: every public property except RankMap reads or writes its
	/// control at the moment of the call, so after Cancel the properties still return whatever the
	/// user typed.
	/// </summary>
	public class EwsServerSettingsForm : Form
	{
		private IContainer components;

		private GroupBox groupBox1;

		private TextBox txtName;

		private Label label3;

		private NumericUpDown numRank;

		private Label label2;

		private Label label1;

		private RadioButton rbDelegation;

		private RadioButton rbImpersonation;

		private Button btnAutodiscoverViaUrl;

		private Button btnAutoDiscoverEWS;

		private Button btnTestConnection;

		private TextBox txtOABUrl;

		private Label label8;

		private TextBox txtDomain;

		private Label label7;

		private TextBox txtUserName;

		private Label label6;

		private TextBox txtUrl;

		private Label label5;

		private TextBox txtPassword;

		private Label label4;

		private Button btnOk;

		private Button btnCancel;

		private Label label9;

		private NumericUpDown nudMaxConcurrentRequests;

		private Label label10;

		private CheckBox chkUseIcsOnly;

		private CheckBox chkUseBackOffStrategy;

		/// <summary>
		/// The minimum is 1 and the maximum is the NumericUpDown default of 100. The setter throws
		/// ArgumentOutOfRangeException outside that range.
		/// </summary>
		public int Rank
		{
			get
			{
				return (int)this.numRank.Value;
			}
			set
			{
				this.numRank.Value = (decimal)value;
			}
		}

		public string ServerName
		{
			get
			{
				return this.txtName.Text;
			}
			set
			{
				this.txtName.Text = value;
			}
		}

		public string UserName
		{
			get
			{
				return this.txtUserName.Text;
			}
			set
			{
				this.txtUserName.Text = value;
			}
		}

		public string Password
		{
			get
			{
				return this.txtPassword.Text;
			}
			set
			{
				this.txtPassword.Text = value;
			}
		}

		public string Domain
		{
			get
			{
				return this.txtDomain.Text;
			}
			set
			{
				this.txtDomain.Text = value;
			}
		}

		public string EwsUrl
		{
			get
			{
				return this.txtUrl.Text;
			}
			set
			{
				this.txtUrl.Text = value;
			}
		}

		public string OabUrl
		{
			get
			{
				return this.txtOABUrl.Text;
			}
			set
			{
				this.txtOABUrl.Text = value;
			}
		}

		public bool UseDelegation
		{
			get
			{
				return this.rbDelegation.Checked;
			}
			set
			{
				this.rbDelegation.Checked = value;
			}
		}

		/// <summary>
		/// Setting one radio button to true clears the other, but setting it to false does not
		/// check the other. To switch to impersonation, set this to true rather than UseDelegation
		/// to false.
		/// </summary>
		public bool UseImpersonation
		{
			get
			{
				return this.rbImpersonation.Checked;
			}
			set
			{
				this.rbImpersonation.Checked = value;
			}
		}

		public bool UseBackOffStrategy
		{
			get
			{
				return this.chkUseBackOffStrategy.Checked;
			}
			set
			{
				this.chkUseBackOffStrategy.Checked = value;
			}
		}

		public bool UseIcsOnly
		{
			get
			{
				return this.chkUseIcsOnly.Checked;
			}
			set
			{
				this.chkUseIcsOnly.Checked = value;
			}
		}

		/// <summary>
		/// Limited to 0–50, so the setter throws for any other value.
		/// </summary>
		public int MaxConcurrency
		{
			get
			{
				return (int)this.nudMaxConcurrentRequests.Value;
			}
			set
			{
				this.nudMaxConcurrentRequests.Value = (decimal)value;
			}
		}

		/// <summary>
		/// Null until the caller assigns it. It must be set before the user presses OK to have any
		/// effect, since btnOk_Click reads it only then.
		/// </summary>
		public IDictionary<int, bool> RankMap { get; set; }

		public EwsServerSettingsForm()
		{
			this.InitializeComponent();
			// Both radio buttons start unchecked, so this gives a new server delegation as its
			// access method.
			this.UseDelegation = true;
		}

		/// <summary>
		/// Checks run in order and only the first failure is shown. The dialog stays open until all
		/// pass. Name, domain and offline address book URL are not checked.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			// IsNullOrEmpty lets a value made only of spaces through, so "   " passes as a
			// username, password or URL at this step.
			if (string.IsNullOrEmpty(this.txtUserName.Text))
			{
				MessageControl.ShowError("No server username configured!");
			}
			else
			{
				if (string.IsNullOrEmpty(this.txtPassword.Text))
				{
					MessageControl.ShowError("No password configured!");
				}
				else
				{
					if (string.IsNullOrEmpty(this.txtUrl.Text))
					{
						MessageControl.ShowError("No EWS services URL specified!");
					}
					else
					{
						// A relative URL such as "ews/exchange.asmx" fails here because an
						// absolute URI is required.
						if (!Uri.IsWellFormedUriString(this.txtUrl.Text, UriKind.Absolute))
						{
							MessageControl.ShowError("Exchange web service url: " + this.txtUrl.Text + " is not valid!");
						}
						else
						{
							// Only the keys are checked; the bool values are ignored and a null
							// map skips the check. When editing a server, the map must leave out
							// that server's own rank, or its unchanged rank is rejected.
							if (this.RankMap != null && this.RankMap.ContainsKey((int)this.numRank.Value))
							{
								MessageControl.ShowError("There is already a server configured with the same rank, please select a different rank.");
							}
							else
							{
								// Setting DialogResult before Close makes ShowDialog return OK,
								// and only this branch does so.
								base.DialogResult = DialogResult.OK;
								base.Close();
							}
						}
					}
				}
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
			base.Close();
		}

		private void EwsServerSettingsForm_Load(object sender, EventArgs e)
		{
			// Runs when the form first loads, so the name box gets the keyboard cursor even though
			// numRank has TabIndex 0 inside the group box.
			this.txtName.Focus();
			this.txtName.Select();
		}

		private void rbDelegation_CheckedChanged(object sender, EventArgs e)
		{
		}

		private void btnAutoDiscoverEWS_Click(object sender, EventArgs e)
		{
			// Passes the text box controls themselves rather than their text, and no field is
			// checked first.
			EwsConfigurationHelper.AutoDiscover(this.txtUserName, this.txtPassword, this.txtDomain, this.txtUrl, this.txtOABUrl);
		}

		private void btnAutodiscoverViaUrl_Click(object sender, EventArgs e)
		{
			// Takes the same arguments in the same order as btnAutoDiscoverEWS_Click, but calls
			// the via-URL variant.
			EwsConfigurationHelper.AutoDiscoverViaUrl(this.txtUserName, this.txtPassword, this.txtDomain, this.txtUrl, this.txtOABUrl);
		}

		private void btnTestConnection_Click(object sender, EventArgs e)
		{
			// Sends the current text values without the checks btnOk_Click makes. The access
			// method goes as rbDelegation.Checked, so impersonation and the case with neither
			// button checked both arrive as false.
			EwsConfigurationHelper.TestConnection(this.txtUrl.Text, this.txtUserName.Text, this.txtPassword.Text, this.txtDomain.Text, this.rbDelegation.Checked, this.txtOABUrl.Text);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout. BeginInit and EndInit bracket both NumericUpDown setups so Minimum,
		/// Maximum and Value are applied together. numRank starts at 1 with minimum 1, and
		/// nudMaxConcurrentRequests keeps the default minimum and value of 0 with maximum 50. Equal
		/// MinimumSize and MaximumSize fix the window at 606 by 516.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(EwsServerSettingsForm));
			this.groupBox1 = new GroupBox();
			this.txtName = new TextBox();
			this.label3 = new Label();
			this.numRank = new NumericUpDown();
			this.label2 = new Label();
			this.label1 = new Label();
			this.rbDelegation = new RadioButton();
			this.rbImpersonation = new RadioButton();
			this.btnAutodiscoverViaUrl = new Button();
			this.btnAutoDiscoverEWS = new Button();
			this.btnTestConnection = new Button();
			this.txtOABUrl = new TextBox();
			this.label8 = new Label();
			this.txtDomain = new TextBox();
			this.label7 = new Label();
			this.txtUserName = new TextBox();
			this.label6 = new Label();
			this.txtUrl = new TextBox();
			this.label5 = new Label();
			this.txtPassword = new TextBox();
			this.label4 = new Label();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.label9 = new Label();
			this.nudMaxConcurrentRequests = new NumericUpDown();
			this.label10 = new Label();
			this.chkUseIcsOnly = new CheckBox();
			this.chkUseBackOffStrategy = new CheckBox();
			this.groupBox1.SuspendLayout();
			((ISupportInitialize)this.numRank).BeginInit();
			((ISupportInitialize)this.nudMaxConcurrentRequests).BeginInit();
			base.SuspendLayout();
			this.groupBox1.Controls.Add(this.label9);
			this.groupBox1.Controls.Add(this.nudMaxConcurrentRequests);
			this.groupBox1.Controls.Add(this.label10);
			this.groupBox1.Controls.Add(this.chkUseIcsOnly);
			this.groupBox1.Controls.Add(this.chkUseBackOffStrategy);
			this.groupBox1.Controls.Add(this.txtName);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.numRank);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.rbDelegation);
			this.groupBox1.Controls.Add(this.rbImpersonation);
			this.groupBox1.Controls.Add(this.btnAutodiscoverViaUrl);
			this.groupBox1.Controls.Add(this.btnAutoDiscoverEWS);
			this.groupBox1.Controls.Add(this.btnTestConnection);
			this.groupBox1.Controls.Add(this.txtOABUrl);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.txtDomain);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.txtUserName);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.txtUrl);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.txtPassword);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Location = new Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(566, 421);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Exchange Web Services server settings";
			this.txtName.Location = new Point(201, 60);
			this.txtName.Name = "txtName";
			this.txtName.Size = new Size(262, 20);
			this.txtName.TabIndex = 1;
			this.label3.AutoSize = true;
			this.label3.ForeColor = Color.Black;
			this.label3.Location = new Point(9, 60);
			this.label3.Name = "label3";
			this.label3.Size = new Size(72, 13);
			this.label3.TabIndex = 71;
			this.label3.Text = "Server &Name:";
			this.numRank.Location = new Point(201, 34);
			this.numRank.Minimum = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
			this.numRank.Name = "numRank";
			this.numRank.Size = new Size(67, 20);
			this.numRank.TabIndex = 0;
			this.numRank.Value = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
			this.label2.AutoSize = true;
			this.label2.ForeColor = Color.Black;
			this.label2.Location = new Point(9, 34);
			this.label2.Name = "label2";
			this.label2.Size = new Size(70, 13);
			this.label2.TabIndex = 68;
			this.label2.Text = "&Server Rank:";
			this.label1.AutoSize = true;
			this.label1.ForeColor = Color.Black;
			this.label1.Location = new Point(9, 249);
			this.label1.Name = "label1";
			this.label1.Size = new Size(135, 13);
			this.label1.TabIndex = 66;
			this.label1.Text = "Exchange &Access Method:";
			this.rbDelegation.AutoSize = true;
			this.rbDelegation.FlatStyle = FlatStyle.Flat;
			this.rbDelegation.Location = new Point(201, 272);
			this.rbDelegation.Name = "rbDelegation";
			this.rbDelegation.Size = new Size(279, 17);
			this.rbDelegation.TabIndex = 10;
			this.rbDelegation.TabStop = true;
			this.rbDelegation.Text = "Use &Delegation to access user's synchronization items";
			this.rbDelegation.UseVisualStyleBackColor = true;
			this.rbDelegation.CheckedChanged += new EventHandler(this.rbDelegation_CheckedChanged);
			this.rbImpersonation.AutoSize = true;
			this.rbImpersonation.FlatStyle = FlatStyle.Flat;
			this.rbImpersonation.Location = new Point(201, 249);
			this.rbImpersonation.Name = "rbImpersonation";
			this.rbImpersonation.Size = new Size(294, 17);
			this.rbImpersonation.TabIndex = 9;
			this.rbImpersonation.TabStop = true;
			this.rbImpersonation.Text = "&Use Impersonation to access user's synchronization items";
			this.rbImpersonation.UseVisualStyleBackColor = true;
			this.btnAutodiscoverViaUrl.FlatStyle = FlatStyle.Flat;
			this.btnAutodiscoverViaUrl.Location = new Point(329, 164);
			this.btnAutodiscoverViaUrl.Name = "btnAutodiscoverViaUrl";
			this.btnAutodiscoverViaUrl.Size = new Size(134, 25);
			this.btnAutodiscoverViaUrl.TabIndex = 6;
			this.btnAutodiscoverViaUrl.Text = "&Autodiscover via URL";
			this.btnAutodiscoverViaUrl.UseVisualStyleBackColor = true;
			this.btnAutodiscoverViaUrl.Click += new EventHandler(this.btnAutodiscoverViaUrl_Click);
			this.btnAutoDiscoverEWS.FlatStyle = FlatStyle.Flat;
			this.btnAutoDiscoverEWS.Location = new Point(201, 164);
			this.btnAutoDiscoverEWS.Name = "btnAutoDiscoverEWS";
			this.btnAutoDiscoverEWS.Size = new Size(122, 25);
			this.btnAutoDiscoverEWS.TabIndex = 5;
			this.btnAutoDiscoverEWS.Text = "&Autodiscover EWS";
			this.btnAutoDiscoverEWS.UseVisualStyleBackColor = true;
			this.btnAutoDiscoverEWS.Click += new EventHandler(this.btnAutoDiscoverEWS_Click);
			this.btnTestConnection.FlatStyle = FlatStyle.Flat;
			this.btnTestConnection.Location = new Point(201, 295);
			this.btnTestConnection.Name = "btnTestConnection";
			this.btnTestConnection.Size = new Size(134, 25);
			this.btnTestConnection.TabIndex = 11;
			this.btnTestConnection.Text = "&Test connection";
			this.btnTestConnection.UseVisualStyleBackColor = true;
			this.btnTestConnection.Click += new EventHandler(this.btnTestConnection_Click);
			this.txtOABUrl.Location = new Point(201, 221);
			this.txtOABUrl.Name = "txtOABUrl";
			this.txtOABUrl.Size = new Size(351, 20);
			this.txtOABUrl.TabIndex = 8;
			this.label8.AutoSize = true;
			this.label8.ForeColor = Color.Black;
			this.label8.Location = new Point(9, 221);
			this.label8.Name = "label8";
			this.label8.Size = new Size(172, 13);
			this.label8.TabIndex = 63;
			this.label8.Text = "E&xchange Offline Addressbook Url:";
			this.txtDomain.Location = new Point(201, 138);
			this.txtDomain.Name = "txtDomain";
			this.txtDomain.Size = new Size(262, 20);
			this.txtDomain.TabIndex = 4;
			this.label7.AutoSize = true;
			this.label7.ForeColor = Color.Black;
			this.label7.Location = new Point(9, 138);
			this.label7.Name = "label7";
			this.label7.Size = new Size(46, 13);
			this.label7.TabIndex = 62;
			this.label7.Text = "&Domain:";
			this.txtUserName.Location = new Point(201, 86);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new Size(262, 20);
			this.txtUserName.TabIndex = 2;
			this.label6.AutoSize = true;
			this.label6.ForeColor = Color.Black;
			this.label6.Location = new Point(9, 86);
			this.label6.Name = "label6";
			this.label6.Size = new Size(58, 13);
			this.label6.TabIndex = 61;
			this.label6.Text = "&Username:";
			this.txtUrl.Location = new Point(201, 195);
			this.txtUrl.Name = "txtUrl";
			this.txtUrl.Size = new Size(351, 20);
			this.txtUrl.TabIndex = 7;
			this.label5.AutoSize = true;
			this.label5.ForeColor = Color.Black;
			this.label5.Location = new Point(9, 112);
			this.label5.Name = "label5";
			this.label5.Size = new Size(56, 13);
			this.label5.TabIndex = 60;
			this.label5.Text = "Password:";
			this.txtPassword.Location = new Point(201, 112);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new Size(262, 20);
			this.txtPassword.TabIndex = 3;
			this.txtPassword.UseSystemPasswordChar = true;
			this.label4.AutoSize = true;
			this.label4.ForeColor = Color.Black;
			this.label4.Location = new Point(9, 195);
			this.label4.Name = "label4";
			this.label4.Size = new Size(144, 13);
			this.label4.TabIndex = 59;
			this.label4.Text = "&Exchange Web Services Url:";
			this.btnOk.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnOk.FlatStyle = FlatStyle.Flat;
			this.btnOk.Location = new Point(378, 443);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(97, 22);
			this.btnOk.TabIndex = 0;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnCancel.FlatStyle = FlatStyle.Flat;
			this.btnCancel.Location = new Point(481, 443);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(97, 22);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			this.label9.AutoSize = true;
			this.label9.ForeColor = SystemColors.ControlDark;
			this.label9.Location = new Point(271, 390);
			this.label9.Name = "label9";
			this.label9.Size = new Size(99, 13);
			this.label9.TabIndex = 75;
			this.label9.Text = "(between 0 and 50)";
			this.nudMaxConcurrentRequests.Location = new Point(200, 388);
			this.nudMaxConcurrentRequests.Maximum = new decimal(new int[]
			{
				50,
				0,
				0,
				0
			});
			this.nudMaxConcurrentRequests.Name = "nudMaxConcurrentRequests";
			this.nudMaxConcurrentRequests.Size = new Size(67, 20);
			this.nudMaxConcurrentRequests.TabIndex = 76;
			this.label10.AutoSize = true;
			this.label10.ForeColor = SystemColors.ControlDark;
			this.label10.Location = new Point(198, 368);
			this.label10.Name = "label10";
			this.label10.Size = new Size(207, 13);
			this.label10.TabIndex = 74;
			this.label10.Text = "Limit number of concurrent server requests";
			this.chkUseIcsOnly.AutoSize = true;
			this.chkUseIcsOnly.FlatStyle = FlatStyle.Flat;
			this.chkUseIcsOnly.Location = new Point(201, 347);
			this.chkUseIcsOnly.Name = "chkUseIcsOnly";
			this.chkUseIcsOnly.Size = new Size(287, 17);
			this.chkUseIcsOnly.TabIndex = 73;
			this.chkUseIcsOnly.Text = "Use Incremental Change Synchronization detection only";
			this.chkUseIcsOnly.UseVisualStyleBackColor = true;
			this.chkUseBackOffStrategy.AutoSize = true;
			this.chkUseBackOffStrategy.FlatStyle = FlatStyle.Flat;
			this.chkUseBackOffStrategy.Location = new Point(201, 324);
			this.chkUseBackOffStrategy.Name = "chkUseBackOffStrategy";
			this.chkUseBackOffStrategy.Size = new Size(230, 17);
			this.chkUseBackOffStrategy.TabIndex = 72;
			this.chkUseBackOffStrategy.Text = "Optimize for &High Server Load environments";
			this.chkUseBackOffStrategy.UseVisualStyleBackColor = true;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			base.ClientSize = new Size(590, 477);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.btnOk);
			base.Controls.Add(this.groupBox1);
			base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			base.MaximizeBox = false;
			this.MaximumSize = new Size(606, 516);
			this.MinimumSize = new Size(606, 516);
			base.Name = "EwsServerSettingsForm";
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Exchange Web Services server";
			base.Load += new EventHandler(this.EwsServerSettingsForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((ISupportInitialize)this.numRank).EndInit();
			((ISupportInitialize)this.nudMaxConcurrentRequests).EndInit();
			base.ResumeLayout(false);
		}
	}
}
