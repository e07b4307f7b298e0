/*
 * Time-weighted averaging for decimal time-span collections, with a signature that lets it serve
 * as a collection's average delegate.
 */
namespace CalbeNia.Extra.Collections
{
    using System;

    public class TimeSpanCollectionDecimalDelegates
    {
        /// <summary>
        /// Average delegate.
        /// </summary>
        ///
        /// <param name="collection"> [in,out] The collection.</param>
        /// <param name="start">      The start.</param>
        /// <param name="span">       The span.</param>
        ///
        /// <returns>A decimal.</returns>
        public static decimal AverageDelegate(ITimeSpanCollection<decimal> collection, TimeSpan start, TimeSpan span)
        {
            decimal totalValue;
            TimeSpan totalSpan = TimeSpan.Zero;
            totalValue = default(decimal);

            // Each value is weighted by its span in milliseconds: 10 held for 1000 ms and 20 held
            // for 3000 ms give (10000 + 60000) / 4000 = 17.5.
            collection.IterateThroughSpan(start, span,
                (entry) =>
                {
                    totalSpan += entry.TimeSpan;
                    totalValue += entry.Value * (decimal)entry.TimeSpan.TotalMilliseconds;
                });

            // An empty range has zero total span and yields 0 rather than dividing by zero.
            if (totalSpan.TotalMilliseconds > 0)
            {
                totalValue /= (decimal)totalSpan.TotalMilliseconds;
            }
            else
            {
                totalValue = default(decimal);
            }

            return totalValue;
        }
    }
}
