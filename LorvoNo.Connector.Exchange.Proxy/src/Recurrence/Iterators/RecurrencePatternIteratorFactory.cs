/*
 * Picks the iterator subclass that matches the pattern's Frequency and passes it the same
 * arguments; a frequency with no case here gives null, so callers must check the result before
 * using it.
 */
using System;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Exchange.Proxy.Recurrence.Iterators
{
    public static class RecurrencePatternIteratorFactory
    {
        public static RecurrencePatternIterator CreateIterator(RecurrencePattern pattern,
            TimeZoneEx timezone,
            DateTime startDate, DateTime endDate,
            RecurrencePatternModifiedInstances modifiedInstances)
        {
            // Only these four frequencies map to an iterator; the PatternType within each
            // frequency is handled by the chosen class.
            switch (pattern.Frequency)
            {
                case RecurrencePatternFrequency.Daily:
                    return new RecurrencePatternIteratorDaily(pattern, timezone, startDate, endDate, modifiedInstances);
                case RecurrencePatternFrequency.Weekly:
                    return new RecurrencePatternIteratorWeekly(pattern, timezone, startDate, endDate, modifiedInstances);
                case RecurrencePatternFrequency.Monthly:
                    return new RecurrencePatternIteratorMonthly(pattern, timezone, startDate, endDate, modifiedInstances);
                case RecurrencePatternFrequency.Yearly:
                    return new RecurrencePatternIteratorYearly(pattern, timezone, startDate, endDate, modifiedInstances);
            }

            // Not supported
            return null;
        }
    }
}
