/*
 * Runs delegates on the thread that runs this form's message loop and hands their results back to
 * any calling thread. ExecuteAction waits until a form has loaded, queues an item and posts
 * ProcessQueue to the form's thread with BeginInvoke. It then blocks until the item is executed
 * and rethrows any error it caught. The static instance is the last form constructed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace LorvoNo.Synchronizer.Object.Server.Common
{
    public partial class ObjectServerWorker : Form
    {
        public delegate object WorkerAction();

        protected delegate void ProcessQueueDelegate();

        /// <summary>
        /// Set by the Load handler and never reset; until then ExecuteAction blocks, with no
        /// timeout.
        /// </summary>
        private static ManualResetEvent instanceReady = new ManualResetEvent(false);
        private static ObjectServerWorker instance;

        private Queue<WorkerActionItem> queuedActions = new Queue<WorkerActionItem>();

        public ObjectServerWorker()
        {
            InitializeComponent();
            instance = this;
        }

        public static TModel ExecuteAction<TModel>(WorkerAction action)
        {
            instanceReady.WaitOne();

            WorkerActionItem item = new WorkerActionItem();
            item.Action = action;

            lock (((ICollection)instance.queuedActions).SyncRoot)
            {
                instance.queuedActions.Enqueue(item);
                // initiate processing of the queue, must be done in the UI thread to get the correct identities
                instance.BeginInvoke(new ProcessQueueDelegate(instance.ProcessQueue));
            }
            item.Executed.WaitOne();
            if (item.Error != null) throw item.Error;
            return (TModel)item.Result;
        }

        protected void ProcessQueue()
        {
            lock (((ICollection)queuedActions).SyncRoot)
            {
                // One run drains every queued item, so later posted runs may find the queue empty;
                // enqueuers wait while the lock is held.
                while (queuedActions.Count > 0)
                {
                    WorkerActionItem item = queuedActions.Dequeue();
                    try
                    {
                        item.Result = item.Action();
                    }
                    catch (Exception ex)
                    {
                        item.Error = ex;
                    }
                    // Set only after Result or Error is stored, so the waiting caller sees them.
                    item.Executed.Set();
                }
            }
        }

        private class WorkerActionItem
        {
            public WorkerAction Action;

            public object Result;

            public Exception Error;

            public ManualResetEvent Executed = new ManualResetEvent(false);
        }

        private void ObjectServerWorker_Load(object sender, EventArgs e)
        {
            instanceReady.Set();
        }
    }
}
