/*
 * Wraps one calendar item so the connector can read and write its fields, and gives access to the
 * item's recurrence series and per-occurrence exceptions. Most properties pass straight through to
 * the underlying AppointmentMessage. The recurrence pattern, time zone and exception attachments
 * are read lazily, once per instance, by InitializeRecurrencePattern. They are combined into an
 * iterator that FindException, CreateException, UpdateException and DeleteException then query and
 * change. Each exception is stored both as an entry in that iterator and as an embedded
 * appointment attachment, linked by the attachment index.
 */
#region

using System;
using System.IO;
using System.Text;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using LorvoNo.Connector.Exchange.Proxy.Recurrence;
using LorvoNo.Connector.Exchange.Proxy.Recurrence.Iterators;
using LorvoNo.Connector.Messages;
using Logger = LorvoNo.Connector.Logger;

#endregion

namespace LorvoNo.Connector.Exchange.MessagingApi.Messages {
  public class MessagingApiAppointment : MessagingApiMessage, IExchangeAppointment, IExchangeAppointmentException {
    /// <summary>
    /// Set on the first call to InitializeRecurrencePattern, before any loading, so a failed load
    /// is not retried for the life of this object.
    /// </summary>
    protected bool _recurringInitialized = false;

    protected RecurrencePattern _pattern = null;
    protected TimeZoneEx _timeZone = null;
    /// <summary>
    /// Stays null when the pattern property is missing or fails to parse, which makes the
    /// recurrence methods below return null or false.
    /// </summary>
    protected RecurrencePatternIterator _iterator = null;

    protected AppointmentMessage Appointment {
      get { return (AppointmentMessage)_message; }
    }

    /// <summary>
    /// Resolved through the session resolver against the calendar folder on every read; nothing is
    /// cached here.
    /// </summary>
    public override IMessageId MessageId {
      get { return _user.Session.Resolver.Resolve(_user, FolderType.Calendar, this); }
    }

    public bool IsRecurring {
      get { return Appointment.GetIsRecurring(false); }
      set { Appointment.SetIsRecurring(value); }
    }

    public bool SkipReminder { get; set; }

    public string Body {
      get { return Appointment.GetBody(); }
      set {
        // An existing body longer than 2045 characters is left untouched and the new value is
        // dropped, so a body of 3000 characters is never overwritten.
        int currentBodyLength = Appointment.GetBodyLength();

        if (currentBodyLength > 2045) {
          Logger.Log(Logger.Level.Info, "UpdateAppointment",
              "Not setting body of appointment, current body larger than " + currentBodyLength + " characters");
          return;
        }

        Appointment.SetBody(value);
      }
    }

    public string Subject {
      get { return Appointment.GetSubject(); }
      set { Appointment.SetSubject(value); }
    }

    public string[] Contacts {
      get { return Appointment.GetContacts(); }
    }

    public byte[] ContactLinkEntry {
      get { return Appointment.GetContactLinkEntry(); }
    }

    public string ContactLinkName {
      get { return Appointment.GetContactLinkName(); }
    }

    public string[] Categories {
      get { return Appointment.GetCategories(); }
      set { Appointment.SetCategories(value); }
    }

    public string Location {
      get { return Appointment.GetLocation(); }
      set { Appointment.SetLocation(value); }
    }

    public DateTime Start {
      get { return Appointment.GetStart(); }
      set { Appointment.SetStart(value); }
    }

    public DateTime End {
      get { return Appointment.GetEnd(); }
      set { Appointment.SetEnd(value); }
    }

    public bool AllDayEvent {
      get { return Appointment.GetAllDayEvent(); }
      set { Appointment.SetAllDayEvent(value); }
    }

    public int Duration {
      get { return Appointment.GetDuration(); }
      set { Appointment.SetDuration(value); }
    }

    public bool ReminderSet {
      get { return Appointment.GetReminderSet(); }
      set { Appointment.SetReminderSet(value); }
    }

    public DateTime ReminderSignalTime {
      get { return Appointment.GetReminderSignalTime(); }
      set { Appointment.SetReminderSignalTime(value); }
    }

    public DateTime ReminderTime {
      get { return Appointment.GetReminderTime(); }
      set { Appointment.SetReminderTime(value); }
    }

    public int ReminderMinutesBeforeStart {
      get { return Appointment.GetReminderMinutesBeforeStart(); }
      set { Appointment.SetReminderMinutesBeforeStart(value); }
    }

    public int Sensitivity {
      get { return Appointment.GetSensitivity(); }
      set { Appointment.SetSensitivity(value); }
    }

    public int BusyStatus {
      get { return Appointment.GetBusyStatus(); }
      set { Appointment.SetBusyStatus(value); }
    }

