/*
 * Exposes a stored recurrence pattern through IRecurrencePattern, passing most properties straight
 * through to the wrapped pattern and building exceptions on demand. GetExceptions starts from the
 * pattern's exception base dates and fills in modified occurrences from appointment attachments,
 * matching them by day. FindException rebuilds that list on every call and looks up a single day.
 * Day comparisons depend on WipeOffTime. The private add helpers write sorted date lists and new
 * exceptions back into the wrapped pattern, so later reads through the adapter reflect them.
 */
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Exchange.Interface;

namespace LorvoNo.Connector.Agents.Exchange
{
    /// <summary>
    /// Wraps a recurrence pattern together with its appointment, so exceptions can be built from
    /// the appointment's attachments.
    /// </summary>
    public class RecurrencePatternAdapter : IRecurrencePattern
    {
        /// <summary>
        /// GetExceptions opens attachments only through this message, and it does so only when the
        /// pattern has base dates.
        /// </summary>
        private AppointmentMessage message;
        private RecurrencePattern pattern;
        
        public RecurrencePatternType Type
        {
            get 
            {
                return pattern.Type;
            }
        }

        public RecurrencePatternTermination PatternTermination
        {
            get 
            {
                return pattern.PatternTermination;
            }
        }

        public int Length
        {
            get 
            {
                return pattern.Length;
            }
        }

        public int StartTime
        {
            get 
            {
                return pattern.StartTime;
            }
        }

        public int EndTime
        {
            get 
            {
                return pattern.EndTime;
            }
        }

        public int DayOfMonth
        {
            get 
            {
                return pattern.DayOfMonth;
            }
        }

        public int Instance
        {
            get
            {
                return pattern.Instance;
            }
        }

        public int Interval
        {
            get 
            {
                return pattern.Interval;
            }
        }

        public int DayOfWeekMask
        {
            get 
            {
                return pattern.DayOfWeekMask;
            }
        }

        public int Occurrences
        {
            get 
            {
                return pattern.Occurrences;
            }
        }

        public int MonthOfYear
        {
            get 
            {
                return pattern.MonthOfYear;
            }
        }

        public bool Regenerate
        {
            get 
            {
                return pattern.Regenerate;
            }
        }

        public int FirstDayOfWeek
        {
            get 
            {
                return pattern.FirstDayOfWeek;
            }
        }

        public DateTime PatternStartDate
        {
            get 
            {
                return pattern.PatternStartDate;
            }
        }

        public DateTime PatternEndDate
        {
            get 
            {
                return pattern.PatternEndDate;
            }
        }

        public DateTime[] ExceptionBaseDates
        {
            get 
            {
                return pattern.ExceptionBaseDates;
            }
        }

        public IRecurrenceException[] Exceptions
        {
            get
            {
                // The value is not cached. Each read opens every attachment again and returns new
                // adapter objects, so a change made to a returned exception is not seen by a later
                // read.
                return GetExceptions();
            }
        }

        #region Constructor

        public RecurrencePatternAdapter(AppointmentMessage message, RecurrencePattern pattern)
        {
            this.message = message;
            this.pattern = pattern;
        }

        #endregion


        /// <summary>
        /// Truncates to midnight UTC in 100 ns file-time ticks, where 864000000000 is one day. For
        /// example, 10:30 UTC becomes 00:00 UTC of the same day. Times before 1601 throw in
        /// ToFileTimeUtc.
        /// </summary>
        protected DateTime WipeOffTime(DateTime value)
        {
            // A local-kind value is converted to UTC first, so the day kept is the UTC day, which
            // can differ from the local calendar day.
            Int64 datetime = value.ToFileTimeUtc();

            return DateTime.FromFileTimeUtc(datetime - (datetime % 864000000000L)); 
        }

        /// <summary>
        /// Every base date starts as a deleted exception. A matching appointment attachment turns
        /// it into a modified one. The method returns null when there are no base dates.
        /// </summary>
        public IRecurrenceException[] GetExceptions()
        {
            DateTime[] baseDates = pattern.ExceptionBaseDates;
            if (baseDates == null)
			{
                return null;
			}

            // There is one adapter per base date, in the same order and at the same index. An
            // empty base-date array therefore yields an empty array, not null.
            RecurrenceExceptionAdapter[] exceptions = new RecurrenceExceptionAdapter[baseDates.Length];

            // Create a list of possible deletions
            for (int index = 0; index < baseDates.Length; index++)
            {
                exceptions[index] = new RecurrenceExceptionAdapter(index, baseDates[index], true);
            }

            // With no attachments, every base date is returned as a deletion.
            MessageAttachmentElement[] attachments = message.GetAttachments();
            if (attachments == null)
            {
                return exceptions;
            }

            foreach (MessageAttachmentElement element in attachments)
            {
                // Only attachments embedded by value as appointments can describe a modified
                // occurrence. Attachments with any other method are skipped.
                if (element.Method == MessageAttachmentMethod.ByValueAppointment)
                {
                    // An attachment that fails to open or read is skipped. Its base date then
                    // stays marked deleted, and the remaining attachments are still examined.
                    try
                    {
                        // Each opened attachment is disposed at the end of this block, before the
                        // next one is opened.
                        using (AppointmentMessage attachment = message.OpenAppointmentAttachment(element.Index))
                        {
                            // The attachment's base date is truncated to the day before comparing.
                            // Base dates that carry a time of day therefore never match and stay
                            // marked deleted.
                            DateTime exceptionBaseDate = WipeOffTime(attachment.GetRecurringBaseDate(false));

                            Logger.Log(Logger.Level.Debug, "Attachment: " + element.Index + " Exception base: " + exceptionBaseDate);

                            // When base dates repeat, only the first match is updated.
                            RecurrenceExceptionAdapter match = Array.Find<RecurrenceExceptionAdapter>(exceptions,
                                delegate(RecurrenceExceptionAdapter adapter)
                                {
                                    return adapter.OriginalDate == exceptionBaseDate;
                                });

                            if (match != null)
                            {
                                match.Deleted = false;
                                // Start and end come from the attachment itself, so a moved
                                // occurrence reports its new times while the match keeps the
                                // series base date it was created with.
                                match.StartDateUtc = attachment.GetStart(false);
                                match.EndDateUtc = attachment.GetEnd(false);
                            }
                        }
                    }
                    catch
                    {
                        // ignore this exception
                    }
                }
            }

            return exceptions;
        }

