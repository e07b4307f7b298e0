/*
 * Copies the setup files' "domino" folder into a "domino" folder under the data path found by
 * ADataPath. It shows the text that CopyFiles returns.
 */
using System.Windows.Forms;
using System.Security.Permissions;
using System.IO;

namespace LorvoNo.SONO.Setup
{
	public class BServlets : SetupPart {

		public BServlets() : base("Deploy servlets.") {
		}

		protected override ESetupPartStatus DoExecute() {
			this.SetupPartMessage = SetupFormModule._SetupController.CopyFiles(Path.Combine(SetupFormModule._SetupController.FilesPath, "domino"), Path.Combine(SetupFormModule._SetupController._DataPath, "domino"), true);
			return ESetupPartStatus.SOK;
		}
	}
}
