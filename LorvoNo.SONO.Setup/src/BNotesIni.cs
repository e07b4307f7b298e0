/*
 * Asks the controller to back up the file found by ANotesIni and shows the text that
 * BackupFileIfExists returns.
 */
using System.Security.Permissions;
using System.Windows.Forms;

namespace LorvoNo.SONO.Setup
{
	public class BNotesIni : SetupPart
	{

		public BNotesIni() : base(string.Format("Create a backup of '{0}'.", SetupController.NotesIniFile)) {
		}


		protected override ESetupPartStatus DoExecute() {
			
			string text = SetupFormModule._SetupController.BackupFileIfExists(SetupFormModule._SetupController._NotesIniPath);
			this.SetupPartMessage = text;
			return ESetupPartStatus.SOK;
		}
	}
}
