/*
 * Reads the "DataPath" value under SetupController.DominoRegKey from the registry. It checks that
 * the value names an existing directory and stores it on the shared controller, where later parts
 * build paths under it.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;
using System.Security.Permissions;
using System.IO;

namespace LorvoNo.SONO.Setup
{
	public class ADataPath : SetupPart
	{

		public ADataPath() : base("Read the notes data path from the registry.") {
		}


		protected override ESetupPartStatus DoExecute() {

			string text = Conversions.ToString(Microsoft.Win32.Registry.GetValue(SetupController.DominoRegKey, "DataPath", null));
			if (string.IsNullOrEmpty(text)) {
				throw new Exception("Unable to find the notes data path in the registry.");
			}
			if (!Directory.Exists(text)) {
				throw new Exception(string.Format("Directory '{0}' does not exist.", text));
			}
			// AServletsProperties and BServlets combine this path, so this part must run before
			// them.
			SetupFormModule._SetupController._DataPath = text;
			this.SetupPartMessage = text;
			return ESetupPartStatus.SOK;
		}
	}
}
