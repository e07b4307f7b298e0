/*
 * Adds "dts" and "std" to the space-separated servlets.startup entry of the servlets properties
 * file, with one ConfigSet call per value.
 */
using System.Windows.Forms;
using System.Security.Permissions;

namespace LorvoNo.SONO.Setup
{
	public class CServletsStartup : SetupPart
	{

		public CServletsStartup() : base("Configure the 'servlets.startup' property.") {
		}


		protected override ESetupPartStatus DoExecute() {

			this.SetupPartMessage = SetupFormModule._SetupController.ConfigSet(SetupFormModule._SetupController._ServletsPropertiesPath, "servlets.startup=", "dts", " ", false);
			// This assignment replaces the first call's text, so only the result for "std" is
			// shown.
			this.SetupPartMessage = SetupFormModule._SetupController.ConfigSet(SetupFormModule._SetupController._ServletsPropertiesPath, "servlets.startup=", "std", " ", false);
			return ESetupPartStatus.SOK;
		}
	}
}
