/*
 * Checks that the file at _NotesIniPath lists HTTP in its ServerTasks entry, so ANotesIni must
 * have set that path first.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;

namespace LorvoNo.SONO.Setup
{
	public class AHTTP : SetupPart
	{

		public AHTTP() : base("Verify that the HTTP server task is enabled.") {
		}


		protected override ESetupPartStatus DoExecute() {

			// A false result throws here, and Execute turns the exception into SError.
			if (!SetupFormModule._SetupController.ConfigGet(SetupFormModule._SetupController._NotesIniPath, "ServerTasks=", "HTTP", ",")) {
				throw new Exception(string.Format("The HTTP server task is NOT enabled in '{0}'.", SetupController.NotesIniFile));
			}
			this.SetupPartMessage = "Done.";
			return ESetupPartStatus.SOK;
		}
	}
}
