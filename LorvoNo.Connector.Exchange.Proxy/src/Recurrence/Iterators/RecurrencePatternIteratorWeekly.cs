/*
 * Generates weekly occurrences on the weekdays flagged in DateMask, skipping Period - 1 whole
 * weeks after the last day of each week. GetInstances follows the shared loop: align the cursor to
 * a flagged weekday, build the occurrence from the StartTime and EndTime minutes, attach the next
 * in-order exception whose original date matches, advance, then filter against the local-time
 * window.
 */
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Exchange.Proxy.Recurrence.Iterators
{
    public class RecurrencePatternIteratorWeekly : RecurrencePatternIterator
    {
        public RecurrencePatternIteratorWeekly(RecurrencePattern pattern, TimeZoneEx timezone, DateTime startDate, DateTime endDate, RecurrencePatternModifiedInstances modifiedInstances)
            : base(pattern, timezone, startDate, endDate, modifiedInstances)
        {
        }

        /// <summary>
        /// Steps one day; when the current day is the one before FirstDayOfWeek (wrapping to 6 when
        /// that cast gives 0), it first adds 7 * (Period - 1) days. Example: with Period 2, leaving
        /// that day adds 8 days, so the following week is skipped.
        /// </summary>
        protected DateTime IncrementInstance(DateTime instance)
        {
            // if next started day is first day of the week (backwards one) then rewind a period backwards
            int firstDayOfTheWeek = (int)pattern.FirstDayOfWeek - 1;
            if (firstDayOfTheWeek < 0) firstDayOfTheWeek = 6;
            if ((int)instance.DayOfWeek == firstDayOfTheWeek) instance = instance.AddDays(7 * (pattern.Period - 1));

            return instance.AddDays(1);
        }

        protected DateTime NextValidInstance(DateTime instance)
        {
            // Advances through IncrementInstance rather than AddDays, so period skipping also
            // applies while searching for a flagged weekday; a mask with none of the low seven
            // bits set leaves the date unchanged.
            while ((pattern.DateMask & 127) > 0 && (pattern.DateMask & (1 << (int)instance.DayOfWeek)) == 0)
            {
                instance = IncrementInstance(instance);
            }

            return instance;
        }

        /// <summary>
        /// Always moves at least one day, so the same date is never produced twice in a row.
        /// </summary>
        protected DateTime NextInstance(DateTime instance)
        {
            instance = IncrementInstance(instance);
            return NextValidInstance(instance);
        }

        public override IEnumerable<IRecurrencePatternInstance> GetInstances(DateTime startUtc, DateTime endUtc)
        {
            InitializeIterator();

            DateTime start = ToLocalTime(startUtc);
            // DateTime.MaxValue is pulled back 100 years, so the time-zone conversion that follows
            // works on a date with room above it.
            if (endUtc == DateTime.MaxValue)
            {
                endUtc = endUtc.AddYears(-100);
            }
            DateTime end = ToLocalTime(endUtc);

            // Index into the exceptions array; it only moves forward, so entries must be in date
            // order to be matched.
            int exceptionIndex = 0;

            // iterate the amount of instances in the pattern
            for (int i = 0; i < numberOfOccurrences; i++)
            {
                // put instance to the next valid date/time
                instanceStart = NextValidInstance(instanceStart);
                Logger.Log(Logger.Level.Debug, "RecurrencePatternIterator", "GetWeeklyInstances", "Instance " + i + ": Start = " + instanceStart + ", Interval = " + pattern.Period + ", StartTime = " + pattern.StartTime + ", EndTime = " + pattern.EndTime);

                RecurrencePatternInstance instance = new RecurrencePatternInstance();

                // check for endtype
                if (pattern.EndType == RecurrencePatternEndType.EndAfterDate && instanceStart > instanceEnd)
                {
                    yield break;
                }

                // update instance
                instance.StartDate = instanceStart.AddMinutes(pattern.StartTime);
                instance.EndDate = instanceStart.AddMinutes(pattern.EndTime);
                instance.StartDateUtc = ToUtc(instance.StartDate);
                instance.EndDateUtc = ToUtc(instance.EndDate);

                // check for specified exceptions
                if (exceptionIndex < exceptions.Length)
                {
                    IRecurrenceException exception = exceptions[exceptionIndex];
                    // Compared by exact equality; a matched occurrence is still yielded even when
                    // its exception is marked deleted.
                    if (exception.OriginalDate == instanceStart)
                    {
                        Logger.Log(Logger.Level.Debug, "RecurrencePatternIterator", "GetWeeklyInstances", "Found exception for instance: " + i + " exceptionIndex: " + exceptionIndex);
                        Logger.Log(Logger.Level.Debug, "RecurrencePatternIterator", "GetWeeklyInstances", " - Start = " + exception.StartDateUtc + ", End = " + exception.EndDateUtc + ", Deleted = " + exception.Deleted.ToString());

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
                    // The cursor already holds the next occurrence's day, so reaching end here
                    // means nothing later can fall inside the window.
                    yield break;
                }
            }
        }
    }
}
