/*
 * A cache that holds key/value pairs and removes the ones an eviction policy selects. Each Add
 * stores the pair and then runs Evict, which asks the policy about every entry, so the cache is
 * pruned on every insert. Evict can also be called directly. CacheList keeps pairs in insertion
 * order in a list and allows repeated keys, while CacheMap keeps them sorted by key in a
 * SortedDictionary. DateTimeAgeEvictionPolicy treats the key as a timestamp and evicts entries
 * older than a threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalbeNia.Extra.Cache
{
    public interface ICache<TKey, TValue>
    {
        void Add(TKey key, TValue value);
        ICollection<KeyValuePair<TKey, TValue>> Collection { get; }
        IEvictionPolicy<TKey, TValue> EvictionPolicy { get; set; }
        ICollection<TValue> ValueCollection { get; }
        void Evict();
    }

    public interface IEvictionPolicy<TKey, TValue>
    {
        bool Evict(TKey key, TValue value);
    }

    public class CacheList<TKey, TValue> : ICache<TKey, TValue>
    {
        /// <summary>
        /// This may be a list the caller supplied, which the cache then shares and changes in
        /// place.
        /// </summary>
        private IList<KeyValuePair<TKey, TValue>> entries;

        public CacheList(IEvictionPolicy<TKey, TValue> evictionPolicy)
        {
            this.EvictionPolicy = evictionPolicy;
            entries = new List<KeyValuePair<TKey, TValue>>();
        }

        /// <summary>
        /// Leaves EvictionPolicy null; it must be set before Add or Evict run, since Evict calls it
        /// for each entry.
        /// </summary>
        public CacheList(IList<KeyValuePair<TKey, TValue>> storage)
        {
            entries = storage;
        }

        public CacheList(IEvictionPolicy<TKey, TValue> evictionPolicy, IList<KeyValuePair<TKey, TValue>> storage)
            : this(evictionPolicy)
        {
            entries = storage;
        }

        public CacheList()
        {
            entries = new List<KeyValuePair<TKey, TValue>>();
        }

        public void Add(TKey key, TValue value)
        {
            entries.Add(new KeyValuePair<TKey, TValue>(key, value));
            Evict();
        }

        public ICollection<KeyValuePair<TKey, TValue>> Collection
        {
            get { return entries; }
        }

        public IEvictionPolicy<TKey, TValue> EvictionPolicy { get; set; }

        public ICollection<TValue> ValueCollection
        {
            // Each call makes a new wrapper that reads the live list rather than a copy.
            get { return new Collections.KeyValueCollectionValue<TKey, TValue>(entries); }
        }


        public void Evict()
        {
            for (int c = 0; c < entries.Count; c++)
            {
                KeyValuePair<TKey, TValue> entry = entries[c];
                if (EvictionPolicy.Evict(entry.Key, entry.Value))
                {
                    // Stepping c back after RemoveAt re-examines the entry that shifted into slot
                    // c; without this, that entry would be skipped.
                    entries.RemoveAt(c);
                    c--;
                }
            }
        }
    }

    public class CacheMap<TKey, TValue> : ICache<TKey, TValue>
    {
        public IEvictionPolicy<TKey, TValue> EvictionPolicy { get; set; }

        public ICollection<KeyValuePair<TKey, TValue>> Collection
        {
            get { return entries; }
        }
        public ICollection<TValue> ValueCollection
        {
            get { return entries.Values; }
        }

        private SortedDictionary<TKey, TValue> entries = new SortedDictionary<TKey, TValue>();
        public CacheMap(IEvictionPolicy<TKey, TValue> evictionPolicy)
        {
            EvictionPolicy = evictionPolicy;
        }

        public void Add(TKey key, TValue value)
        {
            // Throws if the key is already present, as SortedDictionary.Add does, and in that case
            // the pair is not stored.
            entries.Add(key, value);
            Evict();
        }


        public void Evict()
        {
            // Iterates a snapshot from ToList, so entries can be removed from the dictionary
            // during the loop.
            foreach (KeyValuePair<TKey, TValue> entry in entries.ToList())
            {
                if (EvictionPolicy.Evict(entry.Key, entry.Value))
                {
                    entries.Remove(entry.Key);
                }
            }
        }
    }
}

namespace CalbeNia.Extra.Cache.EvictionPolicies
{
    public class DateTimeAgeEvictionPolicy<TValue> : IEvictionPolicy<DateTime, TValue>
    {
        public TimeSpan EvictionThreshold { get; set; }

        public DateTimeAgeEvictionPolicy(TimeSpan evictionThreshold)
        {
            EvictionThreshold = evictionThreshold;
        }

        public bool Evict(DateTime key, TValue value)
        {
            // Evicts only when strictly older than the threshold. With 5 minutes, a key of 10:00
            // is evicted at 10:06 but not at exactly 10:05. Keys are compared with local
            // DateTime.Now.
            return DateTime.Now - key > EvictionThreshold;
        }
    }
}
