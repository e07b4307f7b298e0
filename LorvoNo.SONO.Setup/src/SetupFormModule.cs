/*
 * Static holders for the form and the controller whose state every setup part reads and writes.
 */
using System.Security.Permissions;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace LorvoNo.SONO.Setup
{
	[StandardModule]
	public sealed class SetupFormModule {

		public static SetupForm _SetupForm;

		public static SetupController _SetupController;
	}
}
