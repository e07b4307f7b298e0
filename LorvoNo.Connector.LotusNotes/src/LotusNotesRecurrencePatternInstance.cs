/*
 * Presents one item of a SonoRecurrence as a recurrence instance that always reports itself as a
 * non-deleted exception. The item's date strings are parsed each time a date is read. The
 * IRecurrenceException UTC start and end widen all-day items to whole local days. OpenMessage and
 * OpenMessageAsTask build a RecurringInstanceMessageContext for the item and run the agent's
 * message initializer before returning. The exception's external ID combines the parent Domino ID,
 * the item's DomId and its original start.
 */
using System;

using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using LorvoNo.Connector.Lotus.Notes.Messages;
using LorvoNo.Connector.Messages;

namespace LorvoNo.Connector.Lotus.Notes {
    public class LotusNotesRecurrencePatternInstance : IRecurrencePatternInstance, IRecurrenceException {
        protected int index;
        protected SonoRecurrence message;
        protected SonoRecurrenceItem instance;
        protected LotusNotesMessageWorkItem workItem;
        protected IMessageId exceptionExternalId;

        public DateTime StartDate {
            get {
                return CalendarMessageContext.ParseDate(instance.StartDateTime);
            }
        }

        public DateTime EndDate {
            get {
                return CalendarMessageContext.ParseDate(instance.EndDateTime);
            }
        }

        /// <summary>
        /// Unlike IRecurrenceException.StartDateUtc, this does not apply the all-day adjustment.
        /// </summary>
        public DateTime StartDateUtc {
            get {
                return CalendarMessageContext.ParseDate(instance.StartDateTime).ToUniversalTime();
            }
        }

        public DateTime EndDateUtc {
            get {
                return CalendarMessageContext.ParseDate(instance.EndDateTime).ToUniversalTime();
            }
        }

        public bool IsException {
            get {
                return true;
            }
        }

        public IRecurrenceException Exception {
            get {
                return this;
            }
        }

        /// <summary>
        /// The position of this item in message.RecurrenceItems, as counted by the iterator,
        /// including items it skipped.
        /// </summary>
        int IRecurrenceException.Index {
            get {
                return index;
            }
        }

        bool IRecurrenceException.Deleted {
            get {
                return false;
            }
        }

        DateTime IRecurrenceException.OriginalDate {
            get {
                return CalendarMessageContext.ParseDate(instance.OriginalDateTime);
            }
        }

        DateTime IRecurrenceException.OriginalDateUtc {
            get {
                return CalendarMessageContext.ParseDate(instance.OriginalDateTime).ToUniversalTime();
            }
        }

        /// <summary>
        /// For timed items this equals the public StartDateUtc; for all-day items it is local
        /// midnight of the day written in the string.
        /// </summary>
        DateTime IRecurrenceException.StartDateUtc {
            get {
                return GetStart(CalendarMessageContext.ParseDate(instance.StartDateTime).ToUniversalTime(), LotusNotesDateHelper.ParseNoTimeZoneConversion(instance.StartDateTime));
            }
        }

        DateTime IRecurrenceException.EndDateUtc {
            get {
                return GetEnd(CalendarMessageContext.ParseDate(instance.EndDateTime).ToUniversalTime(), LotusNotesDateHelper.ParseNoTimeZoneConversion(instance.EndDateTime));
            }
        }

        IMessageId IRecurrenceException.ExternalId {
            get {
                return exceptionExternalId;
            }
        }

        protected DateTime GetStart(DateTime date, DateTime dateNoTimeZone) {
            // 0 means a timed event; any other value is treated as all-day.
            if (instance.AllDayEvent == 0) {
                return date;
            } else {
                // Uses the day as written, without zone conversion. The result has Kind
                // Unspecified, which ToUniversalTime treats as local, so with the machine at UTC+1
                // an item written for day D gives 23:00 UTC on the day before D.
                DateTime local = new DateTime(dateNoTimeZone.Year, dateNoTimeZone.Month, dateNoTimeZone.Day, 0, 0, 0);
                return local.ToUniversalTime();
            }
        }

        protected DateTime GetEnd(DateTime date, DateTime dateNoTimeZone) {
            if (instance.AllDayEvent == 0) {
                return date;
            } else {
                // The end becomes local midnight at the start of the day after the written end
                // day, so an end on day D at 17:00 yields 00:00 local on D+1.
                DateTime lastDay = new DateTime(dateNoTimeZone.Year, dateNoTimeZone.Month, dateNoTimeZone.Day, 0, 0, 0);
                DateTime nextDay = lastDay.AddDays(1);
                return nextDay.ToUniversalTime();
            }
        }

        public IAppointmentMessage OpenMessage() {
            // A new context is built on each call, so each returned message is separate from
            // earlier ones.
            var context = new RecurringInstanceMessageContext(workItem, message, instance);
            var msg = context.GetAppointmentInterface();
            ((LotusNotesDataAgent)workItem.Agent).FireMessageInitializer(msg);
            return msg;
        }

        public ITaskMessage OpenMessageAsTask() {
            var context = new RecurringInstanceMessageContext(workItem, message, instance);
            var msg = context.GetTaskInterface();
            ((LotusNotesDataAgent)workItem.Agent).FireMessageInitializer(msg);
            return msg;
        }

        public LotusNotesRecurrencePatternInstance(LotusNotesMessageWorkItem workItem, int index, SonoRecurrence message, SonoRecurrenceItem instance) {
            this.workItem = workItem;
            this.index = index;
            this.message = message;
            this.instance = instance;
            // The ID is built once, using the parsed original date whose ticks are stored in the
            // child key.
            exceptionExternalId = new LotusNotesMessageId(message.DominoParentId, instance.DomId, CalendarMessageContext.ParseDate(instance.OriginalDateTime));
        }
    }
}
