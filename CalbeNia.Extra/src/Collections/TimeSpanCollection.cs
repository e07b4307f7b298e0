namespace CalbeNia.Extra.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    /// <summary>
    /// This class represent a ranged value collection. <br/>
    /// Each entry has a value and a timespan. <br/>
    /// <br/>
    /// for instance, the average rank of a soccer team in the last month, measured hourly.<br/>
    /// You want to average between the 5 days to 22 days ago. <br/>
    /// <br/>
    /// </summary>
    public class TimeSpanCollection<TType> : ITimeSpanCollection<TType>
        where TType : IComparable
    {
        /// <summary>
        /// start and span are measured from the beginning of the collection, not from clock time.
        /// </summary>
        public delegate TType AverageDelegate(TimeSpanCollection<TType> collection, TimeSpan start, TimeSpan span);

        /// <summary>
        /// Internal collection of entries
        /// </summary>
        private IList<TimeSpanEntry<TType>> entries;

        /// <summary>
        /// delegate for averaging the collection
        /// </summary>
        private AverageDelegate averageDelegate;

        /// <summary>
        /// When on, a partial iteration saves where it stopped, so a later call with a later start
        /// can resume there instead of at index 0.
        /// </summary>
        public bool UseCache
        {
            get { return useCache; }
            set { useCache = value; }
        }

        /// <summary>
        /// the total span of time this set of values represent.
        /// </summary>
        public TimeSpan TotalSpan
        {
            get { return totalSpan; }
        }

        /// <summary>
        /// construct a timespan collection
        /// </summary>
        /// <param name="averageDelegate">delegate for averaging the collection</param>
        public TimeSpanCollection(AverageDelegate averageDelegate)
            : this(averageDelegate, new List<TimeSpanEntry<TType>>())
        {
        }

        /// <summary>
        /// internal cache member
        /// </summary>
        private IterationCacheManager cache = new IterationCacheManager();

        /// <summary>
        /// internal cache enable / disable
        /// </summary>
        private bool useCache = true;
        /// <summary>
        /// total span of time
        /// </summary>
        private TimeSpan totalSpan = TimeSpan.Zero;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="averageDelegate">delegate to average a given channel</param>
        /// <param name="collection">user specified storage collection</param>
        public TimeSpanCollection(AverageDelegate averageDelegate, IList<TimeSpanEntry<TType>> collection)
        {
            this.averageDelegate = averageDelegate;
            entries = collection;
        }

        /// <summary>
        /// average all the values between two points (that are between start, totalSpan - span)
        /// </summary>
        /// <param name="start">start of the range</param>
        /// <param name="span">span of time to average</param>
        /// <returns>average value per time span</returns>
        public TType Average(TimeSpan start, TimeSpan span)
        {
            return averageDelegate(this, start, span);
        }

        /// <summary>
        /// Average from time of 'spanFromEnd' to end
        /// </summary>
        /// <param name="spanFromEnd">span from end to retrieve</param>
        /// <returns>average</returns>
        public TType Average(TimeSpan spanFromEnd)
        {
            // Covers the tail of the collection. With TotalSpan 10h and spanFromEnd 3h, the
            // average runs from 7h for 3h.
            return averageDelegate(this, TotalSpan - spanFromEnd, spanFromEnd);
        }

        /// <summary>
        /// Average on all collection
        /// </summary>
        /// <returns>average value</returns>
        public TType Average()
        {
            return Average(TimeSpan.Zero, TotalSpan);
        }

        /// <summary>
        /// Add entry to collection
        /// </summary>
        /// <param name="entry">entry to add</param>
        public void Add(TimeSpanEntry<TType> entry)
        {
            // TotalSpan grows by every added span, including zero spans.
            totalSpan += entry.TimeSpan;
            if (entries.Count > 0)
            {
                // When the value equals the last entry's value, that entry's span is lengthened by
                // the new span.
                if (entries[entries.Count - 1].Value.CompareTo(entry.Value) == 0)
                {
                    entries[entries.Count - 1].TimeSpan += entry.TimeSpan;
                    return;
                }
            }
            entries.Add(entry);
        }

        /// <summary>
        /// Add collection
        /// </summary>
        /// <param name="range">range of values to add</param>
        public void Add(TimeSpanCollection<TType> range)
        {
            foreach (TimeSpanEntry<TType> entry in range)
            {
                Add(entry);
            }
        }

        /// <summary>
        /// empty the collection
        /// </summary>
        public void Clear()
        {
            // The cache holds indices into the old entries, so it must be reset together with
            // them.
            totalSpan = TimeSpan.Zero;
            cache.Reset();
            entries.Clear();
        }

        /// <summary>
        /// get the data range between 'start' and 'span'
        /// </summary>
        /// <param name="start">start of the range</param>
        /// <param name="span">total span from start</param>
        /// <param name="valueDelegate">delegate that receives the data</param>
        public void IterateThroughSpan(TimeSpan start, TimeSpan span, ValueDelegate<TType> valueDelegate)
        {

            // Entries lie end to end. An entry's end is the running sum of spans up to and
            // including it. An entry is delivered whole when its end falls in (start, start+span].
            // The first entry ending past start+span is delivered trimmed, and iteration stops
            // there. Example: spans 2h, 3h, 4h with start 1h and span 5h give ends 2h, 5h and 9h.
            // The first two are delivered whole, and the third is cut to 4 - (9 - 6) = 1h.
            TimeSpan end = TimeSpan.Zero;
            TimeSpan rangeSum = TimeSpan.Zero;
            int i = 0;
            end += start + span;

            // if cache is ahead, use it as init
            if (useCache && start > cache.SpanAtIndex)
            {
                i = cache.CollectionIndex;
                rangeSum = cache.SpanAtIndex;
            }

            for (; i < entries.Count; i++)
            {
                TimeSpanEntry<TType> curEntry = entries[i];
                TimeSpan sum = TimeSpan.Zero;
                sum += rangeSum + curEntry.TimeSpan;
                if (sum > start && sum <= end)
                {
                    valueDelegate.Invoke(curEntry);
                }
                else if (sum > end)
                {
                    valueDelegate.Invoke(new TimeSpanEntry<TType>(curEntry.Value, curEntry.TimeSpan - (sum - end)));

                    if (useCache)
                    {
                        // Saves the index of the entry that was cut and the span before it.
                        cache.CollectionIndex = i;
                        cache.SpanAtIndex = rangeSum;
                    }

                    break;
                }
                rangeSum += curEntry.TimeSpan;
            }
        }

        /// <summary>
        /// internal cache manager that catches the indexing
        /// </summary>
        private class IterationCacheManager
        {
            public int CollectionIndex;
            public TimeSpan SpanAtIndex;
            public void Reset()
            {
                CollectionIndex = 0;
                SpanAtIndex = TimeSpan.Zero;
            }
        }
            /// <summary>
            /// Lock stream and update.
            /// </summary>
            ///
            /// <param name="collection"> [in,out] The collection.</param>
            /// <param name="hadFirst">    [in,out] The had first.</param>
            /// <param name="lastUpdate">  [in,out] True to last update.</param>
            /// <param name="value">       The value.</param>
        public static void LockStreamAndUpdate(TimeSpanCollection<TType> collection, ref bool hadFirst, ref DateTime lastUpdate, TType value)
        {
            lock (collection)
            {
                DateTime currentUpdate = DateTime.Now;
                if (!hadFirst)
                {
                    hadFirst = true;
                    collection.Add(new TimeSpanEntry<TType>(value, TimeSpan.Zero));
                }
                else
                {
                    collection.Add(new TimeSpanEntry<TType>(value, currentUpdate - lastUpdate));
                }
                lastUpdate = currentUpdate;
            }
        }

        /// <summary>
        /// Under a lock on source, moves all source entries into destination and empties source. If
        /// the last update is older than a nonzero timeout, a default(TType) entry is pushed into
        /// source.
        /// </summary>
        public static void LockDrainAndClear(TimeSpanCollection<TType> source, TimeSpanCollection<TType> destination, ref bool hadFirst, ref DateTime lastUpdate, TimeSpan timeoutTimeSpan)
        {
            lock (source)
            {
                destination.Add(source);
                source.Clear();
                if (hadFirst && DateTime.Now - lastUpdate > timeoutTimeSpan && timeoutTimeSpan != TimeSpan.Zero)
                {
                    LockStreamAndUpdate(source, ref hadFirst, ref lastUpdate, default(TType));
                }
            }
        }

        /// <summary>
        /// Yields TimeSpanEntry objects in insertion order.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return entries.GetEnumerator();
        }
    }
}
