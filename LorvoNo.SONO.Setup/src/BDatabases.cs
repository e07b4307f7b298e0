using System.Windows.Forms;
using System.Security.Permissions;
using System.IO;

namespace LorvoNo.SONO.Setup
{
	public class BDatabases : SetupPart
	{

		public BDatabases() : base("Deploy databases.") {
		}


		protected override ESetupPartStatus DoExecute() {
			
			// The "lorvono" folder goes under the data path; false here, where servlets pass true.
			this.SetupPartMessage = SetupFormModule._SetupController.CopyFiles(Path.Combine(SetupFormModule._SetupController.FilesPath, "lorvono"), Path.Combine(SetupFormModule._SetupController._DataPath, "lorvono"), false);
			return ESetupPartStatus.SOK;
		}
	}
}
