/*
 * Writes the servlet.dts.code and servlet.std.code entries of the servlets properties file, each
 * naming one servlet class. Both ConfigSet results are shown, one per line.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;

namespace LorvoNo.SONO.Setup
{
	public class CServletAliases : SetupPart
	{

		public CServletAliases() : base("Configure the servlet aliases.") {
		}


		protected override ESetupPartStatus DoExecute() {

			// Both calls pass the key with its "=" and use a space as the separator.
			this.SetupPartMessage = SetupFormModule._SetupController.ConfigSet(SetupFormModule._SetupController._ServletsPropertiesPath, "servlet.dts.code=", "com.lorvono.sono.domtoso.DomToSO", " ", true);
			this.SetupPartMessage = this.SetupPartMessage + Environment.NewLine;
			this.SetupPartMessage = this.SetupPartMessage + SetupFormModule._SetupController.ConfigSet(SetupFormModule._SetupController._ServletsPropertiesPath, "servlet.std.code=", "com.lorvono.sono.sotodom.SOToDom", " ", true);
			return ESetupPartStatus.SOK;
		}
	}
}
