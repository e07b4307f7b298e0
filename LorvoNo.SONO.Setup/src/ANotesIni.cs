/*
 * Looks for SetupController.NotesIniFile in the program directory found by APath. If it is there,
 * the full path is stored on the controller for the parts that back the file up, read it and edit
 * it.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using System.IO;

namespace LorvoNo.SONO.Setup
{
	public class ANotesIni : SetupPart
	{

		public ANotesIni() : base(string.Format("Locate the '{0}' file.", SetupController.NotesIniFile)) {
		}


		protected override ESetupPartStatus DoExecute() {

			// _Path must already be set by APath, because Path.Combine throws on a null argument.
			string text = Path.Combine(SetupFormModule._SetupController._Path, SetupController.NotesIniFile);
			if (!File.Exists(text)) {
				throw new Exception(string.Format("File '{0}' does not exist.", text));
			}
			SetupFormModule._SetupController._NotesIniPath = text;
			this.SetupPartMessage = text;
			return ESetupPartStatus.SOK;
		}
	}
}
