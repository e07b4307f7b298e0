/*
 * Turns one occurrence of a recurring series (SonoRecurrenceItem) into the connector's field-based
 * message, mirroring the calendar entry context. Identity fields are registered on every instance,
 * and content fields only when an occurrence is supplied, each read lazily through a lambda.
 * GetInterface decides between appointment and task solely from the work item's MessageType.
 * GetAppointmentInterface and GetTaskInterface build a proxy on demand without storing it. The
 * change hash covers ten occurrence fields and has no time-varying part, so identical occurrences
 * hash alike.
 */
using System;
using Lorvono.LotesNotes.Synchronizer.Data;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Connector.Lotus.Notes.Messages
{
    public class RecurringInstanceMessageContext : LotusNotesMessageContext
    {
        private MessageDescriptor descriptor;
        private LotusNotesMessageWorkItem workItem;
        private SonoRecurrence parent;
        /// <summary>
        /// Null when built from a work item alone, leaving only identity fields registered.
        /// </summary>
        private SonoRecurrenceItem message;
        /// <summary>
        /// Holds the ExternalId field's value; it starts null and is set only through
        /// SetExternalId.
        /// </summary>
        protected IDataValue externalId;

        public RecurringInstanceMessageContext(LotusNotesMessageWorkItem workItem, SonoRecurrence parent, SonoRecurrenceItem msg)
        {
            this.parent = parent;
            Initialize(workItem, msg);
        }
        /// <summary>
        /// Without an occurrence, the content fields are never registered.
        /// </summary>
        public RecurringInstanceMessageContext(LotusNotesMessageWorkItem workItem)
        {
            Initialize(workItem, null);
        }

        public void Initialize(LotusNotesMessageWorkItem workItem, SonoRecurrenceItem msg)
        {
            this.workItem = workItem;
            message = msg;


            // register a field for identifying the source

            RegisterFieldSource("Id", new DelegateElementSource("value", GetId));
            // Stored on the context, so it is available even without an occurrence.
            RegisterFieldSource<string>("ExternalId", GetExternalId, SetExternalId);
            RegisterFieldSource("SourceFolder", () => workItem.MessageType.ToString());
            RegisterFieldSource("SourceUser", () => workItem.Config);
            RegisterFieldSource("MessageHash", CalculateMessageHash);
            RegisterFieldSource("ProviderSource", () => "LotusNotes");

            // register fields common to tasks and events
            if (msg != null)
            {
                // do not set recurring instance fields here, must be done afterwards so it overrides the appointment recurring flags
                RegisterFieldSource("IsRecurring", () => false);
                RegisterFieldNull("RecurrencePattern");
                RegisterFieldNull("RecurrenceOriginalDate");

                RegisterFieldSource("Subject", () => msg.Title);
                RegisterFieldSource("Location", () => msg.Location);
                RegisterFieldSource("Body", GetBody);

                // An empty FreeTime or "0" maps to 1 and "1" maps to 0; a non-numeric value throws
                // from int.Parse.
                RegisterFieldSource("BusyStatus", () => string.IsNullOrEmpty(msg.FreeTime) ? 1 : (int.Parse(msg.FreeTime) != 0 ? 0 : 1));
                // GetStart chooses between the converted and unconverted parse according to the
                // occurrence's AllDayEvent flag.
                RegisterFieldSource("Start", () => GetStart(ParseDate(msg.StartDateTime), LotusNotesDateHelper.ParseNoTimeZoneConversion(msg.StartDateTime)));
                RegisterFieldSource("End", () => GetEnd(ParseDate(msg.EndDateTime), LotusNotesDateHelper.ParseNoTimeZoneConversion(msg.EndDateTime)));
                RegisterFieldSource("Sensitivity", () => string.IsNullOrEmpty(msg.Private) ? 0 : int.Parse(msg.Private));
                RegisterFieldSource("AllDayEvent", () => msg.AllDayEvent != 0);
                RegisterFieldSource("ReminderSet", () => !string.IsNullOrEmpty(msg.AlarmDateTime));
                // Alarm 08:30 before a 09:00 start gives 30; fractional minutes are truncated by
                // the cast.
                RegisterFieldSource("ReminderMinutesBeforeStart", () => !string.IsNullOrEmpty(msg.AlarmDateTime) ? (int)((ParseDate(msg.StartDateTime) - ParseDate(msg.AlarmDateTime)).TotalMinutes) : 0);
            
                RegisterFieldSource("Completed", () => !string.IsNullOrEmpty(msg.CompletedDateTime));
                // Without a completion date this yields DateTime.MinValue, paired with Completed
                // being false.
                RegisterFieldSource("CompletedDate", () => string.IsNullOrEmpty(msg.CompletedDateTime) ? DateTime.MinValue : ParseDate(msg.CompletedDateTime) );

                // Every occurrence reports 0 for both ids and null for LinkedContacts.
                RegisterFieldSource("ContactId", () => 0);
                RegisterFieldSource("PersonId", () => 0);
                RegisterFieldNull("LinkedContacts");
            }
        }

        /// <summary>
        /// The order matters: collapsing CRLF first stops the CR replacement from doubling each
        /// Windows break.
        /// </summary>
        protected string GetBody()
        {
            // All line breaks, lone CRs included, are normalised to CRLF.
            if (message != null && !string.IsNullOrEmpty(message.Body))
                return message.Body.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\r\n");
            else
                return string.Empty;
        }

        protected void GetExternalId(out IDataValue value)
        {
            value = externalId;
        }

        protected void SetExternalId(IDataValue value)
        {
            externalId = value;
        }

        /// <summary>
        /// All-day occurrences keep only the unconverted calendar day, at midnight treated as local
        /// time and then converted to UTC.
        /// </summary>
        protected DateTime GetStart(DateTime date, DateTime dateNoTimeZone)
        {
            if (message.AllDayEvent == 0)
            {
                return date;
            }

            return new DateTime(dateNoTimeZone.Year, dateNoTimeZone.Month, dateNoTimeZone.Day, 0, 0, 0).ToUniversalTime();
        }

        /// <summary>
        /// The all-day end is the following local midnight, so an occurrence on the 12th ends when
        /// the 13th begins.
        /// </summary>
        protected DateTime GetEnd(DateTime date, DateTime dateNoTimeZone)
        {
            if (message.AllDayEvent == 0)
            {
                return date;
            }

            var result = new DateTime(dateNoTimeZone.Year, dateNoTimeZone.Month, dateNoTimeZone.Day, 0, 0, 0);
            result = result.AddDays(1);
            return result.ToUniversalTime();
        }

        public static DateTime ParseDate(string date)
        {
            return LotusNotesDateHelper.Parse(date);
        }

        /// <summary>
        /// An occurrence-less context fails on DomId, and the NullReferenceException surfaces as
        /// DataValueNotAvailableException.
        /// </summary>
        public void GetId(out IDataValue value)
        {
            try
            {
                value = new DataValue(typeof(IMessageId), new LotusNotesMessageId(message.DomId));
            }
            catch (NullReferenceException nre)
            {
                throw new DataValueNotAvailableException(nre);
            }
        }

        /// <summary>
        /// Unlike the calendar entry context, the occurrence itself plays no part in the choice;
        /// only the work item's MessageType does.
        /// </summary>
        public override IMessageHandle GetInterface()
        {
            if (workItem.MessageType.Equals(typeof (IAppointmentMessage)))
            {
                descriptor = MessageDescriptors.GetDescriptor(typeof (IAppointmentMessage));
                connectorMessage = descriptor.MessageProxy.CreateInstance(this) as IAppointmentMessage;
            }
            else
            {
                descriptor = MessageDescriptors.GetDescriptor(typeof (ITaskMessage));
                connectorMessage = descriptor.MessageProxy.CreateInstance(this) as ITaskMessage;
            }

            return this;
        }

        /// <summary>
        /// Overwrites descriptor but leaves connectorMessage untouched, so Message keeps whatever
        /// GetInterface set.
        /// </summary>
        public IAppointmentMessage GetAppointmentInterface()
        {
            descriptor = MessageDescriptors.GetDescriptor(typeof(IAppointmentMessage));
            return descriptor.MessageProxy.CreateInstance(this) as IAppointmentMessage;
        }

        /// <summary>
        /// Like GetAppointmentInterface, this returns a fresh proxy and leaves connectorMessage
        /// unchanged.
        /// </summary>
        public ITaskMessage GetTaskInterface()
        {
            descriptor = MessageDescriptors.GetDescriptor(typeof(ITaskMessage));
            return descriptor.MessageProxy.CreateInstance(this) as ITaskMessage;
        }

        /// <summary>
        /// Ten fields are hashed, and null strings count as empty.
        /// </summary>
        private MessageHasher CalculateMessageHash()
        {
            var result = new MessageHasher();

            if (message != null)
            {
                result.Add(message.Title ?? string.Empty);
                result.Add(message.Location ?? string.Empty);
                result.Add(message.Body ?? string.Empty);
                result.Add(message.StartDateTime ?? string.Empty);
                result.Add(message.EndDateTime ?? string.Empty);
                result.Add(message.AlarmDateTime ?? string.Empty);
                result.Add(message.AllDayEvent);
                result.Add(message.Completed ?? string.Empty);
                result.Add(message.FreeTime ?? string.Empty);
                result.Add(message.Private ?? string.Empty);
            }

            return result;
        }

    }
}
