/*
 * Copies one build of obsavio.dll from the setup files folder into the program directory. The
 * _DeployAs64Bit flag picks which build. The message starts with a line naming the version and
 * bitness being installed, followed by the text that CopyFiles returns.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace LorvoNo.SONO.Setup
{
	public class BObsavioDll : SetupPart
	{
		public const string obsavio_dll = "obsavio.dll";
		public const string obsavio_x64_dll = "obsavio_x64.dll";

		public BObsavioDll() : base(string.Format("Deploy '{0}'.", obsavio_dll)) {
		}

		protected override ESetupPartStatus DoExecute() {

			this.SetupPartMessage = string.Empty;
			// Reading the version is best effort. If GetVersionInfo or the formatting throws, the
			// message stays empty and the copy below still runs.
			try {
				this.SetupPartMessage = string.Format("Installing '{0}' version {1} {2}." + Environment.NewLine
														, obsavio_dll
														, FileVersionInfo.GetVersionInfo(System.IO.Path.Combine(SetupFormModule._SetupController.FilesPath, obsavio_dll)).FileVersion
														, RuntimeHelpers.GetObjectValue(Interaction.IIf(SetupFormModule._SetupController._DeployAs64Bit, "(64 bit)", "(32 bit)"))
													);
			}
			catch (Exception ex) {
				// These two calls only set and then clear the Visual Basic runtime's error state.
				// The exception is otherwise dropped.
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
			// The 64-bit build is copied under the 32-bit file name, so EXTMGR_ADDINS always names
			// obsavio.dll whichever build is deployed.
			this.SetupPartMessage = this.SetupPartMessage + SetupFormModule._SetupController.CopyFiles(Path.Combine(SetupFormModule._SetupController.FilesPath, Conversions.ToString(Interaction.IIf(SetupFormModule._SetupController._DeployAs64Bit, obsavio_x64_dll, obsavio_dll))), Path.Combine(SetupFormModule._SetupController._Path, obsavio_dll), true);
			return ESetupPartStatus.SOK;
		}
	}
}
