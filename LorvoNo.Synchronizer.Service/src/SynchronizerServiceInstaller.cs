/*
 * Installer for the Windows service: it runs as LocalSystem, starts automatically, and takes its
 * service name from SynchronizerWindowsService.Name, so the installed name and the name the
 * service reports are the same.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace LorvoNo.Synchronizer.Service
{
    /// <summary>
    /// Registers the service (installutil), started automatically as LocalSystem.
    /// </summary>
    [RunInstaller(true)]
    public class SynchronizerServiceInstaller : Installer
    {
        public SynchronizerServiceInstaller()
        {
            Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem });
            Installers.Add(new ServiceInstaller
            {
                ServiceName = SynchronizerWindowsService.Name,
                DisplayName = "LorvoNo Synchronizer",
                StartType = ServiceStartMode.Automatic
            });
        }
    }
}
