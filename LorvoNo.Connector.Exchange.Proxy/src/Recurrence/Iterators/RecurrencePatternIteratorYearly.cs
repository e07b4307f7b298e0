/*
 * Generates yearly occurrences with the same month arithmetic as the monthly iterator: each step
 * goes to the first of the month Period months ahead, so a Period of 12 moves one year per step.
 * The day is a fixed day of the month for Month patterns, or otherwise the nth or last weekday
 * taken from DateMask. GetInstances runs the shared loop of aligning, building, exception
 * matching, advancing and window filtering.
 */
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Exchange.Proxy.Recurrence.Iterators
{
    public class RecurrencePatternIteratorYearly : RecurrencePatternIterator
    {
        public RecurrencePatternIteratorYearly(RecurrencePattern pattern, TimeZoneEx timezone, DateTime startDate, DateTime endDate, RecurrencePatternModifiedInstances modifiedInstances)
            : base(pattern, timezone, startDate, endDate, modifiedInstances)
        {
        }

        /// <summary>
        /// Moves by relativeDirection days until DayOfWeek's bit is set in DateMask's low seven
        /// bits; when none of those bits is set, the date is returned as given.
        /// </summary>
        protected DateTime NextValidInstanceMasked(DateTime instance, int relativeDirection)
        {
            // if bitmask is active look the bits
            int mask = pattern.DateMask;
            while ((mask & 127) > 0 && (mask & (1 << (int)instance.DayOfWeek)) == 0)
            {
                instance = instance.AddDays(relativeDirection);
            }
            return instance;
        }

        protected DateTime NextValidInstance(DateTime instance)
        {
            switch (pattern.PatternType)
            {
                case RecurrencePatternType.Month:
                    // DateMask is a day of the month here, clipped to the month's length, so 30 in
                    // February 2024 becomes 29; unlike the monthly iterator, a failure to build
                    // the date is not caught here.
                    int mask = pattern.DateMask;
                    int daysInMonth = DateTime.DaysInMonth(instance.Year, instance.Month);

                    // clip to last day of period in case overflow
                    if (mask > daysInMonth)
                    {
                        mask = daysInMonth;
                    }

                    return new DateTime(instance.Year, instance.Month, mask, 0, 0, 0, DateTimeKind.Local);
                case RecurrencePatternType.MonthNth:
                    return NextValidInstanceMasked(instance, 1);
                case RecurrencePatternType.Day:
                default:
                    // no such thing as MonthNth : return same instance
                    break;
            }

            return instance;
        }

        /// <summary>
        /// Example: from 15 March 2024 with Period 12, the month base becomes 1 March 2025, and the
        /// day is then chosen within that month.
        /// </summary>
        protected DateTime NextInstance(DateTime instance)
        {
            // rewind day
            instance = new DateTime(instance.Year, instance.Month, 1).AddMonths(pattern.Period);

            if (pattern.PatternType == RecurrencePatternType.Month)
            {
                return NextValidInstance(instance);
            }

            // Each of the (int)NthIndex passes lands on the next flagged weekday; every pass after
            // the first starts one day later, so it cannot stop on the same day again.
            if (pattern.NthIndex != RecurrencePatternNthIndex.Last)
            {
                // scan the necessary amount of times forward, taking masking into account
                for (int i = 0; i < (int)pattern.NthIndex; i++)
                {
                    if (i > 0)
                    {
                        instance = instance.AddDays(1);
                    }
                    instance = NextValidInstanceMasked(instance, 1);
                }
                return instance;
            }
            else
            {
                // spit back last valid instance in month - skip masking on all values
                instance = new DateTime(instance.Year, instance.Month, DateTime.DaysInMonth(instance.Year, instance.Month));
                // Walks back from the month's last day, so the last flagged weekday of the month
                // is chosen.
                return NextValidInstanceMasked(instance, -1);
            }
        }

        public override IEnumerable<IRecurrencePatternInstance> GetInstances(DateTime startUtc, DateTime endUtc)
        {
            // Resets the cursor to the pattern start and reloads the exceptions, so each
            // enumeration starts over.
            InitializeIterator();

            DateTime start = ToLocalTime(startUtc);
            DateTime end = ToLocalTime(endUtc);

            int exceptionIndex = 0;

            // iterate the amount of instances in the pattern
            for (int i = 0; i < numberOfOccurrences; i++)
            {
                // put instance to the next valid date/time
                instanceStart = NextValidInstance(instanceStart);
                Logger.Log(Logger.Level.Debug, "RecurrencePatternIterator", "GetYearlyInstances", "Instance " + i + ": Start = " + instanceStart + ", Interval = " + pattern.Period + ", StartTime = " + pattern.StartTime + ", EndTime = " + pattern.EndTime);

                RecurrencePatternInstance instance = new RecurrencePatternInstance();

                // check for endtype
                if (pattern.EndType == RecurrencePatternEndType.EndAfterDate && instanceStart > instanceEnd)
                {
                    // EndAfterDate stops at the first aligned date after the pattern's end date;
                    // other end types rely on the occurrence cap or the window.
                    yield break;
                }

                // update instance
                instance.StartDate = instanceStart.AddMinutes(pattern.StartTime);
                instance.EndDate = instanceStart.AddMinutes(pattern.EndTime);
                // UTC copies are computed from the local dates using the iterator's time zone, or
                // the machine's when none was given.
                instance.StartDateUtc = ToUtc(instance.StartDate);
                instance.EndDateUtc = ToUtc(instance.EndDate);

                // check for specified exceptions
                if (exceptionIndex < exceptions.Length)
                {
                    IRecurrenceException exception = exceptions[exceptionIndex];
                    // Only the next unused exception is checked; a match marks the occurrence and
                    // moves the index on.
                    if (exception.OriginalDate == instanceStart)
                    {
                        Logger.Log(Logger.Level.Debug, "RecurrencePatternIterator", "GetYearlyInstances", "Found exception for instance: " + i + " exceptionIndex: " + exceptionIndex);
                        Logger.Log(Logger.Level.Debug, "RecurrencePatternIterator", "GetYearlyInstances", " - Start = " + exception.StartDateUtc + ", End = " + exception.EndDateUtc + ", Deleted = " + exception.Deleted.ToString());

                        instance.IsException = true;
                        instance.Exception = exception;
                        exceptionIndex++;
                    }
                }

                // increment to next instance
                instanceStart = NextInstance(instanceStart);

                // check if start entry is in the requested time range
                if (InstanceTooEarly(instance, start))
                {
                    // Occurrences before the window are skipped but still advance i, so they count
                    // toward an EndAfterNOccurrences cap.
                    continue;
                }

                // further into the pattern (after range) - we're done
                if (InstanceTooLate(instance, end))
                {
                    yield break;
                }

                // instance is already in range - yield it
                yield return instance;

                // we're out of the range: say we're done
                if (instanceStart >= end)
                {
                    // The cursor already holds the next occurrence's month and day, so reaching
                    // end here means the rest of the sequence lies past the window.
                    yield break;
                }
            }
        }
    }
}