    public MessagingApiAppointment(MessagingApiUserSession user, AppointmentMessage message)
        : base(user, message) { }

    /// <summary>
    /// Sets the defaults for a new single, non-recurring item. One new GlobalObjectId is written in
    /// both its full and its clean form, so the two properties always describe the same id.
    /// CreateException later reads the clean form back to build ids for exceptions.
    /// </summary>
    public override void Create() {
      Appointment.SetSchedulingType(0);
      Appointment.SetIsRecurring(false);
      Appointment.SetReplyRequested(true);
      Appointment.SetResponseRequested(true);

      Appointment.SetIconIndex(1024);
      GlobalObjectId id = GlobalObjectId.Create();
      Appointment.SetGlobalObjectId(GlobalObjectIdWriter.Write(id));
      Appointment.SetCleanGlobalObjectId(GlobalObjectIdWriter.WriteClean(id));
      Appointment.SetMessageFlags(1);
    }

    public override void Save() {
      Appointment.Save();
    }

    /// <summary>
    /// Loads the recurrence state once and builds _iterator from the pattern, the optional time
    /// zone, the clip range and every exception attachment that can be opened. If the pattern
    /// property is null or parsing throws, the method returns before the iterator is built. A
    /// missing time zone is only logged, and the iterator is still created with a null time zone.
    /// </summary>
    protected void InitializeRecurrencePattern() {
      if (!_recurringInitialized) {
        _recurringInitialized = true;

        _pattern = null;
        _timeZone = null;

        try {
          byte[] data = Appointment.GetRecurrencePattern();
          if (data == null) {
            Log(Logger.Level.Info, "UpdateRecurringAppointment", "Unable to load recurrence pattern property");
            return;
          }
          // The hex dump is built only at debug level, one two-digit lowercase pair per byte, so
          // the bytes 0x04 and 0x30 log as "0430".
          if (Logger.LoggingLevel == Logger.Level.Debug) {
            StringBuilder dataByteString = new StringBuilder();
            foreach (byte dataByte in data) {
              dataByteString.AppendFormat("{0:x2}", dataByte);
            }
            Logger.Log(Logger.Level.Debug, "RecurrencePattern Data: " + dataByteString);
          }

          RecurrencePatternReader reader = new RecurrencePatternReader(data);
          _pattern = reader.ParsePattern();

          byte[] timeZoneData = Appointment.GetTimeZone();
          if (timeZoneData != null) {
            _timeZone = TimeZoneReader.Parse(timeZoneData);
          }
          else {
            Log(Logger.Level.Info, "UpdateRecurringAppointment", "No timezone data available");
          }
          if (Logger.LoggingLevel == Logger.Level.Debug && timeZoneData != null) {
            StringBuilder dataByteString = new StringBuilder();
            foreach (byte dataByte in timeZoneData) {
              dataByteString.AppendFormat("{0:x2}", dataByte);
            }
            Logger.Log(Logger.Level.Debug, "TimeZone Data: " + dataByteString);
          }
        }
        catch (Exception e) {
          Log(Logger.Level.Error, "UpdateRecurringAppointment", "Unable to load recurrence pattern: " + e.Message);
          Log(Logger.Level.Debug, "UpdateRecurringAppointment", "Stacktrace: " + e);
          return;
        }

        // Each embedded-message attachment is taken as a modified occurrence, keyed by its
        // original start date and carrying its attachment index, so later lookups can reopen or
        // delete the right attachment.
        RecurrencePatternModifiedInstances modifiedInstances = new RecurrencePatternModifiedInstances();

        MessageAttachmentElement[] attachments = this.Appointment.GetAttachments();

        if (attachments != null) {
          foreach (MessageAttachmentElement attachment in attachments) {
            if (attachment.Method == MessageAttachmentMethod.EmbeddedMessage) {
              try {
                using (AppointmentMessage exceptionAppointmentMessage =
                    this.Appointment.OpenAppointmentAttachment(attachment.Index)) {
                  // This flag is set on the opened attachment before its base date, start and end
                  // are read from it.
                  exceptionAppointmentMessage.SetInstanceOnMessage(true);

                  DateTime exceptionRecurringBaseDate =
                      exceptionAppointmentMessage.GetRecurringBaseDate(false);
                  Logger.Log(Logger.Level.Debug,
                      "Attachment: " + attachment.Index + " Exception base: " + exceptionRecurringBaseDate);

                  RecurrencePatternModifiedInstance exceptionReplacement = new RecurrencePatternModifiedInstance {
                    OriginalStartDate = exceptionRecurringBaseDate,
                    Start = exceptionAppointmentMessage.GetStart(false),
                    End = exceptionAppointmentMessage.GetEnd(false),
                    Index = attachment.Index
                  };
                  modifiedInstances.Add(exceptionReplacement);
                }
              }
              catch (Exception e) {
                Logger.Log(Logger.Level.Debug, "Unable to open exception: " + e.ToString());
              }
            }
          }
        }
        _iterator = RecurrencePatternIteratorFactory.CreateIterator(this._pattern, this._timeZone,
            Appointment.GetClipStart(false), Appointment.GetClipEnd(false), modifiedInstances);
      }
    }

