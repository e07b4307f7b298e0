using System;
using System.Collections.Generic;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Exchange.Proxy.Recurrence.Iterators
{
    /// <summary>
    /// Handles daily patterns and also the weekday-only form whose PatternType is Week, which steps
    /// one day at a time and is filtered by DateMask.
    /// </summary>
    public class RecurrencePatternIteratorDaily : RecurrencePatternIterator
    {
        public RecurrencePatternIteratorDaily(RecurrencePattern pattern, TimeZoneEx timezone, DateTime startDate, DateTime endDate, RecurrencePatternModifiedInstances modifiedInstances)
            : base(pattern, timezone, startDate, endDate, modifiedInstances)
        {
        }

        protected DateTime NextValidInstance(DateTime instance)
        {
            // if we're handling a weekly type, check to skip any days we're not intersted in
            if (pattern.PatternType == RecurrencePatternType.Week)
            {
                // Bits 0 to 6 of DateMask stand for Sunday through Saturday, as in DayOfWeek. For
                // example, a mask of 62 means Monday to Friday. With no low bits set, the loop is
                // skipped, so it cannot spin forever.
                while ((pattern.DateMask & 127) > 0 && (pattern.DateMask & (1 << (int)instance.DayOfWeek)) == 0)
                {
                    instance = instance.AddDays(1);
                }
            }

            return instance;
        }

        protected DateTime NextInstance(DateTime instance)
        {
            // if we're handling a weekly type, increment a day
            if (pattern.PatternType == RecurrencePatternType.Week)
            {
                return instance.AddDays(1);
            }

            // else if we're handling a daily type, increment the correct amount of minutes
            // (this type is guaranteed to be daily type now)
            return instance.AddMinutes(pattern.Period);
        }

        public override IEnumerable<IRecurrencePatternInstance> GetInstances(DateTime startUtc, DateTime endUtc)
        {
            InitializeIterator();

            if (endUtc == DateTime.MinValue) Logger.Log(Logger.Level.Debug, "RecurrencePatternIterator", "GetDailyInstances", "Start or end time range is invalid!: Start =  " + startUtc + " End = " + endUtc);

            // Shifts the extreme values one year inward so that converting between time zones
            // cannot overflow DateTime.
            if (startUtc == DateTime.MinValue) startUtc = startUtc.AddYears(1);
            if (endUtc == DateTime.MaxValue) endUtc = endUtc.AddYears(-1);

            DateTime start = ToLocalTime(startUtc);
            DateTime end = ToLocalTime(endUtc);

            int exceptionIndex = 0;

            // iterate the amount of instances in the pattern
            for (int i = 0; i < numberOfOccurrences; i++)
            {
                // put instance to the next valid date/time
                instanceStart = NextValidInstance(instanceStart);
                Logger.Log(Logger.Level.Debug, "RecurrencePatternIterator", "GetDailyInstances", "Instance " + i + ": Start = " + instanceStart + ", Interval = " + pattern.Period + ", StartTime = " + pattern.StartTime + ", EndTime = " + pattern.EndTime);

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
                    RecurrencePatternInstanceException exception = exceptions[exceptionIndex];

                    // instanceStart has no time part here, matching OriginalDate, which is a bare
                    // day.
                    if (exception.OriginalDate == instanceStart)
                    {
                        Logger.Log(Logger.Level.Debug, "RecurrencePatternIterator", "GetDailyInstances", "Found exception for instance: " + i + " exceptionIndex: " + exceptionIndex);
                        Logger.Log(Logger.Level.Debug, "RecurrencePatternIterator", "GetDailyInstances", " - Start = " + exception.StartDateUtc + ", End = " + exception.EndDateUtc + ", Deleted = " + exception.Deleted.ToString());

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
                    yield break;
                }
            }
        }
    }
}
