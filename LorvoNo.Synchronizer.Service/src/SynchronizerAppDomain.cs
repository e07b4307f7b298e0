/*
 * Runs the synchronizer's entry point on a background STA thread inside its own application domain
 * and reports how startup went back to the host domain. Run starts the thread, then blocks in
 * 25-second waits until the startup event fires or the service says it may stop waiting. Handlers
 * installed before Main record a fatal stop's exit code and exception, release a still-waiting Run
 * and signal the named teardown event. The domain unload handler also signals that event after
 * closing the logger.
 */
using LorvoNo.Synchronizer.Core;
using System;
using System.Threading;

namespace LorvoNo.Synchronizer.Service
{
    public class SynchronizerAppDomain : MarshalByRefObject
    {
        private ManualResetEvent startedEvent = new ManualResetEvent(false);
        public Exception LatchedException { get; set; }
        public bool Started { get; set; }
        public int ExitCode { get; set; }
        public bool Stopped { get; set; }
        public bool FatalError { get; set; }
        public string TearDownEventName { get; set; }
        private Thread synchronizerMain;
        private bool allowStartToFinish = false;

        public void Run(string[] args)
        {
            this.synchronizerMain = new Thread(this.SynchronizerMain);
            synchronizerMain.SetApartmentState(ApartmentState.STA);
            this.synchronizerMain.IsBackground = true;
            this.synchronizerMain.Start(args);
            // Signalling the shared named event on unload tells the host domain that this domain
            // has gone away.
            AppDomain.CurrentDomain.DomainUnload += (s, e) =>
            {
                Connector.Logger.Close();
                new EventWaitHandle(false, EventResetMode.AutoReset, TearDownEventName).Set();
            };
            Started = false;
            while (!Started && !allowStartToFinish)
            {
                // WaitOne returns false on each 25-second timeout, so the loop keeps waiting
                // unless the startup-timeout callback has set allowStartToFinish.
                Started = startedEvent.WaitOne(TimeSpan.FromSeconds(25));

                if (!Started && allowStartToFinish)
                    break;
            }
        }

        public void Stop()
        {
            SynchronizerService.StopService();
        }

        protected void SynchronizerMain(object args)
        {
            SynchronizerService.StartupAllowFinishOnTimeout = () => 
            {
                allowStartToFinish = true;
            };
            SynchronizerService.StopHandler = (int exitCode, Exception ex) =>
            {
                FatalError = true;
                // A stop before startup completes latches its details and sets the event, so the
                // blocked Run returns instead of waiting forever.
                if (!Started)
                {
                    ExitCode = exitCode;
                    LatchedException = ex;
                    Stopped = true;
                    // A zero timeout only tests the manual-reset event without blocking, so Set
                    // runs just when it is not already signalled.
                    if (!startedEvent.WaitOne(TimeSpan.Zero))
                        startedEvent.Set();
                }
                new EventWaitHandle(false, EventResetMode.AutoReset, TearDownEventName).Set();
            };
            SynchronizerService.StartupFinishedHandler = () => startedEvent.Set();
            SynchronizerService.Main(args as string[]);
        }

        /// <summary>
        /// Returning null gives the remoting proxy an unlimited lease, so this object is not
        /// collected while the host still holds it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
