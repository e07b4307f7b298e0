/*
 * Keeps per-message state objects keyed by Exchange id and drops entries that have gone unused for
 * four hours or more. Each MessageIdMap registers itself with the shared MessageIdMapManager when
 * it is constructed. The manager's timer fires every 30 minutes and calls Cleanup on every
 * registered map with one common timestamp. Reading an entry refreshes its LastUsed time, so
 * entries that keep being read stay alive. Each map locks on its dictionary's SyncRoot, and the
 * manager locks its list of maps while it cleans them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Agents.Exchange.MessageState;
using LorvoNo.Connector.Agents.Exchange;
using System.Timers;

namespace LorvoNo.Connector.Agents.Exchange.Common
{
    public class MessageIdMap
    {
        /// <summary>
        /// Entries are keyed by their own Id, so Cleanup can remove an item through item.Id.
        /// </summary>
        private Dictionary<ExchangeId, MessageStateItem> messages = new Dictionary<ExchangeId, MessageStateItem>();

        public MessageIdMap()
        {
            // The manager keeps this map in its list and has no way to remove it, so the map stays
            // referenced for as long as the manager exists.
            MessageIdMapManager.Instance.AddMap(this);
        }

        public void Cleanup(DateTime now)
        {
            lock (((ICollection)messages).SyncRoot)
            {
                // Expired items are gathered first and removed afterwards, because changing the
                // dictionary while enumerating its Values would throw.
                List<MessageStateItem> todelete = new List<MessageStateItem>();

                foreach (MessageStateItem item in messages.Values)
                {
                    // Example: an entry last used at 08:00 is removed by any cleanup run at 12:00
                    // or later.
                    if ((now - item.LastUsed).TotalHours >= 4)
                    {
                        todelete.Add(item);
                    }
                }

                foreach (MessageStateItem item in todelete)
                {
                    Logger.Log(Logger.Level.Debug, "Removing message id from dictionary: " + item.Id);
                    messages.Remove(item.Id);
                }
            }
        }

        public IMessageState GetMessageState(ExchangeId id)
        {
            lock (((ICollection)messages).SyncRoot)
            {
                MessageStateItem item;
                if (messages.TryGetValue(id, out item))
                {
                    // Reading an entry pushes its expiry back by another four hours.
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
                // An existing entry is returned as it is, without refreshing LastUsed, so repeated
                // adds return the same object.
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
    }

    public class MessageIdMapManager
    {
        private Timer cleanupTimer;
        private List<MessageIdMap> maps = new List<MessageIdMap>();

        /// <summary>
        /// The shared instance starts its timer as soon as it is created, so maps that register
        /// with it are already subject to cleanup.
        /// </summary>
        public static readonly MessageIdMapManager Instance = new MessageIdMapManager(true);

        public MessageIdMapManager(bool autoCleanup)
        {
            if (autoCleanup)
            {
                // 1800000 ms is 30 minutes, and AutoReset makes the timer fire repeatedly.
                cleanupTimer = new Timer(1800000);
                cleanupTimer.AutoReset = true;
                cleanupTimer.Elapsed += new ElapsedEventHandler(CleanupTimer_Elapsed);
                cleanupTimer.Start();
            }
        }
        
        /// <summary>
        /// System.Timers raises Elapsed on a thread-pool thread, which is why both cleanup levels
        /// take locks.
        /// </summary>
        private void CleanupTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Cleanup();
        }

        public void AddMap(MessageIdMap map)
        {
            lock (((ICollection)maps).SyncRoot)
            {
                maps.Add(map);
            }
        }

        public void Cleanup()
        {
            lock (((ICollection)maps).SyncRoot)
            {
                // One timestamp is used for all maps, so every map is judged against the same
                // moment.
                DateTime now = DateTime.Now;

                Logger.Log(Logger.Level.Debug, "Starting message id mapcleanup...");
                foreach (MessageIdMap map in maps)
                {
                    map.Cleanup(now);
                }
                Logger.Log(Logger.Level.Debug, "Message id cleanup done...");
            }
        }
    }
}
