/*
 * Polls pull subscriptions on a one-shot timer. Handlers are grouped into pools keyed by their
 * impersonated user, or by mailbox when there is none. Initialize subscribes each non-empty pool
 * present at that moment and arms the first tick after PullTimerPeriod. Each tick pumps the pools
 * in turn and re-arms the timer when it finishes. The first pool error stops polling for good and
 * reports a fatal error to the manager.
 */
using Microsoft.Exchange.WebServices.Data;
using System;
using System.Linq;
using System.Threading;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Subscriptions
{
    public class PullSubscriptionEventPump : SubscriptionEventPump<PullSubscriptionHandler>
    {
        /// <summary>
        /// Static, so it is shared by every pump. The value is read each time the timer is armed.
        /// </summary>
        public static TimeSpan PullTimerPeriod = TimeSpan.FromSeconds(15);
        protected PullSubscriptionPoolManager _poolManager = new PullSubscriptionPoolManager();
        protected Timer _eventPullTimer;
        protected SubscriptionManager _manager;
        protected bool _isDisabled = false;
        protected bool _handlerIsRunning = false;

        /// <summary>
        /// Registers handler to the pump
        /// </summary>
        /// <param name="handler">The handler</param>
        public override void Register(PullSubscriptionHandler handler)
        {
            PullSubscriptionPool pool = null;

            // Construct pool (based on indentifier, impersonator, active user, superuser)
            if (handler.Impersonater != null)
                pool = _poolManager[handler.Impersonater];
            else
                pool = _poolManager[handler.Delegation];

            pool.Add(handler);
        }

        /// <summary>
        /// Initializes the pump with specified context
        /// </summary>
        /// <param name="manager">The context</param>
        public override void Initialize(SubscriptionManager manager)
        {
            _manager = manager;

            Logger.Log(Logger.Level.Info, "Initializing pull subscriptions pools (#" + this._poolManager.Count + ")");

            int i = 0;
            foreach (var pool in _poolManager)
            {
                Logger.Log(Logger.Level.Info, "[" + i + "] Number of subscriptions: " + pool.Count);

                if (pool.Any())
                    pool.Subscribe(manager);

                i++;
            }

            // An infinite period makes the timer fire once; RunPullEvents re-arms it after each
            // run.
            _eventPullTimer = new Timer(PullEvents, null, (int)PullTimerPeriod.TotalMilliseconds, Timeout.Infinite);
        }

        /// <summary>
        /// Restarts the pull timer
        /// </summary>
        protected void RestartPullTimer()
        {
            if (_isDisabled)
                return;

            // Each pool adds 250 ms to the delay. With 8 pools, the next tick comes 17 seconds
            // after the current one ends.
            int eventPullAdjusted = this._poolManager.Count * 250;

            _eventPullTimer.Change((int)PullTimerPeriod.TotalMilliseconds + eventPullAdjusted, Timeout.Infinite);
        }

        protected void PullEvents(object state)
        {
            if (_isDisabled)
                return;

            // Makes a callback that arrives while a run is in progress return at once.
            if (_handlerIsRunning)
                return;

            _handlerIsRunning = true;
            RunPullEvents();
            _handlerIsRunning = false;
        }

        protected void DisableTimer(Exception ex)
        {
            if (_isDisabled)
                return;

            _isDisabled = true;

            // The early return above means only the first failure notifies the manager. The timer
            // is then stopped with infinite due time.
            _manager.NotifyFatalError(new ApplicationException("Unable to receive folder notification events, Exchange server down?", ex));

            _eventPullTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Pull events from Exchange server
        /// </summary>
        protected void RunPullEvents()
        {
            try
            {
                Logger.Log(Logger.Level.Info, "PullEvents", "Polling pull subscriptions");

                int i = 0;
                foreach (var pool in _poolManager)
                {
                    Logger.Log(Logger.Level.Info, "PullEvents", "Polling: [" + i + "]");
                    try
                    {
                        pool.PumpEvents();
                    }
                    catch(Exception ex)
                    {
                        Logger.Log(Logger.Level.Info, "PullEvents", "Error during poll: " + ex);
                        DisableTimer(ex);
                        // The remaining pools are skipped for this tick. The finally block still
                        // calls RestartPullTimer, which returns early because polling is now
                        // disabled.
                        break;
                    }
                    

                    i++;

                    // Pauses 500 ms after every 15th pool. With 40 pools, it pauses after the 15th
                    // and the 30th.
                    if (i % 15 == 0)
                    {
                        Thread.Sleep(500);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches errors that occur outside pool pumping. These are logged without
                // disabling the timer.
                Logger.Log(Logger.Level.Info, "PullEvents", "Problem during pull: " + ex);
            }
            finally
            {
                RestartPullTimer();
            }
        }
    }
}