    /// <summary>
    /// Tags the entry with the runtime type name, so a subclass logs under its own name.
    /// </summary>
    protected void Log(Logger.Level level, string minor, string message) {
      Logger.Log(level, GetType().Name, minor, message);
    }

    /// <summary>
    /// Returns null for a null entry. Otherwise it opens the attachment at the entry's Index and
    /// wraps it for this user. The opened message is handed to the wrapper and is not disposed
    /// here.
    /// </summary>
    protected IExchangeAppointmentException OpenException(
        RecurrencePatternInstanceException exception) {
      if (exception == null) {
        return null;
      }
      AppointmentMessage exceptionMessage = this.Appointment.OpenAppointmentAttachment(
        exception.Index);
      return OpenException(null, exceptionMessage);
    }

    protected IExchangeAppointmentException OpenException(RecurrencePatternException exception,
        AppointmentMessage exceptionMessage) {
      return Activate<IExchangeAppointmentException>(
          this._user, exceptionMessage);
    }

    /// <summary>
    /// Can return null when the recurrence pattern could not be loaded.
    /// </summary>
    public IRecurrencePatternIterator GetRecurrencePatternIterator() {
      InitializeRecurrencePattern();
      return _iterator;
    }

    public IExchangeAppointmentException FindException(DateTime originalStartDate) {
      InitializeRecurrencePattern();
      // Returns null both when the pattern is unavailable and when no stored exception matches
      // originalStartDate.
      return _iterator != null ? OpenException(_iterator.FindException(originalStartDate)) : null;
    }

    public IExchangeAppointmentException OpenException(IRecurrencePatternInstance instance) {
      // The cast requires a RecurrencePatternInstanceException. Any other
      // IRecurrencePatternInstance makes it throw InvalidCastException.
      RecurrencePatternInstanceException exception = (RecurrencePatternInstanceException)instance;
      return OpenException(exception);
    }

    /// <summary>
    /// Returns true whenever the pattern is loaded and false only when there is no iterator.
    /// </summary>
    public bool DeleteException(DateTime originalStartDate) {
      InitializeRecurrencePattern();
      if (_iterator != null) {
        RecurrencePatternInstanceException patternException = (_iterator.FindException(originalStartDate));
        // If the occurrence has no stored exception, only the iterator records its deletion by
        // date. If an exception exists, both its iterator entry and its attachment are removed,
        // and the attachment is found through the entry's Index.
        if (patternException == null) {
          _iterator.DeleteException(originalStartDate);
          Log(Logger.Level.Info, "DeleteException", "Delete appointment instance (no exception for available) by date: " + originalStartDate);
        }
        else {
          Log(Logger.Level.Info, "DeleteException", "Delete appointment instance by exception");
          _iterator.DeleteException(patternException);
          this.Appointment.DeleteAttachment(patternException.Index);
        }
        return true;
      }

      return false;
    }