        /// <summary>
        /// The lookup compares by day, and it rebuilds all exceptions on every call.
        /// </summary>
        public IRecurrenceException FindException(DateTime originalInstanceDate)
        {
            // Because the input is truncated, callers can pass any time on the occurrence's UTC
            // day. For example, 14:00 UTC matches a base date stored as 00:00 UTC of that day.
            originalInstanceDate = WipeOffTime(originalInstanceDate);
            IRecurrenceException[] exceptions = this.Exceptions;
            if (exceptions == null)
            {
                return null;
            }

            foreach (IRecurrenceException exception in exceptions)
            {
                if (exception.OriginalDate == originalInstanceDate)
                {
                    return exception;
                }
            }

            // Null is returned both when no day matches and when the pattern has no base dates.
            return null;
        }

        private void AddExceptionBaseDate(DateTime originalInstanceDate)
        {
            List<DateTime> list = new List<DateTime>();
            // The existing dates are copied first, so a null array on the pattern simply starts an
            // empty list.
            DateTime[] baseDates = pattern.ExceptionBaseDates;
            if (baseDates != null)
            {
                list.AddRange(baseDates);
            }

            foreach (DateTime date in list)
            {
                Logger.Log(Logger.Level.Debug, "AddExceptionBaseDate", "Date: " + date);
            }

            // Adding a date that is already present leaves a duplicate, because the list is not
            // deduplicated.
            list.Add(WipeOffTime(originalInstanceDate));

            list.Sort();
            foreach (DateTime date in list)
            {
                Logger.Log(Logger.Level.Debug, "AddExceptionBaseDate", "Date after: " + date);
            }

            // The sorted array replaces the pattern's base dates, so later GetExceptions indexes
            // follow ascending date order.
            pattern.ExceptionBaseDates = list.ToArray();
        }

        private void AddExceptionChangedStartDate(DateTime newInstanceDate)
        {
            List<DateTime> list = new List<DateTime>();
            DateTime[] baseDates = pattern.ExceptionChangedBaseDates;
            if (baseDates != null)
            {
                list.AddRange(baseDates);
            }

            foreach (DateTime date in list)
            {
                Logger.Log(Logger.Level.Debug, "AddExceptionChangedStartDate", "Date: " + date);
            }

            list.Add(WipeOffTime(newInstanceDate));

            list.Sort();
            foreach (DateTime date in list)
            {
                Logger.Log(Logger.Level.Debug, "AddExceptionChangedStartDate", "Date after: " + date);
            }

            // Changed start dates are truncated and sorted on their own, so a position in this
            // list need not correspond to the same position in the base-date list.
            pattern.ExceptionChangedBaseDates = list.ToArray();
        }

        /// <summary>
        /// The new exception gets a fixed length of 120 minutes from the new start, not the series
        /// length.
        /// </summary>
        private void AddException(DateTime originalInstanceDate, DateTime newInstanceDate)
        {
            // The original day is added to the base dates and the new day to the changed start
            // dates before the exception object itself is appended.
            AddExceptionBaseDate(originalInstanceDate);
            AddExceptionChangedStartDate(newInstanceDate);

            List<RecurrenceException> exceptions = new List<RecurrenceException>();
            RecurrenceException[] array = pattern.Exceptions;
            if (array != null)
            {
                exceptions.AddRange(array);
            }

            // For example, a new start of 09:00 gives an end of 11:00. Unlike the dates stored in
            // the two lists, newInstanceDate is passed here without truncation.
            RecurrenceException exception = pattern.CreateException(newInstanceDate, newInstanceDate.AddMinutes(120));

            exceptions.Add(exception);
            // The new exception is appended last, not inserted in date order, and the pattern
            // receives a fresh array.
            pattern.Exceptions = exceptions.ToArray();
        }
    }
}
