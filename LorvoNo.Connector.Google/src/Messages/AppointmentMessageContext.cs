/*
 * Presents a Google Calendar event as an appointment message by registering named field sources on
 * the base context, each a delegate or method that reads the wrapped event, the work item or local
 * state. The three-argument constructor registers the full appointment field set. The
 * work-item-only constructor passes no event, so only the identity, source and hash fields exist.
 * GetInterface builds the appointment proxy over this context. ExternalId is held locally and
 * filled only through SetExternalId.
 */
using GoogleEvent = global::Google.Apis.Calendar.v3.Data.Event;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Connector.Messages;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using System;
using System.Linq;

namespace LorvoNo.Connector.Google.Messages
{
    public class AppointmentMessageContext : GoogleMessageContext
    {
        private MessageDescriptor descriptor;

        private GoogleMessageWorkItem workItem;
        private GoogleEvent message;
        protected IDataValue externalId;
        /// <summary>
        /// Minutes used when the event asks for the calendar default reminder; null means no
        /// default is known, so such events report no reminder. Only the three-argument constructor
        /// sets it.
        /// </summary>
        private int? defaultReminderTime;

        public AppointmentMessageContext(GoogleMessageWorkItem workItem, GoogleEvent msg, int? defaultReminderTime)
        {
            this.defaultReminderTime = defaultReminderTime;
            Initialize(workItem, msg);
        }

        public AppointmentMessageContext(GoogleMessageWorkItem workItem)
        {
            Initialize(workItem, null);
        }

        public void Initialize(GoogleMessageWorkItem workItem, GoogleEvent msg)
        {
            this.workItem = workItem;
            message = msg;

            // These registrations do not depend on an event, so they exist for both constructors;
            // Id throws through GetId when no event is wrapped.
            RegisterFieldSource("Id", new DelegateElementSource("value", GetId));
            RegisterFieldSource<string>("ExternalId", GetExternalId, SetExternalId);
            RegisterFieldSource<string>("SourceFolder", delegate()
            {
                return workItem.MessageType.ToString();
            });
            RegisterFieldSource<UserConfig>("SourceUser", delegate()
            {
                return workItem.Config;
            });
            RegisterFieldSource<MessageHasher>("MessageHash", CalculateMessageHash);
            RegisterFieldSource<string>("ProviderSource", delegate() { return "Google"; });

            // Without an event, none of the appointment fields below are registered at all, rather
            // than registered as null.
            if (msg != null)
            {
                // A series is never reported as recurring here, and RecurrencePattern is null; an
                // instance of a series is marked through IsExpandedRecurringInstance and
                // ExpandedRecurrenceIdentifier.
                RegisterFieldSource<bool>("IsRecurring", delegate() { return false; });
                RegisterFieldSource<bool>("IsExpandedRecurringInstance", delegate()
                {
                    return !string.IsNullOrEmpty(msg.RecurringEventId);
                });
                RegisterFieldSource<string>("ExpandedRecurrenceIdentifier", delegate()
                {
                    if (string.IsNullOrWhiteSpace(msg.RecurringEventId))
                        return null;

                    // Returns null when the event has no series id, otherwise a string built from
                    // the series id's extended key.
                    return new MessageIdByteCollection(GoogleMessageId.GetExtendedKey(msg.RecurringEventId)).ToString();
                });
                RegisterFieldNull("RecurrencePattern");
                RegisterFieldNull("RecurrenceOriginalDate");
                RegisterFieldSource<string>("Subject", delegate()
                {
                    return msg.Summary;
                });
                RegisterFieldSource<string>("Location", delegate()
                {
                    return msg.Location;
                });
                RegisterFieldSource<string>("Body", GetBody);
                RegisterFieldSource<int>("BusyStatus", delegate()
                {
                    // 0 = Free, 1 = Busy.
                    return msg.Transparency == "transparent" ? 0 : 1;
                });
                RegisterFieldSource<System.DateTime>("Start", delegate()
                {
                    return ParseDate(msg.Start.DateTime, msg.Start.Date);
                });
                RegisterFieldSource<System.DateTime>("End", delegate()
                {
                    return ParseDate(msg.End.DateTime, msg.End.Date);
                });
                RegisterFieldSource<int>("Sensitivity", delegate()
                {
                    // "private" and "confidential" map to 1; "default", "public" or null map to 0.
                    if (msg.Visibility == "private" || msg.Visibility == "confidential")
                        return 1;
                    return 0;
                });
                RegisterFieldSource<bool>("AllDayEvent", delegate()
                {
                    // All-day events carry only a date string on Start, timed events a date-time,
                    // so a non-empty Date decides it.
                    return !string.IsNullOrEmpty(msg.Start.Date);
                });
                RegisterFieldSource<bool>("ReminderSet", HasReminder);
                RegisterFieldSource<int>("ReminderMinutesBeforeStart", GetReminderMinutesBeforeStart);

                // Appointments are never completed.
                RegisterFieldNull("Completed");
                RegisterFieldNull("CompletedDate");

                RegisterFieldSource<int>("ContactId", delegate() { return 0; });
                RegisterFieldSource<int>("PersonId", delegate() { return 0; });
                RegisterFieldSource<bool>("SubjectIsGenerated", GetSubjectIsGenerated);

                RegisterFieldNull("LinkedContacts");
            }
        }