    /// <summary>
    /// Adds the exception to the iterator first, then creates the attachment that holds its data.
    /// Returns null when no iterator is available or when creating the attachment fails or yields
    /// null.
    /// </summary>
    public IExchangeAppointmentException CreateException(DateTime originalStartDate, DateTime start,
        DateTime end) {
      InitializeRecurrencePattern();
      if (_iterator != null) {
        AppointmentMessage exceptionAppointmentMessage = null;
        RecurrencePatternException patternException = null;

        try {
          patternException = this._iterator.AddException(originalStartDate, start, end);
          exceptionAppointmentMessage = this.Appointment.CreateAppointmentAttachment();
        }
        catch (Exception e) {
          Log(Logger.Level.Error, "CreateException", "Unable to create new exception message attachment: " + e.Message);
          return null;
        }

        if (exceptionAppointmentMessage == null) {
          Log(Logger.Level.Error, "CreateException", "Unable to create new exception message attachment");
          return null;
        }

        // The base date ties the attachment to its original occurrence.
        // InitializeRecurrencePattern reads the same value back as OriginalStartDate.
        exceptionAppointmentMessage.SetRecurringBaseDate(originalStartDate);

        exceptionAppointmentMessage.SetAttachmentExceptionStartDate(start);
        exceptionAppointmentMessage.SetAttachmentExceptionStartDateArchived(start);
        exceptionAppointmentMessage.SetAttachmentExceptionEndDate(end);

        exceptionAppointmentMessage.SetReplyRequested(true);
        exceptionAppointmentMessage.SetResponseRequested(true);

        try {
          // The exception's id is the parent's clean id with its year, month and day replaced by
          // those of originalStartDate. Any parse or write failure is swallowed, and the ids are
          // then left unset on the attachment.
          GlobalObjectId id = GlobalObjectIdReader.Parse(this.Appointment.GetCleanGlobalObjectId());
          id.Year = (short)originalStartDate.Year;
          id.Month = (short)originalStartDate.Month;
          id.Day = (short)originalStartDate.Day;
          exceptionAppointmentMessage.SetGlobalObjectId(GlobalObjectIdWriter.Write(id));
          exceptionAppointmentMessage.SetCleanGlobalObjectId(GlobalObjectIdWriter.WriteClean(id));
        }
        catch { }

        // Runs after every field above has been written.
        exceptionAppointmentMessage.MarkAsException();

        return OpenException(patternException, exceptionAppointmentMessage);
      }
      else {
        return null;
      }
    }

    /// <summary>
    /// Expects an exception to exist at originalStartDate, because the found entry's Index is read
    /// directly. It updates the iterator entry and the attachment dates, then saves and disposes
    /// the attachment message.
    /// </summary>
    public bool UpdateException(IExchangeAppointmentException exception, DateTime originalStartDate,
        DateTime start, DateTime end) {
      InitializeRecurrencePattern();
      if (_iterator != null) {
        RecurrencePatternInstanceException patternException = this._iterator.FindException(originalStartDate);
        this._iterator.UpdateException(patternException, start, end);
        AppointmentMessage exceptionAppointmentMessage = this.Appointment.OpenAppointmentAttachment(patternException.Index);
        exceptionAppointmentMessage.SetAttachmentExceptionStartDate(start);
        exceptionAppointmentMessage.SetAttachmentExceptionStartDateArchived(start);
        exceptionAppointmentMessage.SetAttachmentExceptionEndDate(end);
        exceptionAppointmentMessage.Save();
        exceptionAppointmentMessage.Dispose();
        return true;
      }
      return false;
    }

    private void UpdateException(AppointmentMessage appointment, RecurrencePatternException exception,
        IExchangeAppointment message) {
      if (exception == null) {
        return;
      }

      string appointmentSubject = appointment.GetSubject(false);
      string messageSubject = null;
      if (!string.IsNullOrEmpty(message.Subject)) {
        messageSubject = message.Subject;
      }
      else {
        string body = message.Body;
        if (!string.IsNullOrEmpty(body)) {
          body = body.Trim();
        }
        messageSubject = body;
      }

      if (messageSubject != appointmentSubject) {
        if (messageSubject != null && messageSubject.Length > 255) {
          messageSubject = messageSubject.Substring(0, 255);
        }
        exception.Subject = messageSubject;
      }
      else {
        exception.Subject = null;
      }

      string appointmentLocation = appointment.GetLocation(false);
      string messageLocation = null;
      if (!string.IsNullOrEmpty(message.Location)) {
        messageLocation = message.Location;
      }

      if (messageLocation != appointmentLocation) {
        exception.Location = messageLocation;
      }
      else {
        exception.Location = null;
      }

      bool reminder = appointment.GetReminderSet(false);
      bool messageReminder = reminder;
      if (message.ReminderSet) {
        messageReminder = true;
      }

      if (reminder != messageReminder) {
        exception.Reminder = messageReminder ? 1 : 0;
      }
      else {
        exception.Reminder = null;
      }

      int reminderMinutes = appointment.GetReminderMinutesBeforeStart(false);
      int messageReminderMinutes = reminderMinutes;
      if (messageReminder) {
        messageReminderMinutes = message.ReminderMinutesBeforeStart;
      }

      if (reminderMinutes != messageReminderMinutes) {
        exception.ReminderDelta = messageReminderMinutes;
      }
      else {
        exception.ReminderDelta = null;
      }

      int busyStatus = appointment.GetBusyStatus(false);
      int messageBusyStatus = busyStatus;

      messageBusyStatus = message.BusyStatus;

      if (busyStatus != messageBusyStatus) {
        exception.BusyStatus = messageBusyStatus;
      }
      else {
        exception.BusyStatus = null;
      }

      exception.HasExceptionalBody = false;
    }

    public bool ForceItemIdReload { get; set; }

    public bool IsTenativeMeetingRequest { get; private set; }
  }}
