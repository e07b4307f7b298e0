/*
 * Coordinates synchronization for one user by routing work to calendar, task and contact
 * synchronizers according to GoogleMessageType. Initialize must run first, because it creates the
 * authenticator and the three synchronizers. Before that, every lookup returns null, so the bulk
 * operations do nothing and Execute returns default(T). Date windows are derived from the user's
 * FollowUpSettings, counted from local midnight today. Incoming messages are converted to a Google
 * id and passed to the matching concrete synchronizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Google.Apis.Calendar.v3;
using Google.Apis.Requests;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Discovery;
using Google.Apis.Authentication.OAuth2;
using Google.Apis.Tasks.v1;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using Google.GData.Contacts;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Google.Synchronizer;

namespace LorvoNo.Connector.Google
{
    public class GoogleSynchronizer
    {
        public GoogleDataAgent Agent { get; set; }
        public UserConfig User { get; set; }

        private GoogleAuthenticator _authenticator;

        private GoogleCalendarSynchronizer _calendar;
        private GoogleTaskSynchronizer _tasks;
        private GoogleContactsSynchronizer _contacts;

        public GoogleAuthenticator Authenticator
        {
            get
            {
                return _authenticator;
            }
        }

        public DateTime DateRangeStartNow
        {
            get
            {
                var result = DateTime.Now.Date;
                // Local midnight minus DaysInPast. With DaysInPast 7 on the 10th, the range starts
                // on the 3rd at 00:00.
                return result.AddDays(-User.FollowUpSettings.DaysInPast);
            }
        }

        public DateTime DateRangeEndNow
        {
            get
            {
                var result = DateTime.Now.Date;
                // Adds one extra day so the last future day is fully covered. With DaysInFuture 14
                // on the 10th, the result is the 25th at 00:00.
                return result.AddDays(User.FollowUpSettings.DaysInFuture + 1);
            }
        }

        public GoogleSynchronizer(GoogleDataAgent agent, UserConfig config)
        {
            Agent = agent;
            User = config;
        }

        private void Log(Logger.Level level, String minor, String msg)
        {
            // The minor tag is prefixed with the user id so log lines can be told apart per user.
            Logger.Log(level, "GoogleSynchronizer", User.Id + "@" + minor, msg);
        }

        public void Initialize()
        {
            Log(Logger.Level.Info, "Initialize", "Registering user: " + User);
            // A service account is used only when the agent enables it and the user is not a
            // token-platform user, and the token-platform flag is passed on separately.
            _authenticator = new GoogleAuthenticator(User, Agent.UseServiceAccount && !User.IsGoogleTokenPlatformUser, User.IsGoogleTokenPlatformUser);

            _calendar = new GoogleCalendarSynchronizer(this);
            _calendar.Initialize();

            _tasks = new GoogleTaskSynchronizer(this);
            _tasks.Initialize();

            _contacts = new GoogleContactsSynchronizer(this);
            _contacts.Initialize();
        }

        /// <summary>
        /// Gets all google synchronizer types
        /// </summary>
        public IEnumerable<GoogleMessageType> GetAllItemSynchronizersTypes()
        {
            return new GoogleMessageType[] { GoogleMessageType.Appointment, GoogleMessageType.Contact, GoogleMessageType.Task };
        }


        /// <summary>
        /// Gets all google synchronizer
        /// </summary>
        public IEnumerable<IItemSynchronizer> GetAllItemSynchronizers()
        {
            // Drops types without a synchronizer, so before Initialize the sequence is empty. The
            // sequence is lazy and is evaluated on each enumeration.
            return GetAllItemSynchronizersTypes().Select(type => new { type, synchronizer = GetItemSynchronizer(type) })
                .Where(c => c.synchronizer != null)
                .Select(c => c.synchronizer);
        }

        public IItemSynchronizer GetItemSynchronizer(GoogleMessageType type)
        {
            switch (type)
            {
                case GoogleMessageType.Appointment: return _calendar;
                case GoogleMessageType.Contact: return _contacts;
                case GoogleMessageType.Task: return _tasks;
            }

            // Unlisted enum values return null, which callers treat as no synchronizer.
            return null;
        }

        /// <summary>
        /// When no synchronizer exists, the optional callback runs and default(T) is returned
        /// instead of throwing.
        /// </summary>
        public T Execute<T>(GoogleMessageType type, Func<IItemSynchronizer, T> action, Action whenSyncNotAvailable = null)
        {
            var synchronizer = GetItemSynchronizer(type);
            if (synchronizer != null)
            {
                return action(synchronizer);
            }
            else if (whenSyncNotAvailable != null)
            {
                whenSyncNotAvailable();
            }
            return default(T);
        }

        public void SynchronizeHouseKeeping(DateTime utcLastRun)
        {
            // The housekeeping window ends at DateRangeEndNow and reaches back one day per
            // calendar day since the last run, or one day if the last run was today. With an end
            // of the 25th, a last run on the 8th and today the 10th, totalDays is 2 and the window
            // starts on the 23rd. Both dates are at midnight, so the day difference is exact.
            var now = DateTime.Now.Date;
            var lastRunTime = utcLastRun.ToLocalTime().Date;
            var endDateRangeStart = DateRangeEndNow;
            int totalDays = 0;
            //consideration for time from which to start the windowmay be a bit more than specified (partial days)
            if (lastRunTime.Year != now.Year || lastRunTime.Month != now.Month || lastRunTime.Day != now.Day)
            {
                totalDays += (int)(now - lastRunTime).TotalDays;
            }
            else
            {
                totalDays = 1;
            }
            endDateRangeStart = endDateRangeStart.AddDays(-totalDays);
            Logger.Log(Logger.Level.Info, "GoogleSynchronizer", "Housekeeping", "Starting google housekeeping for range: " + endDateRangeStart + " - " + DateRangeEndNow);
            // Every synchronizer receives the same window.
            GetAllItemSynchronizers().ToList().ForEach((sync) => sync.SynchronizeHouseKeeping(endDateRangeStart, DateRangeEndNow));
        }

        public void Synchronize()
        {
            GetAllItemSynchronizers().ToList().ForEach((sync) => sync.Synchronize());
        }

        public IMessageHandle OpenMessage(GoogleMessageWorkItem workItem)
        {
            return Execute(workItem.GoogleMessageType, (sync) => sync.OpenMessage(workItem));
        }

        protected String GetMessageId(Plumbing.IField externalId)
        {
            // An unavailable external id gives null, which is passed unchanged to the
            // synchronizer's HandleMessage.
            if ( Plumbing.Field.IsAvailable(externalId) )
            {
                return GoogleMessageId.GetGoogleId(externalId.Value.GetValue<IMessageId>());
            }
            return null;
        }

        public MessageProcessingResult HandleMessage(IAppointmentMessage message, MessageAction action)
        {
            var msgId = GetMessageId(message.ExternalId);
            // The cast relies on GetItemSynchronizer mapping Appointment to the calendar
            // synchronizer. The same pairing applies for tasks and contacts below.
            return Execute(GoogleMessageType.Appointment, (svc) => ((GoogleCalendarSynchronizer)svc).HandleMessage(message, msgId, action));
        }

        public MessageProcessingResult HandleMessage(ITaskMessage message, MessageAction action)
        {
            var msgId = GetMessageId(message.ExternalId);
            return Execute(GoogleMessageType.Task, (svc) => ((GoogleTaskSynchronizer)svc).HandleMessage(message, msgId, action));
        }

        public MessageProcessingResult HandleMessage(IContactMessage message, MessageAction action)
        {
            var msgId = GetMessageId(message.ExternalId);
            return Execute(GoogleMessageType.Contact, (svc) => ((GoogleContactsSynchronizer)svc).HandleMessage(message, msgId, action));
        }
    }
}
