/*
 * Registers obsavio.dll as an extension manager add-in in notes.ini, using the notes.ini path that
 * ANotesIni must already have stored.
 */
using System.Windows.Forms;
using System.Security.Permissions;

namespace LorvoNo.SONO.Setup
{
	public class CExtmgrAddins : SetupPart
	{

		public CExtmgrAddins() : base("Configure the 'EXTMGR_ADDINS' property.") {
		}


		protected override ESetupPartStatus DoExecute() {

			// Adds obsavio.dll to the comma-separated EXTMGR_ADDINS list in notes.ini.
			this.SetupPartMessage = SetupFormModule._SetupController.ConfigSet(SetupFormModule._SetupController._NotesIniPath, "EXTMGR_ADDINS=", BObsavioDll.obsavio_dll, ",", false);
			// Any exception from ConfigSet skips this line and becomes SError in Execute.
			return ESetupPartStatus.SOK;
		}
	}
}
