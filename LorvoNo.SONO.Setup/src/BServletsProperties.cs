/*
 * Backs up the servlets properties file at the path set by AServletsProperties. That path is
 * stored even when the file is missing.
 */
using System.Security.Permissions;
using System.Windows.Forms;

namespace LorvoNo.SONO.Setup
{
	public class BServletsProperties : SetupPart
	{

		public BServletsProperties() : base(string.Format("Create a backup of '{0}'.", SetupController.ServletsPropertiesFile)) {
		}


		protected override ESetupPartStatus DoExecute() {
			
			string text = SetupFormModule._SetupController.BackupFileIfExists(SetupFormModule._SetupController._ServletsPropertiesPath);
			this.SetupPartMessage = text;
			return ESetupPartStatus.SOK;
		}
	}
}
