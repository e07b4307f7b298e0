/*
 * Turns a stored recurrence pattern into a sequence of occurrences and edits the pattern's
 * exception lists in place. Each subclass's GetInstances starts by calling InitializeIterator,
 * which reloads the cursor, the end date, the occurrence cap and the merged exceptions array, so
 * every enumeration starts again from the pattern's first date. GetExceptions combines three
 * sources: the pattern's deleted-day list, the caller's modified instances and the pattern's
 * exception records. AddException, UpdateException and the DeleteException overloads keep the day
 * lists sorted, and the exceptions array follows the order of the deleted-day list. FindIndex and
 * FindException read results back through GetInstances and GetExceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Exchange.Proxy.Recurrence.Iterators
{
    public abstract class RecurrencePatternIterator : IRecurrencePatternIterator
    {
        /// <summary>
        /// The pattern whose lists the Add, Update and Delete methods change directly; those
        /// changes appear in the next GetExceptions or InitializeIterator call.
        /// </summary>
        protected RecurrencePattern pattern;
        /// <summary>
        /// When null, conversions fall back to the machine's local time zone through
        /// DateTime.ToLocalTime and ToUniversalTime.
        /// </summary>
        protected TimeZoneEx timezone;

        /// <summary>
        /// Cursor that the subclasses' GetInstances loops move forward; InitializeIterator resets
        /// it to the pattern start, and the StartTime and EndTime minute offsets are added to it to
        /// build each occurrence.
        /// </summary>
        protected DateTime instanceStart;
        /// <summary>
        /// Last permitted occurrence date, checked only when the pattern's EndType is EndAfterDate.
        /// </summary>
        protected DateTime instanceEnd;

        /// <summary>
        /// Loop cap for GetInstances: the pattern's Occurrences for EndAfterNOccurrences, otherwise
        /// int.MaxValue, so the loops end only through their yield break checks.
        /// </summary>
        protected int numberOfOccurrences;
        protected RecurrencePatternModifiedInstances modifiedInstances;
        /// <summary>
        /// Built by InitializeIterator; the subclasses walk it with a single forward index, in the
        /// order of the pattern's deleted-day list.
        /// </summary>
        protected RecurrencePatternInstanceException[] exceptions;

        /// <summary>
        /// Caller-supplied bounds exposed through PatternStartDate and PatternEndDate; FindIndex
        /// uses them as its search window.
        /// </summary>
        protected DateTime startDate;
        protected DateTime endDate;

        public DateTime PatternStartDate
        {
            get { return startDate; }
        }

        public DateTime PatternEndDate
        {
            get { return endDate; }
        }

        public DateTime SafePatternEndDate
        {
            get
            {
                // Any end date past year 9000 becomes 1 January 9000, so FindIndex can add almost
                // a day to it without going beyond DateTime.MaxValue, which would throw.
                if (PatternEndDate.Year > 9000)
                {
                    return new DateTime(9000, 1, 1);
                }

                return PatternEndDate;
            }
        }

        public RecurrencePatternIterator(RecurrencePattern pattern, TimeZoneEx timezone, DateTime startDate, DateTime endDate, RecurrencePatternModifiedInstances modifiedInstances)
        {
            this.pattern = pattern;
            this.timezone = timezone;
            this.startDate = startDate;
            this.endDate = endDate;
            this.modifiedInstances = modifiedInstances;
        }

        /// <summary>
        /// Uses the supplied time zone when there is one; ToUtc below is its inverse and falls back
        /// the same way.
        /// </summary>
        protected DateTime ToLocalTime(DateTime valueInUtc)
        {
            if (timezone != null)
            {
                return timezone.ConvertToLocal(valueInUtc);
            }

            return valueInUtc.ToLocalTime();
        }

        protected DateTime ToUtc(DateTime valueInLocalTime)
        {
            if (timezone != null)
            {
                return timezone.ConvertToUtc(valueInLocalTime);
            }

            return valueInLocalTime.ToUniversalTime();
        }

        protected RecurrencePatternInstanceException[] GetExceptions()
        {
            // One entry per deleted day, in the same order; an empty list returns an empty array
            // without looking at the modified instances.
            RecurrencePatternInstanceException[] exceptions = new RecurrencePatternInstanceException[pattern.DeletedInstanceDates.Count];

            if (exceptions.Length < 1)
            {
                return exceptions;
            }

            for (int i = 0; i < pattern.DeletedInstanceDates.Count; i++)
            {
                DateTime exceptionBaseDate = RecurrencePatternTools.ConvertMinutesToDate(pattern.DeletedInstanceDates[i]);
                exceptions[i] = new RecurrencePatternInstanceException(this, i, exceptionBaseDate, true);
                // The deleted day is read as local time, so its UTC value depends on the
                // iterator's time zone.
                exceptions[i].OriginalDateUtc = ToUtc(exceptionBaseDate);
            }

            // Without modified instances, each entry stays a plain deletion.
            if (modifiedInstances == null || modifiedInstances.Count < 1)
            {
                return exceptions;
            }

            foreach (RecurrencePatternModifiedInstance modifiedInstance in modifiedInstances)
            {
                // Matching is by local calendar day: the modified instance's original UTC start is
                // converted to local time and its time of day is removed before it is compared
                // with the deleted days.
                DateTime exceptionBaseDate = ToLocalTime(modifiedInstance.OriginalStartDate);

                exceptionBaseDate = RecurrencePatternTools.WipeTimeFromDate(exceptionBaseDate);

                Logger.Log(Logger.Level.Debug, "Modified instance: " + modifiedInstance.Index + " Exception base: " + exceptionBaseDate);

                // Array.Find returns the first entry for that day or null, so a modified instance
                // whose day is not in the deleted list is ignored.
                RecurrencePatternInstanceException exception = Array.Find(exceptions, instance => instance.OriginalDate == exceptionBaseDate);

                if (exception != null)
                {
                    // A deleted day that has a modified instance is a moved occurrence rather than
                    // a deletion, so it takes the instance's UTC start, end and index.
                    exception.Deleted = false;

                    exception.StartDateUtc = modifiedInstance.Start;
                    exception.EndDateUtc = modifiedInstance.End;
                    exception.Index = modifiedInstance.Index;

                    DateTime startDateTimeLocal = ToLocalTime(exception.StartDateUtc);
                    // The moved start is reduced to a local day in minutes so the pattern
                    // exception record can be found by its start day; List.Find leaves Exception
                    // null when no record matches.
                    int startDateTime = RecurrencePatternTools.ConvertDateToMinutesLocal(startDateTimeLocal);
                    startDateTime = RecurrencePatternTools.WipeTimeFromMinutes(startDateTime);

                    exception.Exception = pattern.Exceptions.Find(patternExceptionInstance => RecurrencePatternTools.WipeTimeFromMinutes(patternExceptionInstance.StartDateTime) == startDateTime);
                }
            }

            return exceptions;
        }

        private void AddExceptionDeletedDate(DateTime originalInstanceDate)
        {
            // Deleted and modified days are stored as local minute values with the time of day
            // wiped, the same form that GetExceptions reads back.
            int instanceLocal = RecurrencePatternTools.ConvertDateToMinutesLocal(originalInstanceDate);
            instanceLocal = RecurrencePatternTools.WipeTimeFromMinutes(instanceLocal);

            pattern.DeletedInstanceDates.Add(instanceLocal);
            // Sorting after each insert keeps the list ascending, so the exceptions array built
            // from it stays in the same order.
            pattern.DeletedInstanceDates.Sort();
        }

        private void AddExceptionModifiedInstance(DateTime newInstanceDate)
        {
            int instanceLocal = RecurrencePatternTools.ConvertDateToMinutesLocal(newInstanceDate);
            instanceLocal = RecurrencePatternTools.WipeTimeFromMinutes(instanceLocal);

            pattern.ModifiedInstanceDates.Add(instanceLocal);
            pattern.ModifiedInstanceDates.Sort();
        }

        /// <summary>
        /// Records a move in three places: the original day joins the deleted list, the new day
        /// joins the modified list, and a new exception record holding full minute values, with the
        /// time of day kept, is appended to the pattern's exceptions.
        /// </summary>
        public RecurrencePatternException AddException(DateTime originalInstanceDate, DateTime newInstanceDate, DateTime endInstanceDate)
        {
            AddExceptionDeletedDate(originalInstanceDate);
            AddExceptionModifiedInstance(newInstanceDate);

            RecurrencePatternException exception = new RecurrencePatternException();
            exception.StartDateTime = RecurrencePatternTools.ConvertDateToMinutesLocal(newInstanceDate);
            exception.EndDateTime = RecurrencePatternTools.ConvertDateToMinutesLocal(endInstanceDate);

            exception.OriginalStartDate = RecurrencePatternTools.ConvertDateToMinutesLocal(originalInstanceDate);
            exception.HasExceptionalBody = false;

            pattern.Exceptions.Add(exception);

            return exception;
        }

        /// <summary>
        /// Rewrites the linked record's start and end as local minutes, then rebuilds the
        /// modified-day list from the start day of every record.
        /// </summary>
        public void UpdateException(RecurrencePatternInstanceException exception, DateTime start, DateTime end)
        {
            if (exception.Exception != null)
            {
                pattern.ModifiedInstanceDates.Remove(exception.Exception.StartDateTime);

                exception.Exception.StartDateTime = RecurrencePatternTools.ConvertDateToMinutesLocal(start);
                exception.Exception.EndDateTime = RecurrencePatternTools.ConvertDateToMinutesLocal(end);
            }
            // After the clear, the list is rebuilt from pattern.Exceptions, so it reflects every
            // record's current start day no matter what it held before.
            pattern.ModifiedInstanceDates.Clear();

            foreach (RecurrencePatternException currentException in pattern.Exceptions)
            {
                pattern.ModifiedInstanceDates.Add(RecurrencePatternTools.WipeTimeFromMinutes(currentException.StartDateTime));
            }
            pattern.ModifiedInstanceDates.Sort();
        }

        /// <summary>
        /// Removes the linked record and rebuilds the modified-day list; the original day stays in
        /// DeletedInstanceDates.
        /// </summary>
        public void DeleteException(RecurrencePatternInstanceException exception)
        {
            if (exception.Exception != null)
            {
                pattern.Exceptions.Remove(exception.Exception);
            }
            pattern.ModifiedInstanceDates.Clear();

            foreach (RecurrencePatternException currentException in pattern.Exceptions)
            {
                pattern.ModifiedInstanceDates.Add(RecurrencePatternTools.WipeTimeFromMinutes(currentException.StartDateTime));
            }

            pattern.ModifiedInstanceDates.Sort();
        }

        /// <summary>
        /// Marks an occurrence's day as deleted, adding it only when it is not already listed and
        /// re-sorting, without touching any exception records.
        /// </summary>
        public void DeleteException(DateTime originalInstanceDate)
        {
            int instanceLocal = RecurrencePatternTools.ConvertDateToMinutesLocal(originalInstanceDate);
            instanceLocal = RecurrencePatternTools.WipeTimeFromMinutes(instanceLocal);
            if (pattern.DeletedInstanceDates.Contains(instanceLocal) == false)
            {
                pattern.DeletedInstanceDates.Add(instanceLocal);
                pattern.DeletedInstanceDates.Sort();
            }
        }

        /// <summary>
        /// Rebuilds the exceptions array on each call, so the result reflects the current pattern
        /// lists; the search compares date-only values and returns null when nothing matches.
        /// </summary>
        public RecurrencePatternInstanceException FindException(DateTime originalInstanceDate)
        {
            originalInstanceDate = RecurrencePatternTools.WipeTimeFromDate(originalInstanceDate);

            foreach (RecurrencePatternInstanceException instance in GetExceptions())
            {
                if (instance.OriginalDate == originalInstanceDate)
                {
                    return instance;
                }
            }

            return null;
        }

        /// <summary>
        /// Must run at the start of each GetInstances enumeration: it resets the cursor and rereads
        /// the exceptions and the occurrence cap, so repeated enumerations start over.
        /// </summary>
        protected virtual void InitializeIterator()
        {
            try
            {
                instanceStart = RecurrencePatternTools.ConvertMinutesToDate(pattern.StartDate);
                instanceEnd = RecurrencePatternTools.ConvertMinutesToDate(pattern.EndDate);
            }
            catch (Exception e)
            {
                // If a date cannot be converted, the error is logged, both cursors are set to
                // DateTime.MinValue and the exception is passed on to the caller.
                Logger.Log(Logger.Level.Error, "RecurrencePatternIterator", "Unable to parse pattern start or enddate: " + pattern.StartDate + "/" + pattern.EndDate);

                instanceStart = instanceEnd = DateTime.MinValue;
                throw e;
            }

            exceptions = GetExceptions();

            foreach (RecurrencePatternInstanceException exception in exceptions)
            {
                Logger.Log(Logger.Level.Debug, "RecurrencePatternIterator", "Exception", "OriginalDate: " + exception.OriginalDate + " Deleted: " + exception.Deleted.ToString());
            }

            // Only EndAfterNOccurrences limits the loop count; EndAfterDate is enforced inside
            // GetInstances by comparing against instanceEnd.
            numberOfOccurrences = int.MaxValue;
            switch (pattern.EndType)
            {
                case RecurrencePatternEndType.EndAfterDate:
                    break;
                case RecurrencePatternEndType.EndAfterNOccurrences:
                    numberOfOccurrences = pattern.Occurrences;
                    break;
                case RecurrencePatternEndType.NeverEnd:
                case RecurrencePatternEndType.NeverEndBug:
                    // easy: ignore
                    break;
                default:
                    break;
            }
            Logger.Log(Logger.Level.Debug, "Number of occurences: " + numberOfOccurrences);
        }

        /// <summary>
        /// For a moved occurrence, its moved start converted to local time decides; regular and
        /// deleted occurrences use their computed StartDate.
        /// </summary>
        protected bool InstanceTooEarly(RecurrencePatternInstance instance, DateTime start) 
        {
            if (!instance.IsException) 
            {
                return instance.StartDate < start;
            }

            // It is a Exception, but it has been deleted - do the default check
            if (instance.Exception.Deleted)
            {
                return instance.StartDate < start;
            }

            // It is an exception that has been moved within the time range for the day
            return ToLocalTime(instance.Exception.StartDateUtc) < start;
        }

        /// <summary>
        /// Mirrors InstanceTooEarly with an exclusive end: an occurrence that starts exactly at end
        /// counts as too late.
        /// </summary>
        protected bool InstanceTooLate(RecurrencePatternInstance instance, DateTime end)
        {
            if (!instance.IsException)
            {
                return instance.StartDate >= end;
            }

            // is a Exception, but it has been deleted - do the default check
            if (instance.Exception.Deleted)
            {
                return instance.StartDate >= end;
            }

            return ToLocalTime(instance.Exception.StartDateUtc) >= end;
        }

        #region Methods from Interface

        /// <summary>
        /// The shown implementations yield occurrences in ascending order from the pattern start,
        /// including those that carry a deleted exception.
        /// </summary>
        public abstract IEnumerable<IRecurrencePatternInstance> GetInstances(DateTime startUtc, DateTime endUtc);


        /// <summary>
        /// Returns the zero-based position of the occurrence on originalStartDate's day among all
        /// occurrences from the pattern start, deleted ones included, or -1 once a later day is
        /// reached or the sequence ends.
        /// </summary>
        public int FindIndex(DateTime originalStartDate, params DateTime[] deletedOccurrencesToSkip)
        {

            int instanceIndex = 0;
            bool requiredOccurrenceFoundButItIsSkipped = false; //Required occurence is original one or specified inside params

            //Note that start and end date must be min and max possible
            foreach (IRecurrencePatternInstance instance in GetInstances(PatternStartDate, SafePatternEndDate.AddSeconds(((new TimeSpan(23, 59, 59)).TotalSeconds))))
            {
                // Once the original day has been found in the skip list, the index of the first
                // later occurrence not in the list is returned. Example: with occurrences on the
                // 1st, 2nd and 3rd, an original day of the 2nd and a skip list holding the 2nd,
                // the 2nd sets the flag and moves the index to 2, then the 3rd returns 2.
                if (requiredOccurrenceFoundButItIsSkipped)
                {
                    bool isInSkippedList = deletedOccurrencesToSkip != null && deletedOccurrencesToSkip.Any(occurrence => occurrence.Date == instance.StartDate.Date);
                    if (!isInSkippedList)
                    {
                        Logger.Log(Logger.Level.Debug, GetType().Name, "FindIndex", "Skipping next occurrence date (occurrence is deleted): " + instance.StartDate.Date);
                        return instanceIndex;
                    }
                }
                else
                {
                    if (instance.StartDate.Date == originalStartDate.Date)
                    {
                        if (deletedOccurrencesToSkip != null)
                        {
                            //If the occurence is in the deleted list then simply go and find next occurence by setting requiredOccurrenceFoundButItIsSkipped to true
                            if (deletedOccurrencesToSkip.Any(occurrence => occurrence.Date == originalStartDate.Date))
                            {
                                Logger.Log(Logger.Level.Debug, GetType().Name, "FindIndex", "Skipping original start date occurrence (occurrence is deleted)");
                                requiredOccurrenceFoundButItIsSkipped = true;
                                instanceIndex++;
                                continue;
                            }
                        }
                        return instanceIndex;
                    }
                    else
                    {
                        // Occurrences arrive in ascending order, so passing the day means no
                        // occurrence falls on it.
                        if (instance.StartDate.Date > originalStartDate.Date)
                        {
                            return -1;
                        }
                    }
                }

                instanceIndex++;
            }

            return -1;

        }

        #endregion
    }
}
