/*
 * Hosts the synchronizer in a child application domain and restarts it after it stops. The static
 * constructor starts a background thread that waits on a named event, and the child domain signals
 * that event when it stops fatally or unloads. Unless Stopping is set, the thread clears Domain
 * and Synchronizer and schedules a one-shot timer for RestartTimeout. When the timer fires,
 * RestartDomain builds a fresh domain and reruns it with the arguments saved by Run. CreateDomain
 * must run before Run, because Run calls through Synchronizer.
 */
using LorvoNo.Connector;
using System;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace LorvoNo.Synchronizer.Service
{
    public static class SynchronizerAppDomainManager
    {
        /// <summary>
        /// The random name is passed to the child domain, so both domains open the same
        /// operating-system event.
        /// </summary>
        public static string TearDownEventName = Guid.NewGuid().ToString();
        private static string[] Args;

        public static AppDomain Domain { get; set; }
        public static SynchronizerAppDomain Synchronizer { get; set; }
        public static bool Stopping { get; set; }
        public static TimeSpan RestartTimeout = TimeSpan.FromMinutes(5);
        public static Timer RestartTimer = null;
        private static Thread AppDomainTearDownThread = null;
        /// <summary>
        /// Auto-reset, so each Set wakes the monitor loop exactly once.
        /// </summary>
        private static EventWaitHandle TearDownEvent = new EventWaitHandle(false, EventResetMode.AutoReset, TearDownEventName);

        static SynchronizerAppDomainManager()
        {
            AppDomainTearDownThread = new Thread(TearDownMonitor);
            AppDomainTearDownThread.IsBackground = true;
            AppDomainTearDownThread.Start();
        }

        private static void TearDownMonitor()
        {
            while (true)
            {
                TearDownEvent.WaitOne();
                // Once Stopping is true the loop exits for good, so signals raised during shutdown
                // never schedule a restart.
                if (Stopping) break;
                Domain = null;
                Synchronizer = null;
                // Only one restart is pending at a time, so repeated signals before the timer
                // fires do not stack restarts.
                if (RestartTimer == null)
                {
                    Logger.Log(Logger.Level.Info, "SynchronizerService", AppDomain.CurrentDomain.FriendlyName ,
                        $"Synchronizer has stopped, scheduling restart over: {RestartTimeout}");
                    RestartTimer = new Timer();
                    // With the default of five minutes, the interval is 300000 ms, and AutoReset
                    // false makes the timer fire only once.
                    RestartTimer.Interval = RestartTimeout.TotalMilliseconds;
                    RestartTimer.AutoReset = false;
                    RestartTimer.Elapsed += new ElapsedEventHandler(RestartDomain);
                    RestartTimer.Start();
                }
            }
        }

        public static void CreateDomain()
        {
            Logger.Log(Logger.Level.Debug, "SynchronizerService", "Bootstrapping appdomain");
            var type = typeof(SynchronizerAppDomain);
            Domain = AppDomain.CreateDomain("SynchronizerEngine");
            // Because SynchronizerAppDomain is a MarshalByRefObject, this returns a proxy, and
            // setting TearDownEventName goes across the boundary before Run is called.
            Synchronizer = Domain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName) as SynchronizerAppDomain;
            Synchronizer.TearDownEventName = TearDownEventName;
        }

        public static void Run(string [] args)
        {
            // The arguments are kept so that RestartDomain can rerun the synchronizer with the
            // same arguments.
            Args = args;
            // This blocks until the child domain reports that startup has finished or that it may
            // stop waiting.
            Synchronizer.Run(args);
        }

        public static void Stop()
        {
            try
            {
                if (Synchronizer != null)
                {
                    Synchronizer.Stop();
                    // Unloading the domain fires the child's DomainUnload handler, which signals
                    // the teardown event.
                    AppDomain.Unload(Domain);
                }
            }
            catch (AppDomainUnloadedException)
            {
                // swallow removing an already unloaded appdomain
            }
            finally
            {
                Domain = null;
                Synchronizer = null;
            }
        }

        public static void AutoRestart()
        {
            Domain.DomainUnload += Domain_DomainUnload;
        }

        private static void Domain_DomainUnload(object sender, EventArgs e)
        {
        }

        private static void RestartDomain(object sender, EventArgs e)
        {
            if (!Stopping)
            {
                RestartTimer.Stop();
                // Clearing the timer lets the monitor schedule the next restart if the new domain
                // stops again.
                RestartTimer = null;
                try
                {
                    Logger.Log(Logger.Level.Info, "SynchronizerService", "Restarting synchronizer");
                    Stop();
                    CreateDomain();
                    Run(Args);
                }
                catch (Exception ex)
                {
                    // The failure is only logged, and no further restart is scheduled from here.
                    Logger.Log(Logger.Level.Info, "SynchronizerService", $"Unable to restart synchronizer: {ex}");
                }
            }
        }
    }
}
