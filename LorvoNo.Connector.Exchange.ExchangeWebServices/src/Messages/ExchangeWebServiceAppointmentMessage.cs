/*
 * Wraps an EWS Appointment item behind the connector's appointment and appointment-exception
 * interfaces. Most property getters and setters log the access, and string setters pass the value
 * through Sanitize before writing it to the underlying item. InitializeRecurrencePattern reads the
 * binary recurrence-pattern and time-zone extended properties once, parses them, collects the
 * modified occurrences and builds an iterator. FindIndexOfOccurrence uses that iterator to map an
 * original start date to a zero-based occurrence index. FindException, CreateException and
 * OpenException pass that index to the activator, while DeleteException binds to the occurrence
 * and hard-deletes it; OptionalUpdatedItem records the item last saved, updated or deleted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LorvoNo.Connector.Exchange.ExchangeWebServices.Common;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using LorvoNo.Connector.Exchange.Proxy.Recurrence;
using LorvoNo.Connector.Exchange.Proxy.Recurrence.Iterators;
using LorvoNo.Connector.Messages;
using Microsoft.Exchange.WebServices.Data;
using Attachment = System.Net.Mail.Attachment;
using AttachmentCollection = System.Net.Mail.AttachmentCollection;
using ContentDisposition = System.Net.Mime.ContentDisposition;
using Message = Microsoft.Exchange.WebServices.Data.Message;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Messages
{
    /// <summary>
    /// One class serves both the series master and a single occurrence, which is why it implements
    /// both IExchangeAppointment and IExchangeAppointmentException.
    /// </summary>
    public class ExchangeWebServiceAppointmentMessage : ExchangeWebServiceMessage, IExchangeAppointment, IExchangeAppointmentException
    {
        /// <summary>
        /// Casts the base Item on every access, so any Item that is not an EWS Appointment throws
        /// InvalidCastException here.
        /// </summary>
        public Microsoft.Exchange.WebServices.Data.Appointment AppointmentItem => (Microsoft.Exchange.WebServices.Data.Appointment)Item;
        public bool IsRecurring
        {
            // Only a recurring master reports true; single items, occurrences and exceptions
            // report false, and the setter discards its value.
            get => AppointmentItem.AppointmentType == AppointmentType.RecurringMaster;
            set { }
        }
        public new string Body
        {
            get
            {
                var body = string.Empty;
                // In ForceHtmlBody mode the Body extended property is tried first; only if it is
                // missing or blank is the item's HTML body read and converted to text.
                if (ExchangeWebServiceDebuggingOptions.ForceHtmlBody)
                {
                    AppointmentItem.TryGetProperty(CustomPropertiesHelper.Body, out body);
                    if (string.IsNullOrWhiteSpace(body))
                    {
                        // The MessageBody converts to string implicitly; if ToTextFromHtml throws,
                        // body still holds the raw HTML, and if reading Body throws, body keeps
                        // whatever TryGetProperty produced.
                        try { body = AppointmentItem.Body; body = body.ToTextFromHtml(); }
                        catch (Exception ex)
                        {
                            LogDebug($"Unable to convert HTML to Plain Text: {ex}");
                        }
                    }
                }
                else
                {
                    body = AppointmentItem.Body;
                }
                // FixupBody runs on every path, so the logged and returned text is the fixed-up
                // version rather than the stored one.
                body = FixupBody(body);
                LogPropertyGet(AppointmentItem, item => { return body; });
                return body;
            }
            set
            {
                // The raw value is logged before Sanitize, so the log can differ from what is
                // written.
                LogPropertySet(AppointmentItem, item => item.Body, value);
                value = Sanitize(value);
                if (ExchangeWebServiceDebuggingOptions.ForceHtmlBody)
                {
                    // The HTML form mirrors the getter: text is converted with ToHtml and wrapped
                    // in html and body tags so the getter can turn it back to text later.
                    AppointmentItem.Body = new MessageBody(BodyType.HTML, $@"<html><body>{value .ToHtml()}</body></html>");
                }
                else
                { 
                    AppointmentItem.Body = new MessageBody(BodyType.Text, value);
                }
            }
        }
        public new string Subject
        {
            get
            {
                LogPropertyGet(AppointmentItem, item => item.Subject);
                return AppointmentItem.Subject;
            }
            set
            {
                LogPropertySet(AppointmentItem, item => item.Subject, value);
                value = Sanitize(value);
                AppointmentItem.Subject = value;
            }
        }
        public new string[] Categories
        {
            get
            {
                // Returns a new array each time, so changing it does not alter the item's
                // categories.
                return AppointmentItem.Categories.ToArray();
            }
            set
            {
                LogPropertySet(AppointmentItem, item => item.Categories, value);
                // Clearing first means a null value leaves the item with no categories.
                AppointmentItem.Categories.Clear();
                if (value != null)
                    AppointmentItem.Categories.AddRange(
                        from keyword in value
                        select Sanitize(Regex.Replace(keyword ?? string.Empty, @"[,;\t]", "")));
            }
        }
        public string[] Contacts
        {
            get
            {
                // Returns null when the extended property is absent; a value of another type makes
                // the cast throw. The setter ignores its value.
                if (AppointmentItem.TryGetProperty(CustomPropertiesHelper.Contacts, out var val))
                    return (string[]) val;
                return null;
            }
            set { }
        }
        public byte[] ContactLinkEntry
        {
            // Same pattern as Contacts: null when absent, read-only in effect.
            get { if (AppointmentItem.TryGetProperty(CustomPropertiesHelper.ContactLinkEntry, out var val)) return (byte[])val; return null; }
            set { }
        }
        public string ContactLinkName
        {
            get { if (AppointmentItem.TryGetProperty(CustomPropertiesHelper.ContactLinkName, out var val)) return (string)val; return null; }
            set { }
        }
        public new string Location
        {
            get => AppointmentItem.Location;
            set
            {
                LogPropertySet(AppointmentItem, item => item.Location, value);
                value = Sanitize(value);
                AppointmentItem.Location = value;
            }
        }
        public new DateTime Start
        {
            get
            {
                LogPropertyGet(AppointmentItem, item => item.Start);
                return AppointmentItem.Start;
            }
            set
            {
                var start = value;
                // For all-day events the value is converted to local time first; a Local value is
                // unchanged and an Unspecified one is treated as UTC. AllDayEvent must already be
                // set for this conversion to apply.
                if (AllDayEvent) start = start.ToLocalTime();
                LogPropertySet(AppointmentItem, item => item.Start, start);
                AppointmentItem.Start = start;
            }
        }
        public new DateTime End
        {
            get
            {
                LogPropertyGet(AppointmentItem, item => item.End);
                return AppointmentItem.End;
            }
            set
            {
                var end = value;
                // Same all-day conversion as Start, so Start and End should be set after
                // AllDayEvent.
                if (AllDayEvent) end = end.ToLocalTime();
                LogPropertySet(AppointmentItem, item => item.End, end);
                AppointmentItem.End = end;
            }
        }
        public bool AllDayEvent
        {
            get => AppointmentItem.IsAllDayEvent;
            set
            {
                LogPropertySet(AppointmentItem, item => item.IsAllDayEvent, value);
                AppointmentItem.IsAllDayEvent = value;
            }
        }
        public new int Duration
        {
            // Fractional minutes are truncated, e.g. a 90.5-minute span reports 90; the setter
            // ignores its value.
            get => (int)AppointmentItem.Duration.TotalMinutes;
            set { }
        }
        /// <summary>
        /// Read only by SaveToFolder, where it overrides ReminderSet and
        /// ReminderMinutesBeforeStart.
        /// </summary>
        public bool SkipReminder { get; set; }
        public bool ReminderSet
        {
            get => AppointmentItem.IsReminderSet;
            set
            {
                LogPropertySet(AppointmentItem, item => item.IsReminderSet, value);
                AppointmentItem.IsReminderSet = value;
            }
        }
        public DateTime ReminderSignalTime
        {
            // ReminderSignalTime and ReminderTime both read and write ReminderDueBy; the
            // ReminderTime setter does not log.
            get => Item.ReminderDueBy;
            set
            {
                LogPropertySet(AppointmentItem, item => item.ReminderDueBy, value);
                AppointmentItem.ReminderDueBy = value;
            }
        }
        public DateTime ReminderTime
        {
            get => Item.ReminderDueBy;
            set => AppointmentItem.ReminderDueBy = value;
        }
        public int ReminderMinutesBeforeStart
        {
            get => AppointmentItem.ReminderMinutesBeforeStart;
            set
            {
                LogPropertySet(AppointmentItem, item => item.ReminderMinutesBeforeStart, value);
                AppointmentItem.ReminderMinutesBeforeStart = value;
            }
        }
        public int Sensitivity
        {
            get { LogPropertyGet(AppointmentItem, item => item.Sensitivity.ToString()); return (int)AppointmentItem.Sensitivity; }
            set
            {
                LogPropertySet(AppointmentItem, item => item.Sensitivity, value);
                // The integer is cast to the EWS Sensitivity enum by numeric value.
                AppointmentItem.Sensitivity = (Microsoft.Exchange.WebServices.Data.Sensitivity)value;
            }
        }
        public int BusyStatus
        {
            get => (int)AppointmentItem.LegacyFreeBusyStatus;
            set
            {
                LogPropertySet(AppointmentItem, item => item.LegacyFreeBusyStatus, value);
                // The integer is cast to LegacyFreeBusyStatus by numeric value, mirroring the
                // getter.
                AppointmentItem.LegacyFreeBusyStatus = (LegacyFreeBusyStatus)value;
            }
        }
        /// <summary>
        /// When set, Update rebinds the item afterwards so OptionalUpdatedItem carries the current
        /// id.
        /// </summary>
        public bool ForceItemIdReload { get; set; }
        public bool IsTenativeMeetingRequest
        {
            get
            {
                // HasProperty is checked first so IsMeeting is read only when the property was
                // loaded.
                if (CustomPropertiesHelper.HasProperty(AppointmentItem, AppointmentSchema.IsMeeting) && AppointmentItem.IsMeeting)
                {
                    // A meeting with no response-status property is treated as tentative by
                    // default.
                    MeetingResponseType responseType = MeetingResponseType.Tentative;
                    if (AppointmentItem.TryGetProperty(CustomPropertiesHelper.PidLidResponseStatus, out var val))
                    {
                        responseType = (MeetingResponseType)val; 
                    }
                    // Both Tentative and NoResponseReceived count as tentative; any other status,
                    // or a non-meeting, returns false.
                    if (responseType == MeetingResponseType.Tentative || responseType == MeetingResponseType.NoResponseReceived) return true;
                }
                return false;
            }
        }
        public ExchangeWebServiceAppointmentMessage(ExchangeWebServiceWrapper wrapper, Microsoft.Exchange.WebServices.Data.Appointment appointment, FolderId folderId) : base(wrapper, appointment, folderId)
        {
        }
        /// <summary>
        /// Cache filled by InitializeRecurrencePattern; _iterator stays null when loading fails.
        /// </summary>
        protected Proxy.Recurrence.RecurrencePattern _pattern;
        protected RecurrencePatternIterator _iterator;
        protected TimeZoneEx _timeZone;
        protected bool _recurrenceInitialized;
        public override void SaveToFolder()
        {
            if (SkipReminder)
            {
                // Clears the reminder on the item just before saving, overriding earlier reminder
                // settings.
                AppointmentItem.IsReminderSet = false;
                AppointmentItem.ReminderMinutesBeforeStart = 0;
            }

            // Creates the item in FolderId without sending invitations.
            AppointmentItem.Save(FolderId, SendInvitationsMode.SendToNone);
        }

        public override void Update()
        {
            // Captured before the call so the check reflects whether this Update had pending
            // changes.
            var dirty = AppointmentItem.IsDirty;

            AppointmentItem.Update(ConflictResolutionMode.AlwaysOverwrite, SendInvitationsOrCancellationsMode.SendToNone);

            // OptionalUpdatedItem is cleared only when something was changed; an Update with no
            // changes keeps the previous value.
            if (dirty)
                OptionalUpdatedItem = null;

            if (ForceItemIdReload)
            {
                // Binds with IdOnly to fetch the item's current id after the update.
                OptionalUpdatedItem = Microsoft.Exchange.WebServices.Data.Appointment.Bind(AppointmentItem.Service, Item.Id, PropertySet.IdOnly);
            }
        }

        protected void InitializeRecurrencePattern()
        {
            if (!_recurrenceInitialized)
            {
                // The flag is set before any work, so a missing property or parse failure is not
                // retried on later calls.
                _recurrenceInitialized = true;

                _pattern = null;
                _timeZone = null;
                try
                {
                    byte[] patternData = null;
                    // TryGetProperty leaves patternData null when the property is absent, which
                    // the next check handles.
                    AppointmentItem.TryGetProperty(CustomPropertiesHelper.RecurrencePattern, out patternData);
                    if (patternData == null)
                    {
                        Log(Logger.Level.Warning, "UpdateRecurringAppointment", $"Unable to load recurrence pattern property");
                        return;
                    }
                    byte[] timeZoneData = null;

                    // The hex dump is built only at debug level.
                    if (Logger.LoggingLevel == Logger.Level.Debug)
                    {
                        var sbp = new StringBuilder();
                        foreach (var b in patternData)
                        {
                            sbp.AppendFormat("{0:x2}", b);
                        }
                        Logger.Log(Logger.Level.Debug, "RecurrencePattern Data: " + sbp.ToString());
                    }
                    var reader = new RecurrencePatternReader(patternData);
                    _pattern = reader.ParsePattern();
                    // Time-zone data is optional; when absent, _timeZone stays null and is passed
                    // as null to the iterator factory.
                    AppointmentItem.TryGetProperty(CustomPropertiesHelper.TimeZoneData, out timeZoneData);
                    if (timeZoneData != null)
                    {
                        _timeZone = TimeZoneReader.Parse(timeZoneData);
                    }
                    else
                    {
                        Log(Logger.Level.Warning, "UpdateRecurringAppointment", $"No timezone data available");
                    }
                    if (Logger.LoggingLevel == Logger.Level.Debug)
                    {
                        if (timeZoneData != null)
                        {
                            var sbt = new StringBuilder();
                            foreach (var b in timeZoneData)
                            {
                                sbt.AppendFormat("{0:x2}", b);
                            }
                            Logger.Log(Logger.Level.Debug, "TimeZone Data: " + sbt.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log(Logger.Level.Error, "UpdateRecurringAppointment", $"Unable to load recurrence pattern: {ex.Message}");
                    Log(Logger.Level.Debug, "UpdateRecurringAppointment", $"Stacktrace: {ex}");
                    // Returning here skips iterator creation, so FindIndexOfOccurrence then
                    // returns -1.
                    return;
                }

                var modifiedInstances = new RecurrencePatternModifiedInstances();

                //load all the modified instances
                if (AppointmentItem.ModifiedOccurrences != null)
                {
                    // Modified occurrences are numbered zero-based in the order EWS returns them.
                    var index = 0;
                    foreach (var item in AppointmentItem.ModifiedOccurrences)
                    {
                        var originalStartDate = item.OriginalStart;
                        Logger.Log(Logger.Level.Debug, $"Attachment: {item.ItemId} Exception base: {originalStartDate}");
                        var instance = new RecurrencePatternModifiedInstance()
                        {
                            OriginalStartDate = originalStartDate,
                            Start = item.Start,
                            End = item.End,
                            Index = index
                        };
                        modifiedInstances.Add(instance);
                        index++;
                    }
                }

                // Series bounds are converted to UTC; an open-ended series uses DateTime.MaxValue
                // as its end.
                _iterator = RecurrencePatternIteratorFactory.CreateIterator(_pattern, _timeZone,
                    AppointmentItem.Recurrence.StartDate.ToUniversalTime(),
                    AppointmentItem.Recurrence.EndDate?.ToUniversalTime() ?? DateTime.MaxValue,
                    modifiedInstances);
            }
        }


        protected void Log(Logger.Level level, string minor, string message)
        {
            // Uses the runtime type name as the log category, so derived classes log under their
            // own name.
            Logger.Log(level, this.GetType().Name, minor, message);
        }
        /// <summary>
        /// Can return null when the pattern could not be loaded.
        /// </summary>
        public IRecurrencePatternIterator GetRecurrencePatternIterator()
        {
            InitializeRecurrencePattern();
            return _iterator;
        }
        /// <summary>
        /// This uses the _iterator produced by InitializeRecurrencePattern. Deleted
        /// occurrences are passed along so the iterator can account for them when it computes the
        /// position of originalStartDate. It returns -1 when the date is not found or there is no
        /// iterator.
        /// </summary>
        protected int FindIndexOfOccurrence(DateTime originalStartDate)
        {
            if (_iterator == null) return -1;
            if (AppointmentItem.DeletedOccurrences != null)
            {
                return _iterator.FindIndex(originalStartDate, 
                    AppointmentItem.DeletedOccurrences.Select(info=>info.OriginalStart).ToArray());
            }
            else
            {
                return _iterator.FindIndex(originalStartDate);
            }
        }
        public IExchangeAppointmentException FindException(DateTime originalStartDate)
        {
            InitializeRecurrencePattern();
            var index = FindIndexOfOccurrence(originalStartDate);
            if (index == -1)
            {
                Log(Logger.Level.Error, "FindException", $"Unable to locate occurence index for original start date: {originalStartDate}");
                return null;
            }
            LogDebug($"Occurrence index: {index}");
            // The activator receives the zero-based index, unlike DeleteException, which converts
            // it itself.
            return ExchangeWebServiceMessageActivator.Activate<IExchangeAppointmentException>(_wrapper, FolderType.Calendar,
                AppointmentItem.Id, index);

        }
        public bool DeleteException(DateTime originalStartDate)
        {
            InitializeRecurrencePattern();
            var index = FindIndexOfOccurrence(originalStartDate);
            if (index == -1)
            {
                Log(Logger.Level.Error, "DeleteException", $"Unable to locate occurence index for original start date: {originalStartDate}");
                return false;
            }
            LogDebug($"Occurrence index: {index}");
            // DoOnce runs the delegate with the service; its result is returned as the success
            // flag.
            return _wrapper.DoOnce(service =>
            {
                // BindToOccurrence counts occurrences from one, so index 0 found by the iterator
                // binds occurrence 1.
                var appointment = Microsoft.Exchange.WebServices.Data.Appointment.BindToOccurrence(service, AppointmentItem.Id, 1 + index, PropertySet.IdOnly);
                // HardDelete removes the occurrence permanently rather than moving it to Deleted
                // Items.
                appointment.Delete(DeleteMode.HardDelete);
                OptionalUpdatedItem = appointment;
                return true;
            });
        }
        public IExchangeAppointmentException CreateException(DateTime originalStartDate, DateTime start, DateTime end)
        {
            InitializeRecurrencePattern();
            // Resolution works as in FindException: -1 is logged and returns null.
            var index = FindIndexOfOccurrence(originalStartDate);
            if (index == -1)
            {
                Log(Logger.Level.Error, "CreateException", $"Unable to locate occurence index for original start date: {originalStartDate} start: {start} end: {end}");
                return null;
            }
            LogDebug($"Occurrence index: {index}");
            return ExchangeWebServiceMessageActivator.Activate<IExchangeAppointmentException>(_wrapper, FolderType.Calendar,
                AppointmentItem.Id, index);
        }

        public bool UpdateException(IExchangeAppointmentException exception, DateTime originalStartDate, DateTime start, DateTime end)
        {
            Debug.Assert(AppointmentItem != null, "appointmentItem != null");
            // The exception must be this concrete class, otherwise the cast throws; its own Save
            // persists it.
            var msg = (ExchangeWebServiceAppointmentMessage)exception;
            msg.Save();
            // Records the saved occurrence so callers can read its updated state.
            OptionalUpdatedItem = msg.Item;
            return true;
        }

        public IExchangeAppointmentException OpenException(IRecurrencePatternInstance instance)
        {

            InitializeRecurrencePattern();
            // Looks up by the exception's original date, while the error log reports the UTC
            // values.
            var index = FindIndexOfOccurrence(instance.Exception.OriginalDate);
            if (index == -1)
            {
                Log(Logger.Level.Error, "OpenException", $"Unable to locate occurence index for original start date: {instance.Exception.OriginalDateUtc} start: {instance.StartDateUtc} end: {instance.EndDateUtc}");
                return null;
            }
            LogDebug($"Occurrence index: {index}");
            return ExchangeWebServiceMessageActivator.Activate<IExchangeAppointmentException>(_wrapper, FolderType.Calendar, AppointmentItem.Id, index);
        }

        protected void LogDebug(string message)
        {
            // Frame 1 is the caller, so its method name becomes the log's minor category, e.g.
            // get_Body when logged from the Body getter.
            var method = new StackFrame(1);
            Log(Logger.Level.Debug, method.GetMethod().Name, message);
        }
    }
}
