/*
 * Stops setup while a process whose name starts with "nserver" is running, so no files are changed
 * under it.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Permissions;

namespace LorvoNo.SONO.Setup
{
	public class AName : SetupPart
	{

		public AName() : base("Verify that the Domino server is NOT running.") {
		}


		protected override ESetupPartStatus DoExecute() {

			Process[] processes = Process.GetProcesses();
			for (int i = 0; i < processes.Length; i = checked(i + 1)) {
				Process process = processes[i];
				// ToLower makes the match ignore case, and the prefix match also catches longer
				// names. The first match throws, and Execute shows the exception text as the
				// message.
				if (process.ProcessName.ToLower().StartsWith("nserver")) {
					throw new Exception(string.Format("Process '{0}' is still active, please terminate before continuing.", process.ProcessName));
				}
			}
			this.SetupPartMessage = "Done.";
			return ESetupPartStatus.SOK;
		}
	}
}
