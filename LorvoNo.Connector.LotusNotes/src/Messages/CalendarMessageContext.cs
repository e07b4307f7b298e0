/*
 * Turns one calendar entry (SonoCalendar) into the connector's field-based message by registering
 * named field sources on the inherited context. Identity and bookkeeping fields are registered on
 * every instance, but content fields are registered only when an entry is supplied, and each of
 * them reads the entry through a lambda when invoked. Date fields go through LotusNotesDateHelper,
 * and all-day entries are snapped to local midnight boundaries. GetInterface picks an appointment
 * or task proxy and stores it in the inherited connectorMessage, and CalculateMessageHash
 * condenses the raw entry strings.
 */
using System;
using Lorvono.LotesNotes.Synchronizer.Data;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Connector.Lotus.Notes.Messages
{
    public class CalendarMessageContext : LotusNotesMessageContext
    {
        /// <summary>
        /// Set by GetInterface to whichever descriptor produced the current proxy.
        /// </summary>
        private MessageDescriptor descriptor;
        private LotusNotesMessageWorkItem workItem;
        /// <summary>
        /// Null when built from a work item alone, in which case only the identity fields exist.
        /// </summary>
        private SonoCalendar message;
        /// <summary>
        /// Starts null and changes only through SetExternalId, the setter registered for the
        /// ExternalId field.
        /// </summary>
        protected IDataValue externalId;

        public CalendarMessageContext(LotusNotesMessageWorkItem workItem, SonoCalendar msg)
        {
            Initialize(workItem, msg);
        }

        /// <summary>
        /// Without an entry, GetInterface falls back to the work item's MessageType to choose the
        /// proxy type.
        /// </summary>
        public CalendarMessageContext(LotusNotesMessageWorkItem workItem)
        {
            Initialize(workItem, null);
        }

        public void Initialize(LotusNotesMessageWorkItem workItem, SonoCalendar msg)
        {
            this.workItem = workItem;
            message = msg;


            // register a field for identifying the source

            RegisterFieldSource("Id", new DelegateElementSource("value", GetId));
            // The value lives on this context rather than in the entry, so it can be read and
            // written even when no entry was given.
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

                // FreeTime "1" gives 0, while "0" or an empty value gives 1; a non-numeric value
                // throws from int.Parse.
                RegisterFieldSource("BusyStatus", () => string.IsNullOrEmpty(msg.FreeTime) ? 1 : (int.Parse(msg.FreeTime) != 0 ? 0 : 1));
                // Both a time-zone-converted and an unconverted parse are passed, and GetStart
                // uses the entry's AllDayEvent flag to choose between them.
                RegisterFieldSource("Start", () => GetStart(ParseDate(msg.StartDateTime), LotusNotesDateHelper.ParseNoTimeZoneConversion(msg.StartDateTime)));
                RegisterFieldSource("End", () => GetEnd(ParseDate(msg.EndDateTime), LotusNotesDateHelper.ParseNoTimeZoneConversion(msg.EndDateTime)));
                RegisterFieldSource("Sensitivity", () => string.IsNullOrEmpty(msg.Private) ? 0 : int.Parse(msg.Private));
                RegisterFieldSource("AllDayEvent", () => msg.AllDayEvent != 0);
                RegisterFieldSource("ReminderSet", () => !string.IsNullOrEmpty(msg.AlarmDateTime));
                // Start 10:00 with alarm 09:45 yields 15; the cast truncates, so 14.5 minutes
                // becomes 14, and an alarm after the start gives a negative count.
                RegisterFieldSource("ReminderMinutesBeforeStart", () => !string.IsNullOrEmpty(msg.AlarmDateTime) ? (int)((ParseDate(msg.StartDateTime) - ParseDate(msg.AlarmDateTime)).TotalMinutes) : 0);
            
                RegisterFieldSource("Completed", () => !string.IsNullOrEmpty(msg.CompletedDateTime));
                // DateTime.MinValue stands for "no completion date", matching Completed being
                // false.
                RegisterFieldSource("CompletedDate", () => string.IsNullOrEmpty(msg.CompletedDateTime) ? DateTime.MinValue : ParseDate(msg.CompletedDateTime) );

                // These link fields are fixed for every entry: both ids are 0 and LinkedContacts
                // is null.
                RegisterFieldSource("ContactId", () => 0);
                RegisterFieldSource("PersonId", () => 0);
                RegisterFieldNull("LinkedContacts");
            }
        }

        /// <summary>
        /// The CRLF pairs are collapsed first; otherwise the later CR-to-LF step would turn each
        /// CRLF into two breaks.
        /// </summary>
        protected string GetBody()
        {
            // Every line break, "a\r\nb", "a\nb" or a lone CR "a\rb", becomes "a\r\nb".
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
        /// Timed entries keep the converted value. All-day entries take the calendar day of the
        /// unconverted value, and the resulting midnight has an unspecified Kind, so
        /// ToUniversalTime treats it as local.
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
        /// An all-day entry on the 5th ends at local midnight starting the 6th, converted to UTC,
        /// so the span covers the whole day.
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
        /// A context without an entry hits DomId on null, and that NullReferenceException is
        /// rethrown as DataValueNotAvailableException.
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
        /// Any CalendarType other than Appointment is exposed as a task; an instance built without
        /// an entry takes its type from the work item.
        /// </summary>
        public override IMessageHandle GetInterface()
        {
            // The proxy is kept in connectorMessage for the Message property, and the method
            // returns this context rather than the proxy.
            if (message != null ? message.CalendarType == CalendarType.Appointment : typeof(IAppointmentMessage).Equals(workItem.MessageType))
            {
                descriptor = MessageDescriptors.GetDescriptor(typeof(IAppointmentMessage));
                connectorMessage = descriptor.MessageProxy.CreateInstance(this) as IAppointmentMessage;
            }
            else
            {
                descriptor = MessageDescriptors.GetDescriptor(typeof(ITaskMessage));
                connectorMessage = descriptor.MessageProxy.CreateInstance(this) as ITaskMessage;
            }

            return this;
        }

        /// <summary>
        /// Null strings are hashed as empty, so a missing field and an empty one produce the same
        /// contribution.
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
                result.Add(message.CompletedDateTime ?? string.Empty);
                result.Add(message.FreeTime ?? string.Empty);
                result.Add(message.Private ?? string.Empty);
                // Adding the current ticks makes two calculations for the same entry almost never
                // equal.
                if (!string.IsNullOrEmpty(message.ForceUpdateOnDateTime))
                {
                    result.Add(DateTime.Now.Ticks.ToString());
                }
                else
                {
                    // The empty placeholder keeps the number of added parts the same in both
                    // branches.
                    result.Add(string.Empty);
                }
            }

            return result;
        }
    }
}
