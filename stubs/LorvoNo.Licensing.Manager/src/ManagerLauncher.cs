// Stand-in for the maker's licence manager LorvoNo.Licensing.Manager.exe, which 025's LicensingClient.LaunchManager loads
// beside itself and calls through ManagerLauncher.LaunchManager(). The manager can't be had here: like the licence-server
// stand-in it registers nothing, says so in one message box and returns. It writes no licence, key or setting.
using System.Windows.Forms;

namespace LorvoNo.Licensing.Manager
{
    public static class ManagerLauncher
    {
        public static void LaunchManager()
        {
            MessageBox.Show("The licence manager is a stand-in here: nothing is registered.", "LorvoNo Licensing Manager");
        }

        static void Main()
        {
            LaunchManager();
        }
    }
}
