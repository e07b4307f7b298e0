/*
 * Adds nserver.exe and nhttp.exe to the comma-separated SONO_Task_List entry of the file at
 * _NotesIniPath.
 */
using System.Windows.Forms;
using System.Security.Permissions;

namespace LorvoNo.SONO.Setup
{
	public class CTaskList : SetupPart
	{

		public CTaskList() : base("Configure the 'SONO_Task_List' property.") {
		}


		protected override ESetupPartStatus DoExecute() {

			this.SetupPartMessage = SetupFormModule._SetupController.ConfigSet(SetupFormModule._SetupController._NotesIniPath, "SONO_Task_List=", "nserver.exe", ",", false);
			// Only the nhttp.exe result remains as the message.
			this.SetupPartMessage = SetupFormModule._SetupController.ConfigSet(SetupFormModule._SetupController._NotesIniPath, "SONO_Task_List=", "nhttp.exe", ",", false);
			return ESetupPartStatus.SOK;
		}
	}
}
