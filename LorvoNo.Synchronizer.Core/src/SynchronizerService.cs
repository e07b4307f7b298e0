using System;
using System.Threading;
using LorvoNo.Connector;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Synchronizer.Configuration;
using LorvoNo.Synchronizer.Object.Server.Common;

namespace LorvoNo.Synchronizer.Core
{
    /// <summary>
    /// The synchronizer without a window, as the service host (029) runs it in its own application
    /// domain: the start of 015's Program with the service's registration check. The host hears
    /// of the start, a stop and a failure through the three handlers.
    /// </summary>
    public static class SynchronizerService
    {
        private static readonly ManualResetEvent stopped = new ManualResetEvent(false);

        /// <summary>Lets the host finish its start while the users are still being registered.</summary>
        public static Action StartupAllowFinishOnTimeout { get; set; }

        /// <summary>Called with an exit code (and the exception, if any) when the synchronizer ends on an error.</summary>
        public static Action<int, Exception> StopHandler { get; set; }

        /// <summary>Called once the engine runs.</summary>
        public static Action StartupFinishedHandler { get; set; }

        public static void Main(string[] args)
        {
            try
            {
                StartupContext context = StartupContext.ParseArguments(args);
                Logger.LoggingLevel = context.LogLevel;
                context.DetermineEdition();
                context.SetupPathHelper();

                ObjectServerInitializer.Initialize(false, ConfigurationPathHelper.ConfigurationName);
                if (!context.InitializeDatabase(false))
                {
                    Fail(2, "Unable to initialize the SuperOffice database", null);
                    return;
                }

                DataProvider provider = context.CreateDatabaseConnection();
                if (provider == null)
                {
                    Fail(3, "Unable to login to the SuperOffice database", null);
                    return;
                }
                context.IsSuperOfficeSeven = provider.IsSeven;

                if (!context.TestSynchronizerTables(provider))
                {
                    Fail(4, "Required synchronizer tables don't exist in the SuperOffice CRM Database", null);
                    return;
                }

                if (!context.CheckRegistrationService(provider, true))
                {
                    Fail(5, "LorvoNo Synchronizer is not registered", null);
                    return;
                }

                if (StartupAllowFinishOnTimeout != null)
                    StartupAllowFinishOnTimeout();

                SynchronizerManager.Instance.Initialize(provider, context, true);

                if (StartupFinishedHandler != null)
                    StartupFinishedHandler();

                stopped.WaitOne();
            }
            catch (Exception ex)
            {
                Fail(1, "Synchronizer failed", ex);
            }
        }

        public static void StopService()
        {
            SynchronizerManager.Instance.Stop();
            stopped.Set();
        }

        private static void Fail(int exitCode, string message, Exception ex)
        {
            Logger.Log(Logger.Level.Error, "SynchronizerService", "Main", message + (ex != null ? ": " + ex : string.Empty));
            if (StopHandler != null)
                StopHandler(exitCode, ex);
        }
    }
}
