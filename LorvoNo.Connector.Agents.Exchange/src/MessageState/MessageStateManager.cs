/*
 * Stores per-message state in one dictionary keyed by Exchange id and expires entries that have
 * gone unused for four hours or more. With autoCleanup, a repeating 30-minute timer calls Cleanup;
 * without it, cleanup happens only when a caller invokes Cleanup. Get refreshes LastUsed, Add
 * creates an entry only when none exists, and Remove drops an entry. Every access locks on the
 * dictionary's SyncRoot, because the timer fires on a thread-pool thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Agents.Exchange.MessageState
{
    public class MessageStateManager : IMessageStateManager
    {
        private Timer cleanupTimer;
        /// <summary>
        /// Keyed by each item's own Id, so Cleanup can remove items through item.Id.
        /// </summary>
        private Dictionary<ExchangeId, MessageStateItem> messages = new Dictionary<ExchangeId, MessageStateItem>();

        public MessageStateManager(bool autoCleanup)
        {
            if (autoCleanup)
            {
                // 1800000 ms is 30 minutes, and AutoReset repeats the timer.
                cleanupTimer = new Timer(1800000);
                cleanupTimer.AutoReset = true;
                cleanupTimer.Elapsed += new ElapsedEventHandler(CleanupTimer_Elapsed);
                cleanupTimer.Start();
            }
        }

        private void CleanupTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Cleanup();
        }

        #region IMessageStateManager Members

        public IMessageState GetMessageState(ExchangeId id)
        {
            lock (((ICollection)messages).SyncRoot)
            {
                MessageStateItem item;
                if (messages.TryGetValue(id, out item))
                {
                    item.LastUsed = DateTime.Now;
                    return item;
                }
            }

            // An unknown id gives null and creates no entry.
            return null;
        }

        public IMessageState AddMessageState(ExchangeId id)
        {
            MessageStateItem item;
            lock (((ICollection)messages).SyncRoot)
            {
                // An existing entry comes back without a LastUsed refresh, so adding an entry
                // again does not extend its lifetime.
                if (messages.TryGetValue(id, out item) == false)
                {
                    item = new MessageStateItem();
                    item.Id = id;
                    item.LastUsed = DateTime.Now;
                    messages[id] = item;
                }
            }

            return item;
        }

        public void RemoveMessageState(ExchangeId id)
        {
            lock (((ICollection)messages).SyncRoot)
            {
                messages.Remove(id);
            }
        }

        #endregion

        public void Cleanup()
        {
            lock (((ICollection)messages).SyncRoot)
            {
                Logger.Log(Logger.Level.Debug, "Starting message state cleanup...");
                // Expired items are collected first, because the dictionary cannot be changed
                // while its Values are being enumerated.
                List<MessageStateItem> todelete = new List<MessageStateItem>();

                DateTime now = DateTime.Now;
                foreach (MessageStateItem item in messages.Values)
                {
                    // Example: an entry last read at 09:00 is dropped by any run at 13:00 or
                    // later.
                    if ((now - item.LastUsed).TotalHours >= 4)
                    {
                        todelete.Add(item);
                    }
                }

                foreach (MessageStateItem item in todelete)
                {
                    Logger.Log(Logger.Level.Debug, "Removing message state from dictionary: " + item.Id);
                    messages.Remove(item.Id);
                }
                Logger.Log(Logger.Level.Debug, "Message state cleanup done...");
            }
        }
    }
}
