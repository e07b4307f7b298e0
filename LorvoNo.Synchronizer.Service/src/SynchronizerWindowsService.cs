using System.ServiceProcess;
using LorvoNo.Connector;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Configuration;

namespace LorvoNo.Synchronizer.Service
{
    /// <summary>
    /// The synchronizer as a service: it runs the synchronizer headless in the "SynchronizerEngine"
    /// domain, which SynchronizerAppDomainManager restarts after a fatal error.
    /// </summary>
    public class SynchronizerWindowsService : ServiceBase
    {
        public const string Name = "LorvoNoSynchronizer";

        public SynchronizerWindowsService()
        {
            ServiceName = Name;
            CanStop = true;
            CanShutdown = true;
        }

        public static void Main()
        {
            ServiceBase.Run(new SynchronizerWindowsService());
        }

        /// <summary>
        /// Without start parameters the service takes the options the Administrator saved.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            string[] arguments = args != null && args.Length > 0 ? args : Arguments(new ServiceOptionsSettings());
            // The service logs beside the synchronizer it runs (logfile.Service.txt), and as much.
            StartupContext context = StartupContext.ParseArguments(arguments);
            context.DetermineEdition();
            context.SetupPathHelper();
            Logger.LogFileNameSuffix = "Service";
            Logger.LoggingLevel = context.LogLevel;
            Logger.Log(Logger.Level.Info, "SynchronizerService", "Starting service");
            SynchronizerAppDomainManager.Stopping = false;
            SynchronizerAppDomainManager.CreateDomain();
            SynchronizerAppDomainManager.Run(arguments);
        }

        protected override void OnStop()
        {
            Logger.Log(Logger.Level.Info, "SynchronizerService", "Stopping service");
            SynchronizerAppDomainManager.Stopping = true;
            SynchronizerAppDomainManager.Stop();
        }

        protected override void OnShutdown()
        {
            OnStop();
        }

        public static string[] Arguments(ServiceOptionsSettings options)
        {
            return new[]
            {
                "/DSN:" + options.DatabaseDSN, "/UID:" + options.DatabaseUID, "/PWD:" + options.DatabasePWD,
                "/SCHEMA:" + options.DatabasePrefix, "/S" + options.ServerId
            };
        }
    }
}
