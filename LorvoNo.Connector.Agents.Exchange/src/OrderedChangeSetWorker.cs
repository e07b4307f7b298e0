/*
 * Runs queued actions one at a time, in the order they were queued, on a single background thread.
 * Enqueue adds an action under a lock and signals the worker. The worker wakes, takes the whole
 * queue under the lock and runs the actions outside it, so callers can keep enqueueing meanwhile.
 * An exception from one action is logged, and the rest still run.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace LorvoNo.Connector.Agents.Exchange
{
    /// <summary>
    /// Serially applies delegate actions
    /// </summary>
    public class OrderedChangeSetWorker
    {
        /// <summary>
        /// Creating this shared instance starts its background thread, so the worker thread starts
        /// as soon as the class is initialized.
        /// </summary>
        public static OrderedChangeSetWorker Instance = new OrderedChangeSetWorker();

        protected Thread _worker;

        public bool Enabled
        {
            get { return _enabled;}
            set { _enabled = value; }
        }

        protected List<Action> _queue = new List<Action>();
        protected bool _enabled = true;
        /// <summary>
        /// Several Set calls made before the worker waits collapse into one signal; no action is
        /// lost, because each wake takes everything queued.
        /// </summary>
        protected AutoResetEvent _workAvailable = new AutoResetEvent(false);

        public OrderedChangeSetWorker()
        {
            _worker = new Thread(new ParameterizedThreadStart(DoWork));
            // As a background thread, the worker does not keep the process alive, so actions still
            // queued at exit may never run.
            _worker.IsBackground = true;
            _worker.Start();
        }

        public void Enqueue( Action action )
        {
            lock(_queue)
            {
                _queue.Add(action);
                _workAvailable.Set();
            }
        }

        protected void DoWork( object state )
        {
            while(true)
            {
                _workAvailable.WaitOne();

                List<Action> copy = new List<Action>();

                lock(_queue)
                {
                    // Copying and then clearing under the lock lets actions run without holding
                    // it; actions queued during the run set the event again and are taken on the
                    // next pass.
                    copy.AddRange(_queue);
                    _queue.Clear();
                }

                foreach(Action action in copy)
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Logger.Log(Logger.Level.Warning, "Unable to execution action worker: " + e.ToString());
                    }
                }
            }
        }
    }
}
