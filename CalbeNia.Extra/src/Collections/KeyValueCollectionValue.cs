/*
 * Presents the values of a collection of key/value pairs as an ICollection of values. It holds a
 * reference to the pair collection, so enumeration, Count, Clear and Remove read or change that
 * collection directly. Add throws NotSupportedException.
 */
using System;
using System.Collections.Generic;

namespace CalbeNia.Extra.Collections
{
    [Serializable]
    public class KeyValueCollectionValue<TKey, TValue> : ICollection<TValue>
    {
        private ICollection<KeyValuePair<TKey, TValue>> collection;
        public KeyValueCollectionValue(ICollection<KeyValuePair<TKey, TValue>> collection)
        {
            this.collection = collection;
        }

        #region ICollection<TValue> Members

        public void Add(TValue item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            collection.Clear();
        }

        public bool Contains(TValue item)
        {
            // Linear scan with the default equality comparer, so a null item can match a null
            // value.
            foreach (TValue val in this)
            {
                if (EqualityComparer<TValue>.Default.Equals(val, item))
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(TValue[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentException("array is null");
            }
            if (arrayIndex < 0)
            {
                throw new ArgumentOutOfRangeException("arrayIndex is lower than zero");
            }
            // Checks for room before writing anything. With Count 3 and an array of length 5,
            // arrayIndex 2 fits (2 + 3 = 5), while 3 throws and nothing is copied.
            if (arrayIndex + Count > array.Length)
            {
                throw new ArgumentException("can not copy data, no room or arrayIndex wrong");
            }
            else
            {
                int i = 0;
                foreach (TValue val in this)
                {
                    array[i + arrayIndex] = val;
                    i++;
                }
            }
        }

        public int Count
        {
            get { return collection.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(TValue item)
        {
            foreach (KeyValuePair<TKey, TValue> pair in collection)
            {
                if (EqualityComparer<TValue>.Default.Equals(pair.Value, item))
                {
                    // Returns right after removing, so the foreach over collection does not
                    // continue once the collection has changed; only the first pair with that
                    // value is removed.
                    collection.Remove(pair);
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region IEnumerable<TValue> Members

        /// <summary>
        /// A lazy iterator over the current pairs, so changes to the underlying collection appear
        /// in later enumerations.
        /// </summary>
        public IEnumerator<TValue> GetEnumerator()
        {
            foreach (KeyValuePair<TKey, TValue> val in collection)
            {
                yield return val.Value;
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
