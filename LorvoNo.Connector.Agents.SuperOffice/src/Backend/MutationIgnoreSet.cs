/*
 * Keeps a time-stamped set of ids that should be ignored for a while, and a background timer drops
 * old entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
    public class MutationIgnoreSet
    {
        Timer cleanupTimer = null;
        SortedDictionary<int, DateTime> ignoreSet = new SortedDictionary<int, DateTime>();

        public MutationIgnoreSet()
        {
            cleanupTimer = new Timer();
            // Cleanup runs every 10 minutes and drops entries at least 8 minutes old, so an entry
            // lasts between 8 and about 18 minutes. For example, after a sweep at 0:00, an id
            // added at 0:01 is 9 minutes old at 0:10 and is removed. One added at 0:03 is only 7
            // minutes old at 0:10, survives, and goes at 0:20.
            cleanupTimer.Interval = (60*1000)*10; // 10 min
            cleanupTimer.AutoReset = true;
            cleanupTimer.Elapsed += new ElapsedEventHandler(CleanupTimer_Elapsed);
            cleanupTimer.Start();
        }

        public void AddIgnore(int entry)
        {
            // The lock is needed because the timer's Elapsed handler runs on a thread-pool thread.
            // Re-adding an id refreshes its timestamp and restarts its lifetime.
            lock (((ICollection)ignoreSet).SyncRoot)
            {
                ignoreSet[entry] = DateTime.UtcNow;
            }
        }

        public bool IsIgnored(int entry)
        {
            bool result = false;
            lock (((ICollection)ignoreSet).SyncRoot)
            {
                result = ignoreSet.ContainsKey(entry);
            }

            if (result) 
                Logger.Log(Logger.Level.Debug, "MutationIgnoreSet", "Ignoring traveltransaction log id: " + entry);

            return result;
        }

        public void Cleanup()
        {
            lock (((ICollection)ignoreSet).SyncRoot)
            {
                var now = DateTime.UtcNow;
                var removeSet = new List<int>(); 
                foreach (var entry in ignoreSet)
                {
                    if ((now - entry.Value).TotalMinutes >= 8 /* min */)
                    {
                        removeSet.Add(entry.Key);
                    }
                }

                foreach (var key in removeSet)
                {
                    ignoreSet.Remove(key);
                }
            }
        }

        /// <summary>
        /// Stopping the timer during the sweep keeps a slow cleanup from overlapping the next tick.
        /// </summary>
        private void CleanupTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            cleanupTimer.Stop();
            Cleanup();
            cleanupTimer.Start();
        }
    }
}
