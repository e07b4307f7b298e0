/*
 * Stores values tagged with decimal thresholds and finds the nearest threshold at or below a
 * query, or at or above it. Entries stay unsorted in insertion order, so each lookup is a linear
 * scan. GetPair runs both lookups.
 */
namespace CalbeNia.Extra.Collections
{
    using System.Collections.Generic;
    public class DecimalRangeList<TType>
    {
        public void Add(decimal rangeValue, TType value)
        {
            data.Add(new DecimalRangeListEntry(rangeValue, value));
        }

        public void Clear()
        {
            data.Clear();
        }

        public TType GetLower(decimal value)
        {
            DecimalRangeListEntry bestResult = null;
            if (data.Count > 0)
            {
                bestResult = data[0];
            }
            foreach (DecimalRangeListEntry current in data)
            {
                // Keeps the largest RangeValue that is not above value; the second test replaces a
                // starting entry that lies above value. With 1, 5 and 10 stored, GetLower(7)
                // starts at 1, takes 5 (distance 2 beats 6) and skips 10. When RangeValues are
                // equal, the first one added wins.
                if (current.RangeValue <= value && (value - current.RangeValue < value - bestResult.RangeValue || bestResult.RangeValue > value))
                {
                    bestResult = current;
                }
            }
            // Also covers an empty list and a list whose entries all lie above value; both give
            // default(TType).
            if (bestResult != null && bestResult.RangeValue <= value)
            {
                return bestResult.Value;
            }
            else
            {
                return default(TType);
            }
        }

        public TType GetUpper(decimal value)
        {
            DecimalRangeListEntry bestResult = null;
            if (data.Count > 0)
            {
                bestResult = data[0];
            }
            foreach (DecimalRangeListEntry current in data)
            {
                // Mirror of GetLower: with 1, 5 and 10 stored, GetUpper(7) gives the value at 10.
                // An exact match such as 5 is returned by both lookups.
                if (current.RangeValue >= value)
                {
                    if (current.RangeValue - value < bestResult.RangeValue - value || bestResult.RangeValue < value)
                    {
                        bestResult = current;
                    }
                }
            }
            if (bestResult != null && bestResult.RangeValue >= value)
            {
                return bestResult.Value;
            }
            else
            {
                return default(TType);
            }
        }

        public void GetPair(decimal value, out TType lower, out TType upper)
        {
            lower = GetLower(value);
            upper = GetUpper(value);
        }

        public class DecimalRangeListEntry
        {
            public decimal RangeValue { get; set; }
            public TType Value { get; set; }

            public DecimalRangeListEntry(decimal rangeValue, TType value)
            {
                this.RangeValue = rangeValue;
                this.Value = value;
            }
        }

        private List<DecimalRangeListEntry> data = new List<DecimalRangeListEntry>();
    }
}
