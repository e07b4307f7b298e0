/*
 * Base for each setup step, shown as one list row. Sub-item 1 holds the description, sub-item 2
 * the message, and the image reflects the status. Subclasses do their work in DoExecute. Execute
 * runs it and turns any exception into SError, with the exception text as the message.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using Microsoft.VisualBasic.CompilerServices;

namespace LorvoNo.SONO.Setup {
	public abstract class SetupPart : System.Windows.Forms.ListViewItem {

		private ESetupPartStatus _SetupPartStatus;

		private string _SetupPartDescription;

		private string _SetupPartMessage;

		protected abstract ESetupPartStatus DoExecute();


		public ESetupPartStatus SetupPartStatus {
			get {
				return this._SetupPartStatus;
			}
			set {
				this._SetupPartStatus = value;
				// The enum value becomes the image index directly, so SWarning (3) shows image 3.
				// The image list must follow the enum order.
				this.ImageIndex = (int)value;
			}
		}


		public string SetupPartDescription {
			get {
				return this._SetupPartDescription;
			}
			set {
				this._SetupPartDescription = value;
				this.SubItems[1].Text = value;
			}
		}


		public string SetupPartMessage {
			get {
				return this._SetupPartMessage;
			}
			set {
				this._SetupPartMessage = value;
				this.SubItems[2].Text = value;
				this.ToolTipText = value;
			}
		}


		protected SetupPart(string Description) {
			this._SetupPartStatus = ESetupPartStatus.SUnknown;
			this._SetupPartDescription = string.Empty;
			this._SetupPartMessage = string.Empty;
			// Each part shows SInformation, image 2, until it runs.
			this.SetupPartStatus = ESetupPartStatus.SInformation;
			// Sub-item 1 must be added before the SetupPartDescription setter writes SubItems[1].
			// Likewise, sub-item 2 must exist before SetupPartMessage writes SubItems[2].
			// Reversing either pair throws.
			this.SubItems.Add(Description);
			this.SetupPartDescription = Description;
			this.SubItems.Add(string.Empty);
			this.SetupPartMessage = string.Empty;
		}


		public ESetupPartStatus Execute() {
			try {
				// A part that returns normally keeps the status it returns, for example SWarning
				// from AServletsProperties.
				this.SetupPartStatus = this.DoExecute();
			}
			catch (Exception ex) {
				ProjectData.SetProjectError(ex);
				this.SetupPartStatus = ESetupPartStatus.SError;
				this.SetupPartMessage = ex.Message;
				ProjectData.ClearProjectError();
			}
			return this.SetupPartStatus;
		}
	}
}
