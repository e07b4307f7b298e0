/*
 * Reads the "Path" value under SetupController.DominoRegKey from the registry and checks that it
 * names an existing directory. It then stores the value as the controller's program path.
 */
using System;
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;
using System.Data;
using System.Security.Permissions;
using System.Windows.Forms;
using System.IO;

namespace LorvoNo.SONO.Setup
{
	public class APath : SetupPart {

		public APath() : base("Read the notes program path from the registry.") {
		}


		protected override ESetupPartStatus DoExecute() {
			
			string text = Conversions.ToString(Microsoft.Win32.Registry.GetValue(SetupController.DominoRegKey, "Path", null));
			if (string.IsNullOrEmpty(text)) {
				throw new Exception("Unable to find the notes program path in the registry.");
			}
			if (!Directory.Exists(text)) {
				throw new Exception(string.Format("Directory '{0}' does not exist.", text));
			}
			// ANotesIni and BObsavioDll build their paths from _Path, so this part must come
			// earlier.
			SetupFormModule._SetupController._Path = text;
			this.SetupPartMessage = text;
			return ESetupPartStatus.SOK;
		}
	}
}
