/*
 * Connects Google calendars, tasks and contacts to the synchronization engine, holding one
 * GoogleSynchronizer per registered user id. Messages from the engine arrive through PostMessage,
 * which routes each one by its SourceUser field to that user's synchronizer. Google changes are
 * polled by a one-shot timer that Update restarts after each run. It waits the configured interval
 * when the queue was empty and only the minimum while work remains. The Enqueue methods turn
 * changes into work items posted to the engine, which OpenMessage later loads through the same
 * synchronizer. Initialize must run before Start, and RegisterEngine before any polling or
 * enqueuing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using System.Timers;
using LorvoNo.Connector.Messages;
using System.Configuration;
using System.Reflection;

namespace LorvoNo.Connector.Google
{
    public class GoogleDataAgent : LorvoNo.Connector.IDataAgent, IServiceControllable, IMessageCatalog
    {
        /// <summary>
        /// Floor for the configured poll interval, 15 s, and also the short delay used while work
        /// is pending; the default below is 5 minutes, 300000 ms.
        /// </summary>
        public static int MinimumMutationInterval = 15000; // ms
        public static int DefaultMutationInterval = (int)TimeSpan.FromMinutes(5).TotalMilliseconds; // ms

        public long AgentId { get; set; }

        public IEnumerable<MessageCatalogDescriptor> Descriptors
        {
            get
            {
                // Tasks, appointments and contacts are the three message types this agent
                // declares; contacts differ only in the last flag.
                yield return new MessageCatalogDescriptor(typeof(ITaskMessage), true, true);
                yield return new MessageCatalogDescriptor(typeof(IAppointmentMessage), true, true);
                yield return new MessageCatalogDescriptor(typeof(IContactMessage), true, false);
            }
        }

        GoogleWorkItemJournalSource journalSource;
        LorvoNo.Connector.Engine engine;
        LorvoNo.Connector.Connection connection;
        Timer mutationTimer;
        /// <summary>
        /// Configured interval saved by Initialize, so Update can return to it after a run at the
        /// minimum delay.
        /// </summary>
        int mutationInterval;

        /// <summary>
        /// Keyed by user id and sorted, so Synchronize and housekeeping visit users in ascending id
        /// order; RegisterUser adds or replaces entries.
        /// </summary>
        SortedDictionary<int, GoogleSynchronizer> userMap = new SortedDictionary<int, GoogleSynchronizer>();
        GoogleMutationIgnoreSet ignoreSet = new GoogleMutationIgnoreSet();

        public string Name { get { return "GoogleCalendar"; } }
        public string Description { get { return "Google Calendar Synchronizatin Agent"; } }

        public IMessageCatalog Catalog { get { return this; } }
        public CalbeNia.Journalling.IJournalSource JournalSource { get { return journalSource; } }
        internal LorvoNo.Connector.Connection Connection { get { return connection; } }
        internal GoogleMutationIgnoreSet IgnoreSet { get { return ignoreSet; } }
        internal UserConfig SystemWideUserConfig { get { return systemWideUserConfig; } }

        public bool UseServiceAccount { get; set; }

        public GoogleDataAgent()
        {
            journalSource = new GoogleWorkItemJournalSource(this);
        }

        /// <summary>
        /// Must run before Start, which uses the timer created here. Example: a googleSyncInterval
        /// of 60000 gives a one-minute poll. A value of 5000 is below the minimum and a non-number
        /// fails int.Parse; both are logged and leave the 5-minute default.
        /// </summary>
        public void Initialize()
        {
            LorvoNo.Connector.Google.Logging.GoogleMessageLogger.LogMessage(new { Message = "Startup", Time = DateTimeOffset.Now });

            mutationTimer = new Timer();
            string setting = ConfigurationSettings.AppSettings["googleSyncInterval"];
            mutationTimer.Interval = DefaultMutationInterval;
            if (!string.IsNullOrEmpty(setting))
            {
                try
                {
                    int parsedInterval = int.Parse(setting);
                    if (parsedInterval >= MinimumMutationInterval)
                    {
                        mutationTimer.Interval = parsedInterval;
                    }
                    else
                        throw new Exception("Minimum mutation interval is: " + MinimumMutationInterval + " milliseconds");
                }
                catch (Exception e)
                {
                    Log(Logger.Level.Error, "Initialize", "Unable to set synchronization interval for google client to: " + setting + " error: " + e);
                }
            }
            // One-shot timer: Update restarts it after each run, so runs never overlap even when a
            // synchronization takes longer than the interval.
            mutationTimer.AutoReset = false;
            mutationTimer.Elapsed += new ElapsedEventHandler(Update);
            mutationInterval = (int)mutationTimer.Interval;
        }

        /// <summary>
        /// Timer callback. The finally block restarts the timer even when Synchronize throws, so
        /// polling continues.
        /// </summary>
        protected void Update(object sender, ElapsedEventArgs args)
        {
            try
            {
                Synchronize();
            }
            finally
            {
                // Only back off a bit if all inbound messages are handled
                if (synchronizedUsers)
                    mutationTimer.Interval = this.mutationInterval;
                else
                    mutationTimer.Interval = MinimumMutationInterval;

                mutationTimer.Start();
            }
        }

        /// <summary>
        /// Set by Synchronize. It is true only when the queue had no pending work and tracking was
        /// enabled, which selects the longer delay.
        /// </summary>
        private bool synchronizedUsers = false;

        /// <summary>
        /// Skips the poll while this agent still has queued or retrying messages, so Google changes
        /// are not read before those are handled. In that case, or with tracking off, the next run
        /// comes after the minimum interval.
        /// </summary>
        public void Synchronize()
        {
            // Do not synchronize if there's work to take care of
            int inbound = engine.Queue.QueueCountForAgentAndQueue(this, new MessageStatus[] { MessageStatus.Queued, MessageStatus.Retry });
            synchronizedUsers = false;

            if (inbound > 0)
                Log(Logger.Level.Info, "Update", "Items still in queue for agent: " + inbound);

            if (inbound < 1 && this.trackingEnabled)
            {
                this.synchronizedUsers = true; // Ok to back off
                Log(Logger.Level.Info, "Synchronize", "Starting synchronization for all users");

                // A failure for one user is logged and does not stop the others.
                foreach (GoogleSynchronizer synchronizer in userMap.Values)
                {
                    try
                    {
                        synchronizer.Synchronize();
                    }
                    catch (Exception e)
                    {
                        Log(Logger.Level.Error, "Synchronize", "Unable to synchronize user: " + synchronizer.User.Id + " error: " + e.Message);
                        Log(Logger.Level.Info, "Synchronize", "Error: " + e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Passes the last housekeeping time to each registered synchronizer in user id order.
        /// </summary>
        public void StartHousekeeping(DateTime utcLastRun)
        {
            foreach (var user in this.userMap)
            {
                user.Value.SynchronizeHouseKeeping(utcLastRun);
            }
        }

        public void RegisterEngine(LorvoNo.Connector.Engine engine)
        {
            this.engine = engine;
            // The journal source is registered only when the queue has a journal.
            if (engine.Queue.Journal != null)
                engine.Queue.Journal.RegisterSource(journalSource);
        }

        public void RegisterConnection(LorvoNo.Connector.Connection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Searches the four message interfaces in order for one that the message implements and
        /// that declares the property. First throws InvalidOperationException when none matches,
        /// and the result is null when the property value is not an IField.
        /// </summary>
        protected LorvoNo.Connector.Plumbing.IField GetDynamicField(IMessage message, string fieldName)
        {
            // Dynamically locate field by name, or fail
            var type = (from t in new Type[] { typeof(ICalendarMessage), typeof(IAppointmentMessage), typeof(ITaskMessage), typeof(IContactMessage) }
                        where t.IsAssignableFrom(message.GetType()) && t.GetProperty(fieldName) != null select t).First();

            var prop = type.GetProperty(fieldName);

            return prop.GetValue(message, null) as LorvoNo.Connector.Plumbing.IField;
        }

        public MessageProcessingResult PostMessage(IMessage message, MessageAction action)
        {
            var sourceUser = GetDynamicField(message, "SourceUser");

            // A message without an available SourceUser cannot be routed and gets an error result.
            if (!LorvoNo.Connector.Plumbing.Field.IsAvailable(sourceUser))
            {
                Log(Logger.Level.Error, "PostMessage", "Message has no source user, dropping message");
                return MessageProcessingResult.Error;
            }

            GoogleSynchronizer synchronizer;
            // The source user's integer value is cast to int to match the user id keys; an
            // unregistered user produces an error result rather than an exception.
            if (!userMap.TryGetValue((int)sourceUser.Value.Integer, out synchronizer))
            {
                Log(Logger.Level.Warning, "PostMessage", "Unable to locate source user of message, dropping message");
                return MessageProcessingResult.Error;
            }

            // The checks run in this order, so a message implementing more than one interface goes
            // to the first match; any other type returns Error.
            if (message is ITaskMessage)
            {
                Log(Logger.Level.Info, "PostMessage", "Incoming TaskMessage: " + action);
                return synchronizer.HandleMessage(message as ITaskMessage, action);
            }
            else if (message is IAppointmentMessage)
            {
                Log(Logger.Level.Info, "PostMessage", "Incoming AppointmentMessage: " + action);
                return synchronizer.HandleMessage(message as IAppointmentMessage, action);
            }
            else if (message is IContactMessage)
            {
                Log(Logger.Level.Info, "PostMessage", "Incoming ContactMessage: " + action);
                return synchronizer.HandleMessage(message as IContactMessage, action);
            }

            return LorvoNo.Connector.MessageProcessingResult.Error;
        }

        public void Start()
        {
            // Requires Initialize first; the first poll comes one interval after Start.
            mutationTimer.Start();
        }

        public void Stop()
        {
            // Stop does not cancel a run already in progress, and Update's finally restarts the
            // timer once that run ends.
            mutationTimer.Stop();
        }

        public event MessageInitializeDelegate MessageInitialize;

        /// <summary>
        /// Raised by OpenMessage for each message it loads, so subscribers can initialize it.
        /// </summary>
        internal void FireMessageInitializer(IMessage msg)
        {
            if (MessageInitialize != null)
                MessageInitialize(this, msg);
        }

        #region Logging
        protected void Log(Logger.Level level, string minor, string message)
        {
            Logger.Log(level, "GoogleAgent", minor, message);
        }
        #endregion

        /// <summary>
        /// A user already in the map is replaced by a new synchronizer. If Initialize throws, the
        /// error is logged, false is returned and any previous entry stays.
        /// </summary>
        public bool RegisterUser(LorvoNo.Synchronizer.Administrator.Configuration.Entities.UserConfig user)
        {
            Logger.Log(Logger.Level.Warning, "Registering user in Google Agent: " + user);
            try
            {
                var googleSynchronizer = new GoogleSynchronizer(this, user);
                googleSynchronizer.Initialize();

                userMap[user.Id] = googleSynchronizer;
                return true;
            }
            catch (Exception e)
            {
                Logger.Log(Logger.Level.Error, "Unable to register user: " + user + " error: " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns null for ids that were never registered or whose registration failed.
        /// </summary>
        public LorvoNo.Synchronizer.Administrator.Configuration.Entities.UserConfig GetUser(int userId)
        {
            GoogleSynchronizer synchronizer;
            if (userMap.TryGetValue(userId, out synchronizer))
            {
                return synchronizer.User;
            }
            else
                return null;
        }

        UserConfig systemWideUserConfig;

        /// <summary>
        /// Gates polling in Synchronize; only RegisterSystemWideUser sets it, and only to true for
        /// two-way synchronization.
        /// </summary>
        bool trackingEnabled = false;

        public void RegisterSystemWideUser(LorvoNo.Synchronizer.Administrator.Configuration.Entities.UserConfig config)
        {
            this.systemWideUserConfig = config;

            trackingEnabled = config.SynchronizationDirectionSettings.SynchronizationDirection == LorvoNo.Synchronizer.Administrator.Configuration.Entities.SynchronizationDirection.BothWays;
        }

        /// <summary>
        /// Builds an appointment work item for the message id and hands it to the engine, which
        /// must already be registered; the contact and task variants below differ only in message
        /// type and id.
        /// </summary>
        public void EnqueueAppointmentItem(UserConfig user, string calendarId, string messageId, LorvoNo.Connector.MessageAction action)
        {
            var workItem = new GoogleMessageWorkItem(this, user, GoogleMessageType.Appointment, user.Id, user.ExternalAccount, messageId, action, false);

            Log(Logger.Level.Warning, "QueueCalendarItem", "Queuing new item: " + calendarId + " @ " + messageId);

            engine.PostMessageWorkItem(workItem);
        }

        public void EnqueueContactItem(UserConfig user, string contactId, LorvoNo.Connector.MessageAction action)
        {
            var workItem = new GoogleMessageWorkItem(this, user, GoogleMessageType.Contact, user.Id, user.ExternalAccount, contactId, action, false);

            Log(Logger.Level.Warning, "QueueContactItem", "Queuing new item: " + contactId);

            engine.PostMessageWorkItem(workItem);
        }

        public void EnqueueTaskItem(UserConfig user, string taskGroupId, string messageId, LorvoNo.Connector.MessageAction action)
        {
            var workItem = new GoogleMessageWorkItem(this, user, GoogleMessageType.Task, user.Id, user.ExternalAccount, messageId, action, false);

            Log(Logger.Level.Warning, "QueueTaskItem", "Queuing new item: " + taskGroupId + " @ " + messageId);

            engine.PostMessageWorkItem(workItem);
        }

        #region IMessageCatalog Members

        /// <summary>
        /// The user lookup sits outside the try, so an unregistered user id throws
        /// KeyNotFoundException to the caller. Failures inside the synchronizer are logged and
        /// return null.
        /// </summary>
        public LorvoNo.Connector.IMessageHandle OpenMessage(GoogleMessageWorkItem workItem)
        {
            IMessageHandle msg = null;

            GoogleSynchronizer synchronizer = this.userMap[workItem.Config.Id];

            try
            {
                msg = synchronizer.OpenMessage(workItem);
            }
            catch (Exception e)
            {
                Logger.Log(Logger.Level.Info, "Unable to load message: " + e.Message);
                return null;
            }

            // Message initializers run only for messages that loaded successfully.
            if (msg != null)
                FireMessageInitializer(msg.Message);

            return msg;
        }

        public void CommitMessage(GoogleMessageWorkItem workItem, IMessageHandle handle, LorvoNo.Connector.MessageProcessingResult result)
        {
        }

        #endregion

        public void SetupFinished()
        {
            
        }

        public bool SynchronizationIdle()
        {
            return true;
        }
    }
}
