/*
 * Keeps a case-insensitive map from an item id to an updated date, shared safely across threads
 * through _setLock. A self-starting timer fires every three minutes and drops entries whose
 * UpdatedDate is more than TimeToLive behind the current UTC time. Callers add entries, look up an
 * entry's date, and remove entries explicitly. Each dictionary access takes the lock, including
 * the timer callback, which runs on a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace LorvoNo.Connector.Google
{
    public class GoogleMutationIgnoreSet
    {
        public class IgnoreItem
        {
            public String Id { get; set; }
            public DateTime AddedDateUtc { get; set; }
            public DateTime UpdatedDate { get; set; }
        }

        /// <summary>
        /// Static and writable, so a change affects the cleanup of every instance.
        /// </summary>
        public static TimeSpan TimeToLive = TimeSpan.FromDays(1);

        protected System.Timers.Timer _timer;
        /// <summary>
        /// Ignore-case comparison makes "ABC" and "abc" the same entry.
        /// </summary>
        protected Dictionary<String, IgnoreItem> _set = new Dictionary<String, IgnoreItem>(StringComparer.OrdinalIgnoreCase);

        protected Object _setLock = new Object();

        public GoogleMutationIgnoreSet()
        {
            _timer = new System.Timers.Timer();
            _timer.Interval = TimeSpan.FromMinutes(3).TotalMilliseconds;
            _timer.Elapsed += Cleanup;
            _timer.AutoReset = true;
            _timer.Start();
        }

        protected void Cleanup(Object sender, ElapsedEventArgs args)
        {
            lock (_setLock)
            {
                Logger.Log(Logger.Level.Info, GetType().Name, "Cleanup", "Running automatic clean up routine.");
                var compareDate = DateTime.UtcNow;
                // Age is measured from UpdatedDate, not AddedDateUtc, against UtcNow, so the
                // one-day window holds only for UTC dates. An entry updated 25 hours ago is
                // removed. ToList copies the matches first so the dictionary is not changed while
                // it is being enumerated.
                var staleRows = _set.Values.Where(item => (compareDate - item.UpdatedDate) > TimeToLive).ToList();
                staleRows.ForEach(item => _set.Remove(item.Id));
                Logger.Log(Logger.Level.Info, GetType().Name, "Cleanup", "Expunged " + staleRows.Count + " stale item(s)");
            }
        }

        public void Add(String id, DateTime updatedDate)
        {
            lock (_setLock)
            {
                // The indexer replaces any existing entry for the same id instead of throwing.
                _set[id] = new IgnoreItem()
                {
                    Id = id,
                    AddedDateUtc = DateTime.UtcNow,
                    UpdatedDate = updatedDate
                };
            }
            Logger.Log(Logger.Level.Info, GetType().Name, "Add", "Adding " + id + " to ignore set with updated date: " + updatedDate);
        }

        public DateTime? GetIgnoredUpdatedDate(String id)
        {
            lock (_setLock)
            {
                IgnoreItem item;
                if (_set.TryGetValue(id, out item))
                {
                    return item.UpdatedDate;
                }
            }
            // Returns null when the id is not tracked.
            return null;
        }


        public void RemoveIgnoredUpdatedDate(String id)
        {
            lock (_setLock)
            {
                // Removing an id that is absent does nothing.
                _set.Remove(id);
            }
            Logger.Log(Logger.Level.Info, GetType().Name, "Remove", "Removing " + id + " from ignore set");
        }
    }
}
