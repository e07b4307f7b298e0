/*
 * Keeps the user's primary Google calendar and the connector's appointment messages in step in
 * both directions. Initialize must run first: it builds the service wrapper, settles on the
 * primary calendar's id and reads its popup reminder default, and every other method relies on
 * those fields. Synchronize and SynchronizeHouseKeeping list events and queue each one on the
 * agent as modified or removed. HandleMessage writes queued messages back through
 * UpdateAppointment. It records each written event's updated time in the agent's ignore set so the
 * next Synchronize can skip the change it caused itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using LorvoNo.Connector;
using LorvoNo.Connector.Google.Logging;
using LorvoNo.Connector.Google.Messages;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using Event = Google.Apis.Calendar.v3.Data.Event;

namespace LorvoNo.Connector.Google.Synchronizer
{
    /// <summary>
    /// Synchronization class for Google Appointment/Calendar entries.
    /// </summary>
    public class GoogleCalendarSynchronizer : IItemSynchronizer
    {
        /// <summary>
        /// Null until Initialize runs; every Google call in this class goes through this wrapper,
        /// so calling any other method first fails on a null reference.
        /// </summary>
        GoogleServiceWrapper<CalendarService> _calendar;
        string _calendarId;
        /// <summary>
        /// Minutes of the primary calendar's popup default reminder, or null when it has none;
        /// handed to every AppointmentMessageContext opened by OpenMessage.
        /// </summary>
        int? _defaultReminderTime;

        /// <summary>
        /// Supplies the authenticator, the user's settings and last-modified bookkeeping, and the
        /// agent whose queue and ignore set the methods below share.
        /// </summary>
        public GoogleSynchronizer Synchronizer { get; set; }

		public GoogleCalendarSynchronizer(GoogleSynchronizer synchronizer)
		{
			Synchronizer = synchronizer;
		}

        public void Initialize()
        {
            Log(Logger.Level.Debug, "Initialize", "Loading calendar service.");
            _calendar = new GoogleServiceWrapper<CalendarService>(Synchronizer.Authenticator, new CalendarService(Synchronizer.Authenticator.Authenticator));

            // Listing the calendars serves only for logging and for finding the primary calendar's
            // list entry, which carries the default reminders.
            var availableCalendars = _calendar.Execute(svc => svc.CalendarList.List().Fetch());

            foreach (var item in availableCalendars.Items)
            {
                // Holds the first listed id only until the end of the method, where the primary
                // calendar's id replaces it.
                if (_calendarId == null) _calendarId = item.Id;
                Log(Logger.Level.Debug, "Initialize", "Available calendar: " + item.Id);
            }

            var primaryCalendar = _calendar.Execute(svc => svc.Calendars.Get("primary").Fetch());
            Log(Logger.Level.Debug, "Initialize", "Primary calendar: " + primaryCalendar.Id);
            
            // The "primary" alias gives the real id, but default reminders come from the matching
            // calendar list entry; if none matches, _defaultReminderTime keeps its earlier value.
            var primaryCalendarEntry = availableCalendars.Items.FirstOrDefault((item) => item.Id == primaryCalendar.Id);

            if (primaryCalendarEntry != null)
            {
                _defaultReminderTime = null;
                if (primaryCalendarEntry.DefaultReminders != null)
                {
                    // Only a popup reminder counts; for example, a popup default of 10 and an
                    // email default of 30 give 10.
                    var defaultReminder = primaryCalendarEntry.DefaultReminders.FirstOrDefault((item) => item.Method == "popup");
                    if (defaultReminder != null)
                    {
                        _defaultReminderTime = (int?)defaultReminder.Minutes;
                    }
                }
                Log(Logger.Level.Debug, "Initialize", "Default reminder settings: " + (!_defaultReminderTime.HasValue ? "No reminder" : _defaultReminderTime.ToString() + " minutes(s)"));
            }

            _calendarId = primaryCalendar.Id;
        }

        protected void Log(Logger.Level level, string minor, string msg)
        {
            Logger.Log(level, GetType().Name, minor, msg);
        }

        /// <summary>
        /// Fetches the event by id from the chosen calendar and wraps it with the default reminder
        /// so the message can report reminder values.
        /// </summary>
        public IMessageHandle OpenMessage(GoogleMessageWorkItem workItem)
        {
            var entry = _calendar.Execute(svc => svc.Events.Get(_calendarId, workItem.Id).Fetch());
            return new AppointmentMessageContext(workItem, entry, _defaultReminderTime).GetInterface();
        }

        /// <summary>
        /// Queues every event between the two dates again, whatever its update time, and does not
        /// touch the stored last-modified date, so repeated runs queue the same events again.
        /// </summary>
        public void SynchronizeHouseKeeping(DateTime startRange, DateTime endRange)
        {
			if (!Synchronizer.User.SynchronizeCalendar)	return;
            
            Log(Logger.Level.Debug, "SynchronizeHouseKeeping", "Starting housekeeping synchronization.");

            var lastModifiedDate = Synchronizer.User.GetMessageLastModified(typeof(IAppointmentMessage)).ToUniversalTime();

            var response = _calendar.Execute(svc =>
            {
                var request = svc.Events.List(_calendarId);
                request.FieldsMask = "kind,updated,items(id,start/*,end/*,updated,status)";
                // Expands recurring series into single occurrences, so each queued id names one
                // instance.
                request.SingleEvents = true;

                    // Range for updates is the complete range
                    request.TimeMin = startRange.ToLocalTime().Date.ToString("o");
                // Both limits are cut to local midnight, so a range from mid-morning on one day to
                // the afternoon three days later becomes midnight to midnight across those days.
                request.TimeMax = endRange.ToLocalTime().Date.ToString("o");

                return request.Fetch();
            });
            
            if (response != null && response.Items != null)
            {
                foreach (var entry in response.Items)
                {
                    // Cancelled entries become removals; all others are queued as modified.
                    var isDeleted = entry.Status == "cancelled";
					
					Log(Logger.Level.Debug, "SynchronizeHouseKeeping", "New message: " + entry.Id + " start: " + entry.Start.DateTime + " end: " + entry.End.DateTime + " updated: " + entry.Updated + " is deleted: " + entry.Status);

                    Synchronizer.Agent.EnqueueAppointmentItem(Synchronizer.User, _calendarId, entry.Id,
                    isDeleted ? MessageAction.Removed : MessageAction.Modified);
                }
            }

            Log(Logger.Level.Debug, "SynchronizeHouseKeeping", "Ended housekeeping synchronization.");
        }

        /// <summary>
        /// Incremental pass that fetches only events changed since the stored last-modified time,
        /// queues them, then advances that time.
        /// </summary>
        public void Synchronize()
		{
			if (!Synchronizer.User.SynchronizeCalendar) return;

            Log(Logger.Level.Debug, "Synchronize", "Starting synchronization.");

            var lastModifiedDate = Synchronizer.User.GetMessageLastModified(typeof(IAppointmentMessage)).ToUniversalTime();

			var response = _calendar.Execute(svc =>
			{
				var request = svc.Events.List(_calendarId);
                // Attendees are requested so the current user's own response can be read below.
                request.FieldsMask = "kind,updated,items(id,start/*,end/*,attendees/*,updated,status)";
                request.ShowDeleted = true; // It is not enough to show deleted items, the responses must also be shown for this user
                request.SingleEvents = true;

				// Unlike housekeeping, the window comes from the synchronizer's rolling range and
				// keeps its time of day.
				request.TimeMin = Synchronizer.DateRangeStartNow.ToString("o");
                request.TimeMax = Synchronizer.DateRangeEndNow.ToString("o");


                // apparently access to items modified more than 25 days ago is refused.
                if (lastModifiedDate != DateTime.MinValue)
                {
                    var minDate = lastModifiedDate;
                    if (((DateTime.UtcNow - minDate).TotalDays) > 25.0d)
                    {
                        Log(Logger.Level.Error, "Synchronize", "Last updated date is too far way for google (> 25 days), adjusted filter to only catch updates within the last 25 days.");
                        minDate = DateTime.UtcNow.AddDays(-25);
                    }

                    // One second is added so the entry that set the stored time is not fetched
                    // again on the next run.
                    request.UpdatedMin = minDate.AddSeconds(1).ToString("o");
                }

                return request.Fetch();
            });

            // Starts at the stored value so it can only move forward and is saved only when some
            // entry is newer.
            var latestModifiedDate = lastModifiedDate;
            if (response != null && response.Items != null)
            {
                foreach (var entry in response.Items)
                {
                    // The attendee flagged Self is the calendar owner; events with no attendee
                    // list give null here.
                    var currentUserAttendee = entry.Attendees?.FirstOrDefault(att => att.Self == true);

                    // A meeting the user declined is treated like a deleted event and removed from
                    // the connector's side.
                    var isDeleted = entry.Status == "cancelled" || currentUserAttendee?.ResponseStatus == "declined";
                    var ignoreMessage = false;
					
					Log(Logger.Level.Debug, "Synchronize", "Updated message: " + entry.Id + " start: " + entry.Start.DateTime + " end: " + entry.End.DateTime + " updated: " + entry.Updated + " is deleted: " + entry.Status);

					// Assumes Updated parses as a date; a failure throws out of Synchronize before
					// the last-modified time is saved.
					var entryUpdatedDate = DateTime.Parse(entry.Updated).ToUniversalTime();
                    if (!isDeleted)
                    {
                        // HandleMessage stores the updated time of each event it writes; a match
                        // here means the change is this synchronizer's own echo.
                        var ignoredDate = Synchronizer.Agent.IgnoreSet.GetIgnoredUpdatedDate(entry.Id);
                        if (ignoredDate.HasValue)
                        {
                            var dateDiff = Math.Abs((ignoredDate.Value - entryUpdatedDate).TotalMilliseconds);
                            // Tolerance of 100 ms; a stored 12:00:00.050 against 12:00:00.120
                            // gives 70 ms, so the entry is skipped.
                            if (dateDiff <= 100)
                            {
                                Log(Logger.Level.Debug, "Synchronize", "Ignoring synchronizer update.");
                                ignoreMessage = true;
                            }
                        }
                    }

                    if (!ignoreMessage)
                    {
                        Synchronizer.Agent.EnqueueAppointmentItem(Synchronizer.User, _calendarId, entry.Id,
                        isDeleted ? MessageAction.Removed : MessageAction.Modified);
                    }
                    
					// Skipped and removed entries still move the high-water mark, so they are not
					// fetched again next time.
					if (entryUpdatedDate > latestModifiedDate)
                    {
                        latestModifiedDate = entryUpdatedDate;
                    }
                }
            }

            if (latestModifiedDate != lastModifiedDate)
            {
                Synchronizer.User.SetMessageLastModified(typeof(IAppointmentMessage), latestModifiedDate);
            }
            Log(Logger.Level.Debug, "Synchronize", "Ended synchronization.");
        }

        /// <summary>
        /// Copies each available field of the message onto the event in place; fields the message
        /// does not supply keep their current values, which matters on updates.
        /// </summary>
        protected void UpdateAppointment(IAppointmentMessage message, Event appointment)
        {
            if (message.Body.IsAvailable())
            {
                appointment.Description = message.Body.Value.String;
            }

            if (message.Subject.IsAvailable())
            {
                appointment.Summary = message.Subject.Value.String;
            }

			// An event with no title takes the trimmed body as its summary.
			if (string.IsNullOrEmpty(appointment.Summary))
			{
				var replace = message.Body.Value.String;

				if (!string.IsNullOrEmpty(replace))
				{
					replace = replace.Trim();
				}

				appointment.Summary = replace;
			}

            if (message.Location.IsAvailable())
            {
                appointment.Location = message.Location.Value.String;
            }

            // Fallbacks only feed the UTC values; Start and End are written only when the message
            // supplies them.
            var apptStart = DateTime.Now;
            var apptEnd = DateTime.Now;
            if (message.Start.IsAvailable())
            {
                apptStart = message.Start.Value.DateTime;
            }

            if (message.End.IsAvailable())
            {
                apptEnd = message.End.Value.DateTime;
            }

            // Timed events are sent as UTC instants in round-trip format.
            var apptStartUtc = apptStart.ToUniversalTime();
            var apptEndUtc = apptEnd.ToUniversalTime();

            var isAllDay = false;
            if (message.AllDayEvent.IsAvailable() && message.AllDayEvent.Value.Bool)
            {
                isAllDay = true;

                // dates have to be formatted with day change encoded
                apptStartUtc = new DateTime(apptStart.Year, apptStart.Month, apptStart.Day, 0, 0, 0, DateTimeKind.Local).ToUniversalTime();
                // The end is moved to local midnight of the next day, so a day ending at 17:00
                // ends at the following midnight.
                apptEndUtc = new DateTime(apptEnd.Year, apptEnd.Month, apptEnd.Day, 0, 0, 0, DateTimeKind.Local).AddDays(1).ToUniversalTime();
            }

            if (message.Start.IsAvailable())
            {
                if (appointment.Start == null) appointment.Start = new EventDateTime();
                if (isAllDay)
                {
                    // All-day events use the date-only field and clear the timed field, since an
                    // event time holds one or the other.
                    appointment.Start.Date = apptStart.ToString("yyy-MM-dd");
                    appointment.Start.DateTime = null;
                }
                else
                {
                    appointment.Start.DateTime = apptStartUtc.ToString("o");
                    appointment.Start.Date = null;
                }
            }

            if (message.End.IsAvailable())
            {
                if (appointment.End == null) appointment.End = new EventDateTime();
                if (isAllDay)
                {
                    appointment.End.Date = apptEnd.AddDays(1).ToString("yyy-MM-dd");
                    appointment.End.DateTime = null;
                }
                else
                {
                    appointment.End.DateTime = apptEndUtc.ToString("o");
                    appointment.End.Date = null;
                }
            }

            // With this user setting the event carries no reminders at all, and the branch at 297
            // is skipped.
            var noSuperOfficeAlarm = Synchronizer.User.SuperOfficeSIXSettings.NoSuperOfficeAlarm;
            if (noSuperOfficeAlarm)
            {
                if (appointment.Reminders == null) appointment.Reminders = new Event.RemindersData();
                appointment.Reminders.UseDefault = false;
                appointment.Reminders.Overrides?.Clear();
            }
            
            // Used only when the message sets a reminder without a lead time.
            long timeBefore = 15;

            if (!noSuperOfficeAlarm && message.ReminderMinutesBeforeStart.IsAvailable())
            {
                timeBefore = message.ReminderMinutesBeforeStart.Value.Integer;
            }

            if (!noSuperOfficeAlarm && message.ReminderSet.IsAvailable())
            {
                if (appointment.Reminders == null) appointment.Reminders = new Event.RemindersData();
                appointment.Reminders.UseDefault = false;
                if (appointment.Reminders.Overrides == null) appointment.Reminders.Overrides = new List<EventReminder>();

                // Among popup overrides the one with the most minutes is picked and edited or
                // removed; others stay as they are.
                var popupReminder =
                    appointment.Reminders.Overrides.OrderByDescending(rem => rem.Minutes).FirstOrDefault(
                        (rem) => rem.Method == "popup");

                if (message.ReminderSet.Value.Bool)
                {
                    if (popupReminder == null)
                    {
                        appointment.Reminders.Overrides.Add(new EventReminder
                        {
                            Method = "popup",
                            Minutes = timeBefore
                        });
                    }
                    else
                    {
                        popupReminder.Minutes = timeBefore;
                    }
                }
                else if (popupReminder != null)
                {
                    appointment.Reminders.Overrides.Remove(popupReminder);
                }
            }
            
            if (message.Sensitivity.IsAvailable())
            {
                // True sensitivity maps to private visibility, false to the calendar default.
                appointment.Visibility = message.Sensitivity.Value.Bool ? "private" : "default";
            }

            if (message.BusyStatus.IsAvailable())
            {
                // Busy status 0 shows as free time; any other value shows as busy.
                appointment.Transparency = message.BusyStatus.Value.Integer == 0 ? "transparent" : "opaque";
            }

            if (message.ContactId.IsAvailable())
            {
                if (appointment.ExtendedProperties == null) appointment.ExtendedProperties = new Event.ExtendedPropertiesData();
                if (appointment.ExtendedProperties.Private == null) appointment.ExtendedProperties.Private = new Event.ExtendedPropertiesData.PrivateData();
                // Ids are kept in private extended properties, which only this calendar's owner
                // can see.
                appointment.ExtendedProperties.Private["ContactId"] = message.ContactId.Value.Integer.ToString();
            }

            if (message.PersonId.IsAvailable())
            {
                if (appointment.ExtendedProperties == null) appointment.ExtendedProperties = new Event.ExtendedPropertiesData();
                if (appointment.ExtendedProperties.Private == null) appointment.ExtendedProperties.Private = new Event.ExtendedPropertiesData.PrivateData();
                appointment.ExtendedProperties.Private["PersonId"] = message.PersonId.Value.Integer.ToString();
            }

            if (message.SubjectIsGenerated.IsAvailable())
            {
                if (appointment.ExtendedProperties == null) appointment.ExtendedProperties = new Event.ExtendedPropertiesData();
                if (appointment.ExtendedProperties.Private == null) appointment.ExtendedProperties.Private = new Event.ExtendedPropertiesData.PrivateData();
                // Stored as "1" or "0" rather than true or false.
                appointment.ExtendedProperties.Private["SubjectIsGenerated"] = (message.SubjectIsGenerated.Value.Bool ? 1 : 0).ToString();
            }
        }

        /// <summary>
        /// Applies one queued message to Google and reports Success, Skip, Retry or Error to the
        /// caller; any action other than the three handled returns Skip.
        /// </summary>
        public MessageProcessingResult HandleMessage(IAppointmentMessage message, string messageId, MessageAction action)
        {
            
            if (!Synchronizer.User.SynchronizeCalendar)
            {
                return MessageProcessingResult.Skip;
            }

            switch (action)
            {
                case MessageAction.Added:
                    {
                        try
                        {
                            var appointment = new Event();
                            
                            UpdateAppointment(message, appointment);

                            GoogleMessageLogger.LogMessage(new { messageId, action, appointment, _calendarId });

                            // Insert returns the stored event, whose id and updated time are
                            // needed below.
                            var insertedResult = _calendar.Execute(svc => svc.Events.Insert(appointment, _calendarId).Fetch());

                            // Writing the Google id back links the message to the new event, so
                            // later modifications and removals can find it.
                            message.ExternalId.Value = new DataValue(typeof(IMessageId), new GoogleMessageId(insertedResult.Id, insertedResult.RecurringEventId));

                            // Recording the new event's updated time lets Synchronize ignore the
                            // change it will see for this insert.
                            Synchronizer.Agent.IgnoreSet.Add(insertedResult.Id, DateTime.Parse(insertedResult.Updated).ToUniversalTime());

                            return MessageProcessingResult.Success;
                        }
                        catch(Exception ex)
                        {
                            Log(Logger.Level.Error, "HandleAppointment", "Unable to add appointment: " + ex.ToString());
                            return MessageProcessingResult.Error;
                        }
                    }
                case MessageAction.Modified:
                    {
                        try
                        {
                            // Without an id there is nothing to fetch, so the message is skipped
                            // rather than retried.
                            if (string.IsNullOrEmpty(messageId))
                            {
                                Log(Logger.Level.Error, "HandleAppointment", "External id is empty: " + messageId);
                                return MessageProcessingResult.Skip;
                            }

                            // The existing event is fetched first so fields the message does not
                            // supply keep their current values.
                            var appointment = _calendar.Execute(svc => svc.Events.Get(_calendarId, messageId).Fetch());

                            if (appointment == null)
                            {
                                Log(Logger.Level.Error, "HandleAppointment", "Unable to locate appointment: " + messageId);
                                return MessageProcessingResult.Error;
                            }
                            
                            UpdateAppointment(message, appointment);

                            GoogleMessageLogger.LogMessage(new { messageId, action, appointment, _calendarId });

                            // The reply replaces the local copy, because its updated time is what
                            // the ignore set must hold.
                            appointment = _calendar.Execute(svc => svc.Events.Update(appointment, _calendarId, appointment.Id).Fetch());

                            if (appointment == null)
                            {
                                Log(Logger.Level.Error, "HandleAppointment", "Unable to update appointment: " + messageId);
                                return MessageProcessingResult.Error;
                            }

                            Synchronizer.Agent.IgnoreSet.Add(appointment.Id,
                                DateTime.Parse(appointment.Updated).ToUniversalTime());
                            
                            return MessageProcessingResult.Success;
                        }
                        catch (Exception ex)
                        {
                            Log(Logger.Level.Error, "HandleAppointment", "Unable to modify appointment: " + ex.ToString());
                            return MessageProcessingResult.Error;
                        }
                    }
                case MessageAction.Removed:
                    {
                        // Removal without an id is retried, unlike modification, which skips in
                        // that case.
                        if (string.IsNullOrEmpty(messageId))
                        {
                            Log(Logger.Level.Error, "HandleAppointment", "No external id given.");
                            return MessageProcessingResult.Retry;
                        }

                        try
                        {
                            var appointment = _calendar.Execute(svc => svc.Events.Get(_calendarId, messageId).Fetch());
                            if (appointment == null)
                            {
                                Log(Logger.Level.Error, "HandleAppointment", "Unable to locate appointment");
                                // A missing event counts as already removed.
                                return MessageProcessingResult.Skip;
                            }

                            GoogleMessageLogger.LogMessage(new { messageId, action, appointment, _calendarId });

                            // Deletion uses the fetched event's own id, and no entry goes to the
                            // ignore set, because Synchronize does not check it for deleted
                            // events.
                            var deletedEvent = _calendar.Execute(svc => svc.Events.Delete(_calendarId, appointment.Id).Fetch());
                            Log(Logger.Level.Debug, "HandleAppointment", "Deleted appointment: " + deletedEvent);
                            return MessageProcessingResult.Success;
                        }
                        catch (Exception ex)
                        {
                            Log(Logger.Level.Error, "HandleAppointment", "Unable to delete appointment: " + ex.ToString());
                            return MessageProcessingResult.Error;
                        }
                    }
            }
            return MessageProcessingResult.Skip;
        }
    }
}
