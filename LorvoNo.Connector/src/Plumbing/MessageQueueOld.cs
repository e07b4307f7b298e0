/*
 * Lock-protected FIFO of work items with a manual-reset event that is set while items may be
 * waiting. Consumers wait on ItemsAvailableEvent, then call Dequeue until it returns null, which
 * also resets the event. Each item is stamped with a rising queue id when enqueued.
 */
using System.Collections.Generic;
using System.Threading;

namespace LorvoNo.Connector.Plumbing
{
    public class MessageQueueOld
    {
        private Queue<IMessageWorkItem> workitems = new Queue<IMessageWorkItem>();
        private ManualResetEvent itemsAvailable = new ManualResetEvent(false);
        private int queueUid = 0;

        public EventWaitHandle ItemsAvailableEvent
        {
            get { return this.itemsAvailable; }
        }

        public void Enqueue(IMessageWorkItem item)
        {
            lock (this.workitems)
            {
                // Ids start at 1 and are assigned under the lock, so queue order matches id order.
                item.QueueUid = ++this.queueUid;
                this.workitems.Enqueue(item);
                this.itemsAvailable.Set();
            }
            // Logged after the lock is released, so the queue's lock is not held while the logger
            // takes its own.
            Logger.Log(Logger.Level.Info, "MessageQueue", "Enqueue", "Queuing new workitem: " + item.ToString());
        }

        public IMessageWorkItem Dequeue()
        {
            lock (this.workitems)
            {
                if (this.workitems.Count > 0)
                {
                    return this.workitems.Dequeue();
                }
                else
                {
                    // The reset happens under the same lock as Set in Enqueue, so an item added in
                    // between cannot leave the event cleared while items are waiting.
                    this.itemsAvailable.Reset();
                }
                return null;
            }
        }

        public int Count
        {
            get
            {
                lock (this.workitems)
                {
                    return this.workitems.Count;
                }
            }
        }
    }
}