        /// <summary>
        /// True when the event uses the default reminder and a default is known, or when it lists
        /// at least one override; the same two cases drive GetReminderMinutesBeforeStart.
        /// </summary>
        protected bool HasReminder()
        {
            return (message.Reminders.UseDefault.GetValueOrDefault() && defaultReminderTime.HasValue)
                || (message.Reminders.Overrides != null && message.Reminders.Overrides.Any());
        }

        /// <summary>
        /// Reads the private extended property; "1" gives true, "0" gives false, and a value that
        /// is not an integer makes int.Parse throw.
        /// </summary>
        protected bool GetSubjectIsGenerated()
        {
            string value;
            return message.ExtendedProperties != null
                && message.ExtendedProperties.Private != null
                && message.ExtendedProperties.Private.TryGetValue("SubjectIsGenerated", out value)
                && int.Parse(value) > 0;
        }

        /// <summary>
        /// The default reminder takes precedence; otherwise the largest override wins, e.g.
        /// overrides of 10 and 30 minutes give 30. No overrides gives 0, and overrides that all
        /// lack minutes give 15.
        /// </summary>
        protected int GetReminderMinutesBeforeStart()
        {
            if (message.Reminders.UseDefault.GetValueOrDefault() && defaultReminderTime.HasValue)
                return defaultReminderTime.Value;

            if (message.Reminders.Overrides == null || !message.Reminders.Overrides.Any())
                return 0;

            var reminders = message.Reminders.Overrides
                .Where(ov => ov.Minutes.HasValue)
                .OrderByDescending(ov => ov.Minutes.GetValueOrDefault());

            if (!reminders.Any())
                return 15;

            return (int)reminders.First().Minutes.GetValueOrDefault();
        }

        protected string GetBody()
        {
            // All line endings become CRLF: CRLF and lone CR are first folded to LF, then every LF
            // is expanded, so "a\rb\nc" becomes "a\r\nb\r\nc"; expanding first would turn CRLF
            // into CR CR LF.
            if (message != null && !string.IsNullOrEmpty(message.Description))
                return message.Description.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\r\n");

            return string.Empty;
        }

        /// <summary>
        /// Returns only what SetExternalId stored; nothing is read from the event.
        /// </summary>
        protected void GetExternalId(out IDataValue value)
        {
            value = externalId;
        }

        protected void SetExternalId(IDataValue value)
        {
            externalId = value;
        }

        /// <summary>
        /// Prefers the date-time string; one with an offset is converted to local time by
        /// DateTime.Parse, while a date-only string parses to midnight.
        /// </summary>
        public static System.DateTime ParseDate(string dateTime, string date)
        {
            if (!string.IsNullOrEmpty(dateTime))
                return System.DateTime.Parse(dateTime);

            return System.DateTime.Parse(date);
        }

        /// <summary>
        /// With no event, or when building the id hits a null, the NullReferenceException is turned
        /// into DataValueNotAvailableException so the field reads as unavailable.
        /// </summary>
        public void GetId(out IDataValue value)
        {
            try
            {
                value = new DataValue(typeof(IMessageId), new GoogleMessageId(message.Id, message.RecurringEventId));
            }
            catch (NullReferenceException ex)
            {
                throw new DataValueNotAvailableException(ex);
            }
        }

        /// <summary>
        /// Stores the proxy in the inherited connectorMessage and returns this context, not the
        /// proxy.
        /// </summary>
        public override IMessageHandle GetInterface()
        {
            descriptor = MessageDescriptors.GetDescriptor(typeof(IAppointmentMessage));
            this.connectorMessage = descriptor.MessageProxy.CreateInstance(this) as IAppointmentMessage;
            return this;
        }

        /// <summary>
        /// Hashes id, summary, created and updated stamps, with null treated as empty; with no
        /// event the hasher stays empty.
        /// </summary>
        private MessageHasher CalculateMessageHash()
        {
            var ret = new MessageHasher();

            if (message != null)
            {
                ret.Add(message.Id ?? string.Empty);
                ret.Add(message.Summary ?? string.Empty);
                ret.Add(message.Created ?? string.Empty);
                ret.Add(message.Updated ?? string.Empty);
            }

            return ret;
        }
    }
}
