/*
 * Small static helpers for reference comparison, inclusive range checks, membership tests and
 * index scans. Every Find overload ends in the generic Find, which reads elements through a getter
 * delegate and tests each one with a predicate. The string and array overloads supply an indexer
 * getter and a predicate built from ElementOfValue, which scans a collection with a Comparison and
 * counts a zero result as a match. Node chains CompareRef calls to decide its parent checks one
 * step at a time.
 */
using System;

namespace CalbeNia.Extra.Algorithms
{
    public class Evaluate
    {
        /// <summary>
        /// The failure value is default(TType); with TType as bool? that is null, which a caller
        /// can read as "no decision yet".
        /// </summary>
        public static TType CompareRef<TType>(object lhs, object rhs, TType retValue)
        {
            return CompareRef(lhs, rhs, retValue, default(TType));
        }

        /// <summary>
        /// Uses object reference inequality, so two separately boxed equal values count as
        /// different, while two nulls count as the same.
        /// </summary>
        public static TType CompareRef<TType>(object lhs, object rhs, TType retValueSuccess, TType retValueFailure)
        {
            return lhs != rhs ? retValueFailure : retValueSuccess;
        }

        /// <summary>
        /// Inclusive at both ends: InRange(5, 1, 5) is true and InRange(0, 1, 5) is false.
        /// </summary>
        public static bool InRange(int value, int min, int max)
        {
            return value >= min && value <= max;
        }

        public static TType Return<TType>(TType value)
        {
            return value;
        }

        public static bool ElementOfValue(char data, char[] collection)
        {
            // Subtracting two chars gives an int that is zero only when they are equal, and zero
            // is all ElementOfValue tests for.
            return ElementOfValue(data, collection, (lhs, rhs) => lhs - rhs);
        }

        public static bool ElementOfValue<TData>(TData data, TData[] collection) where TData : IComparable<TData>
        {
            return ElementOfValue(data, collection, (lhs, rhs) => lhs.CompareTo(rhs));
        }

        public static bool ElementOfValue<TData>(TData data, TData[] collection, Comparison<TData> comparer)
        {
            // Linear scan that stops at the first entry the comparer reports as zero; an empty
            // collection gives false.
            foreach(var entry in collection)
            {
                if (comparer(data, entry) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public delegate bool CompareDelegate<TEntry>(TEntry entry);

        public delegate TEntry FinderDelegate<TCollection, TEntry>(TCollection data, int index);

        /// <summary>
        /// Searches from startLocation down to index 0 inclusive; the next overload lets the lower
        /// bound be chosen.
        /// </summary>
        public static int FindBackwards<TCollection, TEntry>(TCollection data, int startLocation, FinderDelegate<TCollection, TEntry> getter, CompareDelegate<TEntry> compare)
        {
            return FindBackwards(data, startLocation, 0, getter, compare);
        }

        public static int FindBackwards<TCollection, TEntry>(TCollection data, int startLocation, int minimum, FinderDelegate<TCollection, TEntry> getter, CompareDelegate<TEntry> compare)
        {
            return Find(data, startLocation, minimum, true, getter, compare);
        }

        public static int Find(string data, int startLocation, int limit, bool backwards, char[] findCollection)
        {
            // Example: Find("a,b;c", 4, 0, true, new[] { ',', ';' }) tests 'c' at 4, then ';' at
            // 3, and returns 3.
            return Find(data, startLocation, limit, backwards, (d, index) => d[index], (d) => { return ElementOfValue(d, findCollection); });
        }

        public static int Find<TCollection, TEntry>(TEntry[] data, int startLocation, int limit, bool backwards, TEntry[] findCollection) where TEntry : IComparable<TEntry>
        {
            return Find(data, startLocation, limit, backwards, (d, index) => d[index], (d) => { return ElementOfValue(d, findCollection); });
        }

        public static int Find<TCollection, TEntry>(TCollection data, int startLocation, int limit, bool backwards, FinderDelegate<TCollection, TEntry> getter, CompareDelegate<TEntry> compare)
        {
            // The step is -1 or +1, and the loop stops one step past limit, so limit itself is
            // tested: backwards from 5 to 2 visits 5, 4, 3 and 2. The result is -1 when nothing
            // matches.
            int add = backwards ? -1 : 1;
            for (int location = startLocation; location != limit + add; location += add)
            {
                TEntry data1 = getter(data, location);
                if (compare(data1))
                {
                    return location;
                }
            }
            return -1;
        }
    }
}
