/*
 * Acts as the Exchange side of a synchronization engine. It logs on through either a messaging-API
 * profile or Exchange Web Services, keeps one UserStoreTracker per registered user, and drives
 * their synchronization, housekeeping and an optional round-robin ICS scheduler thread. Incoming
 * task, appointment and contact messages arrive through PostMessage, which dispatches on message
 * type to a handler. Each handler finds the user's tracker and folder, applies a date-window
 * filter, and creates, updates or deletes the Exchange item. It then writes the item's id back
 * into the message's ExternalId and updates the folder's message state. RegisterEngine has to run
 * before any backend error can occur, and Login must precede Initialize, RegisterUser and Start,
 * because all of them use the session Login creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvoNo.Connector;
using System.Threading;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Connector.Messages;

using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using LorvoNo.Connector.Exchange.Proxy.Factory;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using CalbeNia.Journalling;
using LorvoNo.Connector.Agents.Exchange.MessageState;
using LorvoNo.Connector.Agents.Exchange.Notification;

namespace LorvoNo.Connector.Agents.Exchange
{
	/// <summary>
	/// Implements the agent, service-control and catalog interfaces in one object; the Catalog
	/// property returns this same instance.
	/// </summary>
	public class DataAgent : IDataAgent, IServiceControllable, IMessageCatalog
	{
		private long agentId;
		protected bool runAsService;
		private List<FolderSynchronizer> folders = new List<FolderSynchronizer>();
		private IExchangeSession backend;
		private IMessageStateManager stateManager = new LorvoNo.Connector.Agents.Exchange.MessageState.MessageStateManager(true);
		private Connection connection;
		/// <summary>
		/// Holds one tracker per successfully registered user. Handlers read it through
		/// FindUserStore, and Synchronize, StartHousekeeping, Start, SynchronizationIdle and the
		/// ICS scheduler thread all walk it.
		/// </summary>
		private List<UserStoreTracker> userStores = new List<UserStoreTracker>();
		private MessageInitializeDelegate messageInitializer;
		private Engine engine;
		private GetMessageStatesDelegate getMessageStatesDelegate;
		private NotificationServiceManager notifier;
		/// <summary>
		/// Filled only by the profile overload of Login so that ProfileName and ProfilePassword can
		/// hand the values out; the EWS overload leaves both unchanged.
		/// </summary>
		private string profileName;
		private string profilePassword;

		public long AgentId
		{
			get
			{
				return agentId;
			}
			set
			{
				agentId = value;
			}
		}
	
		public int ServerId { get; set; }

		public string Name
		{
			get
			{
				return "Exchange Data Agent";
			}
		}

		public string Description
		{
			get
			{
				return "Exchange Data Agent (ICS, AdviseSink)";
			}
		}

		public bool RunAsService
		{
			get
			{
				return runAsService;
			}
			set
			{
				runAsService = value;
			}
		}

		public IMessageCatalog Catalog
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Subscribers are kept in messageInitializer and invoked through FireMessageInitializer.
		/// </summary>
		public event MessageInitializeDelegate MessageInitialize
		{
			add
			{
				messageInitializer += value;
			}
			remove
			{
				messageInitializer -= value;
			}
		}

		public IMessageStateManager StateManager
		{
			get
			{
				return stateManager;
			}
			set
			{
				stateManager = value;
			}
		}

		public GetMessageStatesDelegate GetMessageStates
		{
			get
			{
				return getMessageStatesDelegate;
			}
			set
			{
				getMessageStatesDelegate = value;
			}
		}

		private IJournalSource journalSource;

		public IJournalSource JournalSource
		{
			get
			{
				return journalSource;
			}
		}

		/// <summary>
		/// Both helpers receive this agent. The journal source only takes part in journalling once
		/// RegisterEngine registers it with the engine's queue journal.
		/// </summary>
		public DataAgent() 
		{
			notifier = new NotificationServiceManager(this);
			journalSource = new ExchangeMessageWorkItemJournalSource(this);
		}

		public DataAgent(bool runAsService)
			:this()
		{
			this.runAsService = runAsService;
		}

		/// <summary>
		/// Backend_FatalError reports through the Engine property, which stays null until this
		/// call, so this must run before a backend can raise FatalError. The journal source is
		/// registered only when the engine's queue has a journal.
		/// </summary>
		public void RegisterEngine(Engine engine)
		{
			this.engine = engine;

			engine.ThreadState += new EngineThreadStateDelegate(Engine_ThreadState);

			if (engine.Queue.Journal != null)
			{
				engine.Queue.Journal.RegisterSource(journalSource);
			}
		}

		public void RegisterConnection(Connection connection)
		{
			this.connection = connection;
		}

		internal IExchangeSession Backend
		{
			get
			{
				return backend;
			}
		}

		internal Engine Engine
		{
			get
			{
				return engine;
			}
		}

		internal Connection Connection
		{
			get
			{
				return connection;
			}
		}
		
		internal string ProfileName
		{
			get
			{
				return profileName;
			}
		}

		internal string ProfilePassword
		{
			get
			{
				return profilePassword;
			}
		}

		/// <summary>
		/// Picks the folder by exact type equality with the three message interfaces, so any other
		/// Type, including a concrete message class, yields null. The user id must belong to a
		/// registered tracker, because its Session is used without a null check.
		/// </summary>
		public string GetEntryId(int userId, Type messageType, IMessageId id)
		{
			UserStoreTracker user = this.FindUserStore(userId);
			if (messageType == typeof(IAppointmentMessage))
				return user.Session.ResolveAsEntryId(FolderType.Calendar, id);
			else if (messageType == typeof(ITaskMessage))
				return user.Session.ResolveAsEntryId(FolderType.Task, id);
			else if (messageType == typeof(IContactMessage))
				return user.Session.ResolveAsEntryId(FolderType.Contact, id);
			else return null;
		}


		/// <summary>
		/// Stores the profile credentials, builds a messaging-API session and hooks FatalError
		/// before Logon, so errors raised during logon already reach the engine. It returns true
		/// whenever Logon returns, so the result carries no failure information.
		/// </summary>
		public bool Login(string profileName, string profilePassword)
		{
			this.profileName = profileName;
			this.profilePassword = profilePassword;
            backend = ExchangeProxyFactory.CreateMessagingApiSession(profileName, profilePassword, this.runAsService);
			backend.FatalError += new EventHandler<UnhandledExceptionEventArgs>(Backend_FatalError);
			backend.Logon();
			return true;
		}

		/// <summary>
		/// Reads UseStreamingSubscriptions, PullTimerPeriod and ForceHtmlBody at call time, so they
		/// must be set beforehand. A null ForceHtmlBody is passed as false and an unset
		/// PullTimerPeriod as TimeSpan.Zero. EwsMode is not set here; the caller sets it separately
		/// so that RegisterUser omits the store id.
		/// </summary>
		public bool Login(string url, string username, string password, string domain, bool useDelegation, bool useBackOffStrategy, int maxConcurrency, TimeZoneInfo customTimeZone)
		{
			backend = ExchangeProxyFactory.CreateExchangeWebServicesSession(false, url, null, username, password, domain, true, useDelegation, useBackOffStrategy, maxConcurrency, null, UseStreamingSubscriptions, this.PullTimerPeriod, this.ForceHtmlBody.GetValueOrDefault(), customTimeZone);
			backend.FatalError += new EventHandler<UnhandledExceptionEventArgs>(Backend_FatalError);
			backend.Logon();
			return true;
		}

        /// <summary>
        /// Read only by RegisterUser: when true, no external account id is passed to
        /// OpenUserSession.
        /// </summary>
        public bool EwsMode
        {
            get;
            set;
        }

		public bool UseStreamingSubscriptions
		{
				get;
				set;
		}

		public TimeSpan PullTimerPeriod
		{
				get;
				set;
		}

		void Backend_FatalError(object sender, UnhandledExceptionEventArgs e)
		{
			// Fatal error is raised from Exchange. The session needs to fire a notification to the Engine.
			this.Engine.NotifyFatalError((Exception)e.ExceptionObject);
		}
		public void Engine_ThreadState(Engine engine, EngineThreadState state)
		{
			switch (state)
			{
				case EngineThreadState.Stopping:
					break;
			}
		}

		/// <summary>
		/// Delegates to the backend session, so Login has to come first.
		/// </summary>
		public void Initialize()
		{
			this.backend.InitializeRoot();
		}

		/// <summary>
		/// Calls each tracker's Synchronize in registration order.
		/// </summary>
		public void Synchronize()
		{
			foreach (var user in this.userStores)
			{
				user.Synchronize();
			}
		}

        /// <summary>
        /// Every tracker receives the same last-run time.
        /// </summary>
        public void StartHousekeeping(DateTime utcLastRun)
        {
            foreach (var user in this.userStores)
                user.StartHousekeeping(utcLastRun);
        }


		/// <summary>
		/// Returns false at the first busy tracker. With no registered users it returns true.
		/// </summary>
		public bool SynchronizationIdle()
		{
			foreach (var user in this.userStores)
			{
				if (user.SynchronizationIdle() == false) return false;
			}
			return true;
		}

		private Thread sessionHealthMonitorThread;
		private EntryId sessionHealthFolderId;

		/// <summary>
		/// Trackers are started before the backend's Startup. The scheduler thread is created only
		/// if IcsTrackingOnly was set before this call, and it is a background thread, so it does
		/// not keep the process alive on its own.
		/// </summary>
		public void Start()
		{
			foreach (var user in this.userStores)
			{
				user.Start();
			}
			this.backend.Startup();
			if (icsTrackingOnly)
			{
				icsScheduler = new Thread(IcsScheduler);
				icsScheduler.IsBackground = true;
				icsScheduler.Start();
			}
		}

		public void Stop()
		{
		}

		private bool icsTrackingOnly = false;
		/// <summary>
		/// Pause taken after each user the scheduler actually synchronized. It is 3 seconds unless
		/// IcsSchedulerDelay is changed before Start.
		/// </summary>
		private TimeSpan icsSchedulerDelay = TimeSpan.FromSeconds(3);
		private Thread icsScheduler;
		/// <summary>
		/// Every write to Exchange (Save, DeleteException, UpdateException, DeleteMessage) is
		/// guarded by this flag. While it is true, the write calls are skipped but the rest of each
		/// handler still runs.
		/// </summary>
		private bool isReadOnly = false;

		public bool IcsTrackingOnly
		{
			get
			{
				return icsTrackingOnly;
			}
			set
			{
				icsTrackingOnly = value;
			}
		}

		public TimeSpan IcsSchedulerDelay
		{
			get
			{
				return icsSchedulerDelay;
			}
			set
			{
				icsSchedulerDelay = value;
			}
		}

		/// <summary>
		/// Round-robin over userStores. The index wraps with modulo, so with at least one user the
		/// loop never ends; with three users it visits 0, 1, 2, 0, 1 and so on. With an empty list
		/// the condition fails at once and the thread exits. Count is read on every pass, so the
		/// wrap point follows the current list size.
		/// </summary>
		protected void IcsScheduler()
		{
			for (int i = 0; i < userStores.Count; i = ((i + 1) % userStores.Count))
			{
				UserStoreTracker user = userStores[i];

				bool userHasBeenSynchronized;
				IcsSchedulerSynchronizeUser(user, out userHasBeenSynchronized);

				// The pause follows only users that were scheduled. Users without active folders
				// are passed over without waiting.
				if (userHasBeenSynchronized)
				{
					// An exception from Sleep, such as an interrupt, is swallowed so the loop
					// keeps running.
					try
					{
						Thread.Sleep(this.IcsSchedulerDelay);
					}
					catch { }
				}
			}
		}
		
		/// <summary>
		/// Reports true as soon as the user has active folders, even if the run then throws. The
		/// exception is logged and not rethrown, so one failing user does not stop the round-robin.
		/// Users without active folders leave the flag false and are not touched.
		/// </summary>
		private void IcsSchedulerSynchronizeUser(UserStoreTracker user, out bool userHasBeenSynchronized)
		{
			userHasBeenSynchronized = false;
			if (user.HasActiveFolders)
			{
                try
                {
					Logger.Log(Logger.Level.Debug, "IcsScheduler", "Scheduling user: " + user.Config.ToString());
					userHasBeenSynchronized = true;
				
					// Blocks the scheduler thread until the tracker's run completes, so users are
					// synchronized one at a time.
					user.SynchronizeAndWaitForCompletion();

					Logger.Log(Logger.Level.Debug, "IcsScheduler", "Request completed for user: " + user.Config.ToString());
				}
				catch (Exception ex)
				{
					Logger.Log(Logger.Level.Error, "IcsScheduler", "Unable to schedule ics run for user: " 
						+ user.Config.ToString() + " error: "+ ex.ToString());
				}
			}
		}

		/// <summary>
		/// Works on a single occurrence of a series, identified by RecurrenceOriginalDate, which
		/// must be present on the message. On delete the occurrence is dropped. Otherwise an
		/// existing exception for that date is reused, or a new one is created from the message's
		/// start and end. The caller saves the series afterwards.
		/// </summary>
		private void UpdateRecurringAppointment(UserStoreTracker user, IExchangeAppointment appointment, IAppointmentMessage message, bool delete)
		{
			DateTime dateTime = message.RecurrenceOriginalDate.Value.DateTime;

			Log(Logger.Level.Debug, "UpdateRecurringAppointment", "Original instance date: " + dateTime);

			if (!this.isReadOnly)
			{
				if (delete)
				{
					appointment.DeleteException(dateTime);
					Log(Logger.Level.Info, "UpdateRecurrenceAppointment", "Delete appointment instance: " + dateTime);
				}
				else
				{
					IExchangeAppointmentException exception = appointment.FindException(dateTime);

					DateTime newStart = message.Start.Value.DateTime;
					DateTime newEnd = message.End.Value.DateTime;
			
					if (exception == null)
					{
						exception = appointment.CreateException(dateTime, newStart, newEnd);
					}

					// The exception is filled first, and only then does UpdateException write it
					// into the series with the new times.
					UpdateAppointment(exception, message, user);
					appointment.UpdateException(exception, dateTime, newStart, newEnd);
				}
			}
		}

		/// <summary>
		/// Copies each field the message marks as available onto the Exchange item; unavailable
		/// fields leave the item as it is. Two values are set regardless: Subject falls back to the
		/// body text, and SkipReminder always follows the user's configuration. Start and End are
		/// converted to UTC, and all-day events are first normalised to whole days.
		/// </summary>
		private void UpdateAppointment(IExchangeAppointment appointment, IAppointmentMessage message, UserStoreTracker user)
		{
			if (Field.IsAvailable(message.Body))
				appointment.Body = message.Body.Value.String;
			
			if (Field.IsAvailable(message.Subject))
				appointment.Subject = message.Subject.Value.String;
			else
			{
				// With no subject available, the trimmed body text becomes the subject. A null or
				// empty body is assigned unchanged.
				string subject = message.Body.Value.String;
				if (!string.IsNullOrEmpty(subject))
					subject = subject.Trim();
				appointment.Subject = subject;
			}
			
			if (Field.IsAvailable(message.Categories))
			{
				string[] categories = null;
				string messageCategory = message.Categories.Value.String;
                try
                {
                    // A failure while reading the current categories is ignored and treated as
                    // none, so the message's category is still written.
                    categories = appointment.Categories;
                }
                catch { }

				// The category is added only if no existing entry matches it case-insensitively.
				// Example: existing Work with message work leaves the list as it is, while message
				// Sales gives Work, Sales.
				if (categories == null || Array.Find(categories, x => string.Compare(x, messageCategory, true) == 0) == null)
				{
					List<string> tmp = new List<string>();
					if (categories != null)
						tmp.AddRange(categories);
					tmp.Add(messageCategory);
					appointment.Categories = tmp.ToArray();
				}
			}

			if (Field.IsAvailable(message.Location))
				appointment.Location = message.Location.Value.String;
			
			// DateTime.Now is the fallback when Start or End is missing. In that case the property
			// is not assigned below, but the all-day duration and the reminder times still use the
			// fallback.
			DateTime startDateTime = DateTime.Now;
			DateTime endDateTime = DateTime.Now;
			
			if (Field.IsAvailable(message.Start))
				startDateTime = message.Start.Value.DateTime;
			if (Field.IsAvailable(message.End))
				endDateTime = message.End.Value.DateTime;
			
			// ToUniversalTime treats Local and Unspecified values as local time and leaves Utc
			// values unchanged, so the result depends on the Kind of the message's values.
			DateTime pstStart = startDateTime.ToUniversalTime();
			DateTime pstEnd = endDateTime.ToUniversalTime();

			if (Field.IsAvailable(message.AllDayEvent))
			{
				appointment.AllDayEvent = message.AllDayEvent.Value.Bool;
				// Example: a start at 14:30 and an end at 15:00 on the same day become local
				// midnight of that day and local midnight of the next day, so Duration comes out
				// as 1440 minutes once both are in UTC.
				if (message.AllDayEvent.Value.Bool)
				{
					// Generate all day event for local timezone.

					// This is the date into which the start date needs to be normalized
					pstStart = new DateTime(startDateTime.Year, startDateTime.Month, startDateTime.Day, 0, 0, 0, DateTimeKind.Local);
					
					// The end has to be + 1 day, otherwise the calendar will show an event that runs from midnight to midnight: same day
					pstEnd = new DateTime(endDateTime.Year, endDateTime.Month, endDateTime.Day, 0, 0, 0, DateTimeKind.Local).AddDays(1);
					
					//if a time zone override has been set, we need to interpret the dates as that time zone, and then convert them to our local time zone
					if (!string.IsNullOrWhiteSpace(user.Config.ExtraSettings.ExchangeTimeZoneId))
					{
						// The local midnight is relabelled Unspecified so that ConvertTimeToUtc
						// reads it as wall-clock time in the configured zone. For instance,
						// midnight in a zone at UTC+2 becomes 22:00 UTC on the previous day. The
						// result has kind Utc, so the ToUniversalTime calls below leave it
						// unchanged. An unknown zone id makes FindSystemTimeZoneById throw.
						pstStart = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(pstStart, DateTimeKind.Unspecified), TimeZoneInfo.FindSystemTimeZoneById(user.Config.ExtraSettings.ExchangeTimeZoneId));
						pstEnd = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(pstEnd, DateTimeKind.Unspecified), TimeZoneInfo.FindSystemTimeZoneById(user.Config.ExtraSettings.ExchangeTimeZoneId));
					}

					//normalize the UTC times to PST (PST=Exchange server timezone, so we can store stuff PST, which is required for EWS and avoids
					//lots of other weirdness with other API's... hence "pstStart" and "pstEnd" naming)
					pstStart = pstStart.ToUniversalTime();
					pstEnd = pstEnd.ToUniversalTime();

					// The cast drops any fractional minutes.
					appointment.Duration = (int)(pstEnd - pstStart).TotalMinutes;
				}
			}
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Start))
				appointment.Start = pstStart;
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.End))
				appointment.End = pstEnd;

			// When the user's configuration disables alarms, no reminder field from the message is
			// applied at all.
			bool reminderDisabled = user.Config.SuperOfficeSIXSettings.NoSuperOfficeAlarm;
			appointment.SkipReminder = reminderDisabled;
			
			if (!reminderDisabled && Field.IsAvailable(message.ReminderSet))
			{
				appointment.ReminderSet = message.ReminderSet.Value.Bool;
				if (message.ReminderSet.Value.Bool)
				{
					// Both reminder times are set to the start in UTC. The lead time comes from
					// ReminderMinutesBeforeStart below.
					appointment.ReminderSignalTime = pstStart;
					appointment.ReminderTime = pstStart;
				}
			}
			if (!reminderDisabled && LorvoNo.Connector.Plumbing.Field.IsAvailable(message.ReminderMinutesBeforeStart))
				appointment.ReminderMinutesBeforeStart = (int)message.ReminderMinutesBeforeStart.Value.Integer;
			
			// With SyncAppointmentsAsPrivate on, sensitivity changes only on items whose origin
			// custom field is nonzero. The handlers set that field to 1 on items they add, and
			// every other item keeps its sensitivity. With the setting off, the message flag maps
			// straight to Private or Normal.
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Sensitivity))
				if (user.Config.ExternalSettings.SyncAppointmentsAsPrivate)
				{
					int origin = appointment.GetCustomField("OriginalFromSuperOffice");
					if (origin != 0)
						appointment.Sensitivity = message.Sensitivity.Value.Bool ? Sensitivity.Private : Sensitivity.Normal;
				}
				else
					appointment.Sensitivity = message.Sensitivity.Value.Bool ? Sensitivity.Private : Sensitivity.Normal;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.BusyStatus))
				appointment.BusyStatus = (int)message.BusyStatus.Value.Integer;
			
			// ContactId, PersonId and SubjectIsGenerated are stored as integer custom fields. The
			// integers are narrowed to int, and the boolean is stored as 1 or 0.
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.ContactId))
				appointment.SetCustomField("ContactId", (int)message.ContactId.Value.Integer);
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.PersonId))
				appointment.SetCustomField("PersonId", (int)message.PersonId.Value.Integer);

			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.SubjectIsGenerated))
				appointment.SetCustomField("SubjectIsGenerated", message.SubjectIsGenerated.Value.Bool ? 1 : 0);
		}

		/// <summary>
		/// Drops the time of day. The constructor yields kind Unspecified, which ToUniversalTime
		/// later treats as local. Example: 17:45 on some day becomes 00:00 of the same day.
		/// </summary>
		protected DateTime GetDateOnlyLocalTime(DateTime value)
		{
			return new DateTime(value.Year, value.Month, value.Day);
		}

		/// <summary>
		/// Follows the same copy pattern as UpdateAppointment, but tasks keep only dates: start and
		/// end are cut to midnight. When a zone is configured, both are recomputed from the message
		/// values read as UTC. The reminder is placed at 08:00 on the start date.
		/// </summary>
		private void UpdateTask(IExchangeTask task, ITaskMessage message, UserStoreTracker user)
		{
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Subject))
				task.Subject = message.Subject.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Body))
				task.Body = message.Body.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Categories))
			{
				string[] categories = null;
				string messageCategory = message.Categories.Value.String;

                try
                {
                    categories = task.Categories;
                }
                catch { }

				if (categories == null || Array.Find(categories, x => string.Compare(x, messageCategory, true) == 0) == null)
				{
					List<string> tmp = new List<string>();
					if (categories != null)
						tmp.AddRange(categories);
					tmp.Add(messageCategory);
					task.Categories = tmp.ToArray();
				}
			}
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Sensitivity))
				if (user.Config.ExternalSettings.SyncAppointmentsAsPrivate)
				{
					int origin = task.GetCustomField("OriginalFromSuperOffice");
					if (origin != 0)
						task.Sensitivity = message.Sensitivity.Value.Bool ? Sensitivity.Private : Sensitivity.Normal;
				}
				else
					task.Sensitivity = message.Sensitivity.Value.Bool ? Sensitivity.Private : Sensitivity.Normal;
			
			DateTime startDateTime = DateTime.Now;
			DateTime endDateTime = DateTime.Now;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Start))
			{
				startDateTime = message.Start.Value.DateTime;
				task.Start = GetDateOnlyLocalTime(startDateTime);
			}
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.End))
			{
				endDateTime = message.End.Value.DateTime;
				task.End = GetDateOnlyLocalTime(endDateTime);
			}

			//if a time zone override has been set, we need to interpret the dates as that time zone, not from UTC
			if (!string.IsNullOrWhiteSpace(user.Config.ExtraSettings.ExchangeTimeZoneId))
			{
				// Example: a start of 23:30 UTC with a zone at UTC+2 becomes 01:30 the next day,
				// so the task date is one day later than the UTC date.
				var startDate = TimeZoneInfo.ConvertTimeFromUtc(message.Start.Value.DateTime, TimeZoneInfo.FindSystemTimeZoneById(user.Config.ExtraSettings.ExchangeTimeZoneId));
				var endDate = TimeZoneInfo.ConvertTimeFromUtc(message.End.Value.DateTime, TimeZoneInfo.FindSystemTimeZoneById(user.Config.ExtraSettings.ExchangeTimeZoneId));

				startDateTime = startDate;
				endDateTime = endDate;

				task.Start = GetDateOnlyLocalTime(startDateTime);
				task.End = GetDateOnlyLocalTime(endDateTime);
			}

			bool reminderDisabled = user.Config.SuperOfficeSIXSettings.NoSuperOfficeAlarm;
			task.SkipReminder = reminderDisabled;
			
			if (!reminderDisabled && Field.IsAvailable(message.ReminderSet))
			{
				task.ReminderSet = message.ReminderSet.Value.Bool;
				if (message.ReminderSet.Value.Bool)
				{
					// Example: a task starting at any hour of a day gets its reminder at 08:00
					// local time that day, converted to UTC. If Start is missing, the fallback is
					// today's date.
					DateTime dt = GetDateOnlyLocalTime(startDateTime).AddHours(8).ToUniversalTime();
					task.ReminderSignalTime = dt;
					task.ReminderTime = dt;
				}
			}
			if (!reminderDisabled & LorvoNo.Connector.Plumbing.Field.IsAvailable(message.ReminderMinutesBeforeStart))
				task.ReminderMinutesBeforeStart = (int)message.ReminderMinutesBeforeStart.Value.Integer;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.ContactId))
				task.SetCustomField("ContactId", (int)message.ContactId.Value.Integer);
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.PersonId))
				task.SetCustomField("PersonId", (int)message.PersonId.Value.Integer);

			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Completed))
				task.Completed = message.Completed.Value.Bool;
			
		}

		/// <summary>
		/// Null passes through unchanged; any other value loses leading and trailing whitespace.
		/// </summary>
		protected string TrimString(string value)
		{
			if (value == null) return value;
			return value.Trim();
		}

		/// <summary>
		/// Copies the available contact fields. BusinessAddressStreet and HomeAddressStreet are
		/// always assigned, so a message with none of their parts clears them to an empty string.
		/// </summary>
		private void UpdateContact(IExchangeContact contact, IContactMessage message)
		{
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.FileAsName))
				contact.FileUnderName = message.FileAsName.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.CompanyName))
				contact.CompanyName = message.CompanyName.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Department))
				contact.Department = message.Department.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.BusinessAddressCountry))
				contact.BusinessAddressCountry = message.BusinessAddressCountry.Value.String;
			
			// Street, Street2, Street3 and County are joined into one multi-line value. Empty
			// parts are skipped, and a separator goes only between non-empty parts. The first part
			// is used as given, while the others are trimmed. Example: Main St 1, a padded Suite
			// 4, an empty Street3 and North give three lines: Main St 1, Suite 4, North, separated
			// by the platform newline.
			string businessAddressStreet = string.Empty;
			if (Field.IsAvailable(message.BusinessAddressStreet))
				businessAddressStreet = message.BusinessAddressStreet.Value.String;

			if (Field.IsAvailable(message.BusinessAddressStreet2))
			{
				string street2 = TrimString(message.BusinessAddressStreet2.Value.String);
				if (!string.IsNullOrEmpty(street2))
				{
					if (!string.IsNullOrEmpty(businessAddressStreet))
						businessAddressStreet += Environment.NewLine;
					businessAddressStreet += street2;
				}
			}

			if (Field.IsAvailable(message.BusinessAddressStreet3))
			{
				string street3 = TrimString(message.BusinessAddressStreet3.Value.String);
				if (!string.IsNullOrEmpty(street3))
				{
					if (!string.IsNullOrEmpty(businessAddressStreet))
						businessAddressStreet += Environment.NewLine;
					businessAddressStreet += street3;
				}
			}

			if (Field.IsAvailable(message.BusinessAddressCounty))
			{
				string businessCounty = TrimString(message.BusinessAddressCounty.Value.String);
				if (!string.IsNullOrEmpty(businessCounty))
				{
					if (!string.IsNullOrEmpty(businessAddressStreet))
						businessAddressStreet += Environment.NewLine;
					businessAddressStreet += businessCounty;
				}
			}
			contact.BusinessAddressStreet = businessAddressStreet;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.BusinessAddressCity))
				contact.BusinessAddressCity = message.BusinessAddressCity.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.BusinessAddressState))
				contact.BusinessAddressState = message.BusinessAddressState.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.BusinessAddressPostalCode))
				contact.BusinessAddressPostalCode = message.BusinessAddressPostalCode.Value.String;
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.BusinessHomePage))
				contact.BusinessHomePage = message.BusinessHomePage.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.BusinessTelephoneNumber))
				contact.BusinessTelephoneNumber = message.BusinessTelephoneNumber.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.BusinessFaxNumber))
				contact.BusinessFaxNumber = message.BusinessFaxNumber.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.HomeAddressCountry))
				contact.HomeAddressCountry = message.HomeAddressCountry.Value.String;
			
			// Built the same way as the business street, except that the extra parts are not
			// trimmed and the separator is always \r\n.
			string homeAddressStreet = string.Empty;
			if (Field.IsAvailable(message.HomeAddressStreet))
				homeAddressStreet = message.HomeAddressStreet.Value.String;

			if (Field.IsAvailable(message.HomeAddressStreet2))
			{
				string street = message.HomeAddressStreet2.Value.String;
				if (!string.IsNullOrEmpty(street))
				{
					if (!string.IsNullOrEmpty(homeAddressStreet))
						homeAddressStreet += "\r\n";
					homeAddressStreet += street;
				}
			}

			if (Field.IsAvailable(message.HomeAddressStreet3))
			{
				string street = message.HomeAddressStreet3.Value.String;
				if (!string.IsNullOrEmpty(street))
				{
					if (!string.IsNullOrEmpty(homeAddressStreet))
						homeAddressStreet += "\r\n";
					homeAddressStreet += street;
				}
			}

			if (Field.IsAvailable(message.HomeAddressCounty))
			{
				string county = message.HomeAddressCounty.Value.String;
				if (!string.IsNullOrEmpty(county))
				{
					if (!string.IsNullOrEmpty(homeAddressStreet))
						homeAddressStreet += "\r\n";
					homeAddressStreet += county;
				}
			}
			contact.HomeAddressStreet = homeAddressStreet;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.HomeAddressCity))
				contact.HomeAddressCity = message.HomeAddressCity.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.HomeAddressState))
				contact.HomeAddressState = message.HomeAddressState.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.HomeAddressPostalCode))
				contact.HomeAddressPostalCode = message.HomeAddressPostalCode.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Title))
				contact.Title = message.Title.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.FirstName))
				contact.FirstName = message.FirstName.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.JobTitle))
				contact.JobTitle = message.JobTitle.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.MiddleName))
				contact.MiddleName = message.MiddleName.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.LastName))
                contact.LastName = message.LastName.Value.String;

            if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.HomeTelephoneNumber))
            {
                contact.HomeTelephoneNumber = message.HomeTelephoneNumber.Value.String;
            }

            if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.MobileTelephoneNumber))
            {
                contact.MobileTelephoneNumber = message.MobileTelephoneNumber.Value.String;
            }

            if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.PagerNumber))
				contact.PagerNumber = message.PagerNumber.Value.String;

			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.HomeFaxNumber))
                contact.HomeFaxNumber = message.HomeFaxNumber.Value.String;
            if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Business2TelephoneNumber))
                contact.Business2TelephoneNumber = message.Business2TelephoneNumber.Value.String;
            
            if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Email1Address))
            {
                contact.Email1Address = message.Email1Address.Value.String;

            }
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Email1DisplayName))
				contact.Email1DisplayName = message.Email1DisplayName.Value.String;

			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Email2Address))
			{
				contact.Email2Address = message.Email2Address.Value.String;
			}
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Email2DisplayName))
				contact.Email2DisplayName = message.Email2DisplayName.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Email3Address))
			{
				contact.Email3Address = message.Email3Address.Value.String;
			}
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Email3DisplayName))
				contact.Email3DisplayName = message.Email3DisplayName.Value.String;
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.PersonImage))
			{
				contact.PersonImage = message.PersonImage.Value.GetValue<byte[]>();
			}
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Categories))
			{
				string[] categories = null;
				string messageCategory = message.Categories.Value.String;
                try
                {
                    categories = contact.Categories;
                }
                catch { }

				if (categories == null || Array.Find(categories, x => string.Compare(x, messageCategory, true) == 0) == null)
				{
					List<string> tmp = new List<string>();
					if (categories != null)
						tmp.AddRange(categories);
					tmp.Add(messageCategory);
					contact.Categories = tmp.ToArray();
				}
			}
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.Birthday))
			{
				DateTime timestamp = message.Birthday.Value.DateTime;
				// A default DateTime counts as no birthday and leaves the contact's birthday
				// untouched.
				if (timestamp != default(DateTime))
					//if Exchange is operating in a different timezone offset than local,
					//the timeconversion of the birthday may cause an offset by a day (displaying one day earlier).
					//Therefore converting explicitly to universal time. Using this conversion consistently fixes
					//this issue.
					contact.BirthDay = timestamp.ToUniversalTime();
			}
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.ContactId))
				contact.SetCustomField("ContactId", (int)message.ContactId.Value.Integer);
			
			if (LorvoNo.Connector.Plumbing.Field.IsAvailable(message.PersonId))
				contact.SetCustomField("PersonId", (int)message.PersonId.Value.Integer);
		}

		/// <summary>
		/// Applies a task message to the user's Task folder. Error means the message cannot be
		/// applied (no source user, unknown user, no task folder, no external id, unknown action).
		/// Retry means an Exchange create, resolve or open failed and might succeed later. Skip
		/// means the task lies outside the user's date window.
		/// </summary>
		public MessageProcessingResult HandleTaskMessage(ITaskMessage message, MessageAction action)
		{
			if (!Field.IsAvailable(message.SourceUser))
			{
				Log(Logger.Level.Error, "HandleTask", "Task message has no source user, dropping message");
				return MessageProcessingResult.Error;
			}

			UserStoreTracker user = this.FindUserStore((int)message.SourceUser.Value.Integer);
			if (user == null)
			{
				Log(Logger.Level.Info, "HandleTask", "Unable to locate source user of appointment, dropping message");
				return MessageProcessingResult.Error;
			}
			FolderSynchronizer folder = user.GetFolder(FolderType.Task);
			if (folder == null)
			{
				Log(Logger.Level.Info, "HandleTask", "Unable to locate task folder for user, dropping message");
				return MessageProcessingResult.Error;
			}

			if (action != MessageAction.Removed)
			{
				DateTime now = DateTime.Now;
				DateTime minDate, maxDate;

				// The window comes from the user's follow-up settings and is converted to UTC to
				// match the message times. Removals are not filtered.
				CalculateDateRange(user.Config, now, out minDate, out maxDate);

				minDate = minDate.ToUniversalTime();
				maxDate = maxDate.ToUniversalTime();

				// Entries whose start or end is DateTime.MinValue bypass the window. A task is
				// skipped only when both ends fall before minDate, or both at or after maxDate, so
				// one that straddles a boundary is kept.
				if (message.Start.Value.DateTime != DateTime.MinValue && message.End.Value.DateTime != DateTime.MinValue)
				{
					if (message.Start.Value.DateTime < minDate && message.End.Value.DateTime < minDate)
					{
						Log(Logger.Level.Info, "HandleApp",
							"Exchange Message falls outside date range: " + message.Start.Value.DateTime
							+ " minimum date: " + minDate);
						return MessageProcessingResult.Skip;
					}
					if (message.Start.Value.DateTime >= maxDate && message.End.Value.DateTime >= maxDate)
					{
						Log(Logger.Level.Info, "HandleApp",
							"Exchange Message falls outside date range: " + message.End.Value.DateTime
							+ " maximum date: " + maxDate);
						return MessageProcessingResult.Skip;
					}
				}
			}

			switch (action)
			{
				case MessageAction.Added:
					IExchangeTask task = user.Session.
						CreateMessage<IExchangeTask>(FolderType.Task);

					if (task == null)
					{
						Log(Logger.Level.Error, "HandleTask", "Unable to create task message in mapi");
						return MessageProcessingResult.Retry;
					}

					this.UpdateTask(task, message, user);
					// The task's ExternalId and its origin marker are set before the save, so both
					// are stored with it.
					task.ExternalId = (int)message.Id.Value.Integer;
					task.SetCustomField("OriginalFromSuperOffice", 1);

					if (!this.isReadOnly)
						task.Save();
					// Reading the entry id also checks that the save took effect. If it still
					// fails after SafeRetrieveEntryId's retries, Retry asks for the message to be
					// processed again.
					ExchangeId taskId = this.SafeRetrieveEntryId(task);
					if (taskId == null)
					{
						Log(Logger.Level.Error, "HandleTask", "Unable to retrieve entry id of message! Regarding it as not saved");
						return MessageProcessingResult.Retry;
					}
					else
						Log(Logger.Level.Info, "HandleTask", "Added task with id: " + taskId.ToString());

					// The new MessageId is written back into the message so that later Modified
					// and Removed messages can resolve the item. When it is null, the literal
					// @ERROR@ is stored instead.
					IMessageId newMessageId = task.MessageId;
					if (newMessageId == null)
					{
						message.ExternalId.Value = new DataValue("@ERROR@");
					}
					else
					{
						message.ExternalId.Value = new DataValue(typeof(IMessageId), newMessageId);
						this.Log(Logger.Level.Info, "HandleTask", "Added task with key: " + newMessageId.ExtendedKey);
					}

					// UpdateMessageState uses the open item, so it runs before Dispose.
					folder.UpdateMessageState(task);
					task.Dispose();
					return MessageProcessingResult.Success;

				case MessageAction.Modified:
					IMessageId changedMessageId = this.GetMessageId(message.ExternalId);
					if (changedMessageId == null)
					{
						Log(Logger.Level.Info, "HandleTask", "No external id given.");
						return MessageProcessingResult.Error;
					}

					// Maps the stored message id to the current Exchange id. A null result gives
					// Retry rather than Error.
					ExchangeId changedTaskId = user.Session.Resolve(FolderType.Task, changedMessageId);
					if (changedTaskId == null)
					{
						Log(Logger.Level.Info, "HandleTask", "Unable to resolve external id");
						return MessageProcessingResult.Retry;
					}

					IExchangeTask changedTask = user.Session.
						OpenMessage<IExchangeTask>(FolderType.Task, changedTaskId, isDelete: false);

					if (changedTask == null)
					{
						Log(Logger.Level.Info, "HandleTask", "Unable to locate task: " + changedTaskId.ToString()
							+ ", dropping message");
						return MessageProcessingResult.Retry;
					}

					this.UpdateTask(changedTask, message, user);

					if (!this.isReadOnly)
						changedTask.Save();
					folder.UpdateMessageState(changedTask);
					changedTask.Dispose();
					return MessageProcessingResult.Success;

				case MessageAction.Removed:
					IMessageId deletedMessageId = this.GetMessageId(message.ExternalId);
					if (deletedMessageId == null)
					{
						Log(Logger.Level.Info, "HandleTask", "No external id given.");
						return MessageProcessingResult.Error;
					}

					ExchangeId deletedTaskId = user.Session.Resolve(FolderType.Task, deletedMessageId);
					if (deletedTaskId == null)
					{
						Log(Logger.Level.Info, "HandleTask", "Unable to resolve external id");
						return MessageProcessingResult.Retry;
					}

					// The folder tracker records the deletion with both ids before the store
					// delete is issued.
					user.GetFolder(FolderType.Task).TrackDeletion(deletedTaskId, deletedMessageId);
					if (!this.isReadOnly)
						user.Session.DeleteMessage(folder.Type, deletedTaskId);
					return MessageProcessingResult.Success;

				default:
					return MessageProcessingResult.Error;
			}
		}

		/// <summary>
		/// Linear search that returns the first tracker with the id, or null.
		/// </summary>
		public UserStoreTracker FindUserStore(int userId)
		{
			return this.userStores.Find(user => user.Id == userId);
		}

		/// <summary>
		/// Reading Id can throw right after a save. Each failure is logged and followed by a
		/// one-second sleep, for at most 20 tries, so a lasting failure returns null after about 20
		/// seconds. A successful read returns at once without sleeping.
		/// </summary>
		public ExchangeId SafeRetrieveEntryId(IExchangeMessage message)
		{
			for (int x = 0; x < 20; x++)
			{
				try
				{
					ExchangeId id = message.Id;
					return id;
				}
				catch
				{
					Log(Logger.Level.Info, "RetrieveEntryId", 
						"Unable to retrieve entry id from message! (try: " + (x + 1)+")\n");
				}
				Thread.Sleep(1000); // allow Exchange to catch up
			}
			return null;
		}

		/// <summary>
		/// Applies an appointment message to the user's Calendar folder, using the same result
		/// meanings and date window as HandleTaskMessage. Recurring series are handled per
		/// occurrence, and a removal is allowed to succeed when the calendar or the item is already
		/// gone.
		/// </summary>
		public MessageProcessingResult HandleAppointmentMessage(IAppointmentMessage message, MessageAction action)
		{
			if (!Field.IsAvailable(message.SourceUser))
			{
				Log(Logger.Level.Error, "HandleApp", "Appointment message has no source user, dropping message");
				return MessageProcessingResult.Error;
			}

			UserStoreTracker user = this.FindUserStore((int)message.SourceUser.Value.Integer);
			if (user == null)
			{
				Log(Logger.Level.Info, "HandleApp", "Unable to locate source user of appointment, dropping message");
				return MessageProcessingResult.Error;
			}
			var folder = user.GetFolder(FolderType.Calendar);
			if (folder == null)
			{
				Log(Logger.Level.Info, "HandleApp", "Unable to locate appointment folder, dropping message");
				// With no calendar folder, a removal is still reported as Success after ExternalId
				// is cleared to an empty MessageId. Adds and changes return Error.
				if (action == MessageAction.Removed)
				{
					message.ExternalId.Value = new DataValue(typeof(IMessageId), new MessageId(string.Empty, string.Empty));
					return MessageProcessingResult.Success;
				}
				else
					return MessageProcessingResult.Error;
			}

            if (action != MessageAction.Removed)
            {
                DateTime now = DateTime.Now;
                DateTime minDate, maxDate;

                CalculateDateRange(user.Config, now, out minDate, out maxDate);

                minDate = minDate.ToUniversalTime();
                maxDate = maxDate.ToUniversalTime();

                if (message.Start.Value.DateTime != DateTime.MinValue && message.End.Value.DateTime != DateTime.MinValue)
                {
					if (message.Start.Value.DateTime < minDate && message.End.Value.DateTime < minDate)
					{
						Log(Logger.Level.Info, "HandleApp", 
							"Exchange Message falls outside date range: " + message.Start.Value.DateTime
							+ " minimum date: " + minDate);
						return MessageProcessingResult.Skip;
					}
					if (message.Start.Value.DateTime >= maxDate && message.End.Value.DateTime >= maxDate)
					{
						Log(Logger.Level.Info, "HandleApp",
							"Exchange Message falls outside date range: " + message.End.Value.DateTime
							+ " maximum date: " + maxDate);
						return MessageProcessingResult.Skip;
					}
				}
            }


			switch (action)
			{
				case MessageAction.Added:
					IExchangeAppointment appointment = user.Session.
						CreateMessage<IExchangeAppointment>(FolderType.Calendar);

					if (appointment == null)
					{
						Log(Logger.Level.Error, "HandleAppointment", "Unable to create appointment message in MAPI");
						return MessageProcessingResult.Retry;
					}

					this.UpdateAppointment(appointment, message, user);
					// The origin marker is set to 1 before the save, so the sensitivity rule in
					// UpdateAppointment treats this item as one of its own on later changes.
					appointment.SetCustomField("OriginalFromSuperOffice", 1);

					if (!this.isReadOnly)
						appointment.Save();
					ExchangeId appointmentId = this.SafeRetrieveEntryId(appointment);
					if (appointmentId == null)
					{
						Log(Logger.Level.Error, "HandleAppointment", "Unable to retrieve entry id of message! Regarding it as not saved");
						return MessageProcessingResult.Retry;

					}
					else
						Log(Logger.Level.Info, "HandleAppointment", "Added appointment with id: " + appointmentId.ToString());


					IMessageId newMessageId = appointment.MessageId;
					if (newMessageId == null)
					{
						message.ExternalId.Value = new DataValue("@ERROR@");
					}
					else
					{
						message.ExternalId.Value = new DataValue(typeof(IMessageId), newMessageId);
						this.Log(Logger.Level.Info, "HandleAppointment", "Added appointment with key: " + newMessageId.ExtendedKey);
					}

					folder.UpdateMessageState(appointment);
					appointment.Dispose();
					return MessageProcessingResult.Success;

				case MessageAction.Modified:
					IMessageId changedMessageId = this.GetMessageId(message.ExternalId);
					if (changedMessageId == null)
					{
						Log(Logger.Level.Error, "HandleApp", "No external id given.");
						return MessageProcessingResult.Error;
					}

					ExchangeId changedAppointmentId = user.Session.Resolve(FolderType.Calendar, changedMessageId);
					if (changedAppointmentId == null)
					{
						Log(Logger.Level.Error, "HandleApp", "Unable to resolve external id");
						return MessageProcessingResult.Retry;
					}

					IExchangeAppointment changedAppointment = user.Session.
						OpenMessage<IExchangeAppointment>(FolderType.Calendar, changedAppointmentId, isDelete: false);

					if (changedAppointment == null)
					{
						Log(Logger.Level.Info, "HandleApp", "Unable to locate appointment: " + changedAppointmentId.ToString()
							+ ", dropping message");
						return MessageProcessingResult.Retry;
					}
					// A recurring item is not rewritten as a whole; only the occurrence named by
					// RecurrenceOriginalDate changes, and then the series is saved.
					if (changedAppointment.IsRecurring)
					{
						this.UpdateRecurringAppointment(user, changedAppointment, message, false);
					}
					else
						this.UpdateAppointment(changedAppointment, message, user);

					if (!this.isReadOnly)
						changedAppointment.Save();
					folder.UpdateMessageState(changedAppointment);
					changedAppointment.Dispose();
					return MessageProcessingResult.Success;

				case MessageAction.Removed:
					IMessageId deletedMessageId = this.GetMessageId(message.ExternalId);
					if (deletedMessageId == null)
					{
						Log(Logger.Level.Error, "HandleApp", "No external id given.");
						return MessageProcessingResult.Error;
					}

					ExchangeId deletedAppointmentId = user.Session.Resolve(FolderType.Calendar, deletedMessageId);
					if (deletedAppointmentId == null)
					{
						Log(Logger.Level.Error, "HandleApp", "Unable to resolve external id");
						return MessageProcessingResult.Retry;
					}

					IExchangeAppointment deletedAppointment = null;
					// An ApplicationException while opening means the item is taken as already
					// gone: ExternalId is cleared and the removal counts as Success. A null result
					// instead returns Retry.
					try
					{
						deletedAppointment = user.Session.
							OpenMessage<IExchangeAppointment>(FolderType.Calendar, deletedAppointmentId, isDelete: true);
						if (deletedAppointment == null)
						{
							Log(Logger.Level.Info, "HandleApp", "Unable to locate appointment: " + deletedAppointmentId.ToString()
								+ ", dropping message");
							return MessageProcessingResult.Retry;
						}
					}
					catch (ApplicationException)
					{
						message.ExternalId.Value = new DataValue(typeof(IMessageId), new MessageId(string.Empty, string.Empty));
						return MessageProcessingResult.Success;
					}

					// For a series, only the occurrence is deleted and the series is saved and
					// kept, so ExternalId is left pointing at it.
					if (deletedAppointment.IsRecurring)
					{
						this.UpdateRecurringAppointment(user, deletedAppointment, message, true);
						if (!this.isReadOnly)
							deletedAppointment.Save();
						folder.UpdateMessageState(deletedAppointment);
						deletedAppointment.Dispose();
					}
					else
					{
						// The item is released before the store delete, and ExternalId is then
						// cleared to an empty MessageId.
						deletedAppointment.Dispose();
						user.GetFolder(FolderType.Calendar).TrackDeletion(deletedAppointmentId, deletedMessageId);
						if (!this.isReadOnly)
							user.Session.DeleteMessage(folder.Type, deletedAppointmentId);
						message.ExternalId.Value = new DataValue(typeof(IMessageId), new MessageId(string.Empty, string.Empty));
					}
					return MessageProcessingResult.Success;
			}
			return MessageProcessingResult.Error;

		}

		/// <summary>
		/// Both bounds are at midnight, and the end bound is one day past DaysInFuture, so the last
		/// future day is covered in full. Example: DaysInPast 30 and DaysInFuture 60 give midnight
		/// 30 days ago and midnight 61 days ahead; callers skip items at or after the end bound.
		/// </summary>
		private void CalculateDateRange(UserConfig config, DateTime now, out DateTime startDate, out DateTime endDate)
		{
			now = now.Date;

			startDate = now.AddDays(-config.FollowUpSettings.DaysInPast);
			endDate = now.AddDays(config.FollowUpSettings.DaysInFuture + 1);
		}

		/// <summary>
		/// Returns null for a null field or a null value; otherwise the value is read as an
		/// IMessageId.
		/// </summary>
		protected IMessageId GetMessageId(IField field)
		{
			if (field == null) return null;
			IDataValue value = field.Value;

			if (value == null) return null;
			return value.GetValue<IMessageId>();
		}


		/// <summary>
		/// Every entry goes to the Logger under the fixed category ExchangeAgent, with the given
		/// minor tag.
		/// </summary>
		public void Log(Logger.Level level, string minor, string message)
		{
			Logger.Log(level, "ExchangeAgent", minor, message);
		}

		/// <summary>
		/// Applies a contact message to the user's Contact folder. Unlike tasks and appointments,
		/// contacts have no date window, no entry-id retry and no origin marker. An Added message
		/// may be turned into Modified when its contact already exists.
		/// </summary>
		public MessageProcessingResult HandleContactMessage(IContactMessage message, MessageAction action)
		{
			if (!LorvoNo.Connector.Plumbing.Field.IsAvailable(message.SourceUser))
			{
				Log(Logger.Level.Error, "HandleContact", "Contact message has no source user, dropping message");
				return MessageProcessingResult.Error;
			}
			UserStoreTracker user = this.FindUserStore((int)message.SourceUser.Value.Integer);
			if (user == null)
			{
				Log(Logger.Level.Info, "HandleContact", "Unable to locate source user of contact, dropping message");
				return MessageProcessingResult.Error;
			}
			FolderSynchronizer folder = user.GetFolder(FolderType.Contact);
			if (folder == null)
			{
				Log(Logger.Level.Info, "HandleContact", "Contact folder not available for users, dropping message");
				return MessageProcessingResult.Error;
			}

			// In very special cases we might have a situation where a Contact is messaged
			// as an "ADD", but already exists in Exchange. That situation would result in the existing
			// Exchange contact being overwritten and the SuperOffice message being lost
			// forever (since it was acked in the previous update app run).
			// 
			// We need to check at this point if there is already a contact in Exchange with the
			// external id given by the message.
			//
			// If such a situation is detected, then we change the message action to Change.
            if (action == MessageAction.Added)
            {
                IMessageId contactMessageId = this.GetMessageId(message.ExternalId);

				bool insert = false;
				// An id that is null, or whose ExtendedKey is null or empty, counts as absent.
				// Otherwise the key is resolved and opened, and only a null open result leads to
				// an insert. A contact that is found is released at once.
				if (contactMessageId == null || contactMessageId.ExtendedKey == null || contactMessageId.ExtendedKey.Value.Length < 1)
				{
					insert = true;
				}
				else
				{
					ExchangeId id = user.Session.Resolve(FolderType.Contact, contactMessageId);
					IExchangeContact contact = user.Session.OpenMessage<IExchangeContact>(FolderType.Contact, id, isDelete: false);
					if (contact == null)
					{
						insert = true;
					}
					else
					{
						contact.Dispose();
					}
				}
				
				// Example: an Added message whose ExternalId still opens an existing contact is
				// processed as Modified, so that contact is updated in place and no second contact
				// is created.
				if (!insert)
				{
					Log(Logger.Level.Info, "Contact", "Changed Action Added => Modified");
					action = MessageAction.Modified;
				}
            }
        

            switch (action)
			{
				case MessageAction.Added:
					IExchangeContact contact = user.Session.
						CreateMessage<IExchangeContact>(FolderType.Contact);

					if (contact == null)
					{
						this.Log(Logger.Level.Info, "HandleContact", "Unable to create contact message in mapi");
						return MessageProcessingResult.Retry;
					}

					this.UpdateContact(contact, message);
					if (!this.isReadOnly)
						contact.Save();
					IMessageId newMessageId = contact.MessageId;
					if (newMessageId == null)
					{
						message.ExternalId.Value = new DataValue("@ERROR@");
					}
					else
					{
						message.ExternalId.Value = new DataValue(typeof(IMessageId), newMessageId);
						this.Log(Logger.Level.Info, "HandleContact", "Added contact with key: " + newMessageId.ExtendedKey);
					}

					folder.UpdateMessageState(contact);
					contact.Dispose();
					return MessageProcessingResult.Success;
				case MessageAction.Modified:
					IMessageId changedMessageId = this.GetMessageId(message.ExternalId);
					if (changedMessageId == null)
					{
						this.Log(Logger.Level.Info, "HandleContact", "No external id given.");
						return MessageProcessingResult.Error;
					}

					ExchangeId changedContactId = user.Session.Resolve(FolderType.Contact, changedMessageId);
					if (changedContactId == null)
					{
						this.Log(Logger.Level.Info, "HandleContact", "Unable to resolve external id");
						return MessageProcessingResult.Retry;
					}

					IExchangeContact changedContact = user.Session.
						OpenMessage<IExchangeContact>(FolderType.Contact, changedContactId, isDelete: false);

					if (changedContact == null)
					{
						Log(Logger.Level.Info, "HandleContact", "Unable to open contact message: " + changedContactId.ToString());
						return MessageProcessingResult.Retry;
					}


					this.UpdateContact(changedContact, message);

					if (!this.isReadOnly)
						changedContact.Save();
					folder.UpdateMessageState(changedContact);
					changedContact.Dispose();
					return MessageProcessingResult.Success;
				case MessageAction.Removed:
					IMessageId deletedMessageId = this.GetMessageId(message.ExternalId);
					if (deletedMessageId == null)
					{
						this.Log(Logger.Level.Info, "HandleContact", "No external id given.");
						return MessageProcessingResult.Error;
					}

					ExchangeId deletedContactId = user.Session.Resolve(FolderType.Contact, deletedMessageId);
					if (deletedContactId == null)
					{
						Log(Logger.Level.Info, "HandleContact", "Unable to resolve external id");
						return MessageProcessingResult.Retry;
					}

					user.GetFolder(FolderType.Contact).TrackDeletion(deletedContactId, deletedMessageId);
					if (!this.isReadOnly)
						user.Session.DeleteMessage(folder.Type, deletedContactId);
					return MessageProcessingResult.Success;
				default:
					return MessageProcessingResult.Error;
			}
		}
		/// <summary>
		/// Invokes the subscribers with this agent as sender; with no subscribers nothing happens.
		/// </summary>
		internal void FireMessageInitializer(IMessage msg)
		{
			if (this.messageInitializer != null)
			{
				this.messageInitializer(this, msg);
			}
		}

		/// <summary>
		/// Dispatches on the runtime interface, checking task, then appointment, then contact; a
		/// message implementing none of them returns Error. An exception from a handler is logged
		/// and becomes Error. If the backend classes the exception as fatal, the whole process ends
		/// with exit code 0.
		/// </summary>
		public MessageProcessingResult PostMessage(IMessage message, MessageAction action)
		{
			try
			{
				if (message is ITaskMessage)
				{
					Log(Logger.Level.Debug, "PostMessage", "Incoming TaskMessage: " + action.ToString());
					return HandleTaskMessage(message as ITaskMessage, action);
				}
				else
				{
					if (message is IAppointmentMessage)
					{
						Log(Logger.Level.Debug, "PostMessage", "Incoming AppointmentMessage: " + action.ToString());
						return this.HandleAppointmentMessage(message as IAppointmentMessage, action);
					}
					else
					{
						if (message is IContactMessage)
						{
							Log(Logger.Level.Debug, "PostMessage", "Incoming ContactMessage: " + action.ToString());
							return this.HandleContactMessage(message as IContactMessage, action);
						}
					}
				}
			}
			catch (Exception e)
			{
				this.Log(Logger.Level.Error, "PostMessage", "Unable to processed message: " + e.Message);
				this.Log(Logger.Level.Debug, "PostMessage", "Stacktrace: " + e.ToString());
				if (this.backend.IsFatalException(e))
				{
					this.Log(Logger.Level.Error, "PostMessage", "Stopping synchronization process");
					System.Environment.Exit(0);
				}
			}
			return MessageProcessingResult.Error;
		}

		private void Folder_DispatchMessage(ExchangeMessageWorkItem workItem)
		{
			// Forwards the work item to the engine's queue without processing it here.
			Log(Logger.Level.Debug, "DispatchMessage", "Dispatch work item to engine: " + workItem.Id.ToString()
				+ " Action: " + workItem.Action.ToString());
			engine.PostMessageWorkItem(workItem);
		}

		#region IMessageCatalog Members

		IEnumerable<MessageCatalogDescriptor> IMessageCatalog.Descriptors
		{
			get
			{
				// Yields a single descriptor, for ITaskMessage.
				yield return new MessageCatalogDescriptor(typeof(ITaskMessage), true, false);
			}
		}

		#endregion

		#region IDataAgent Members

		/// <summary>
		/// Opens an Exchange session for the user through the backend, so Login must have run. Only
		/// users whose session initialises get a tracker; the rest are marked Unavailable and false
		/// is returned.
		/// </summary>
		public bool RegisterUser(UserConfig userConfig)
		{
			TimeZoneInfo timeZone = null;

			// An unknown zone id makes FindSystemTimeZoneById throw. That happens before the try
			// below, so the exception reaches the caller and the user is not registered.
			if (!string.IsNullOrWhiteSpace(userConfig.ExtraSettings.ExchangeTimeZoneId))
			{
				timeZone = TimeZoneInfo.FindSystemTimeZoneById(userConfig.ExtraSettings.ExchangeTimeZoneId);
				Log(Logger.Level.Debug, "RegisterUser", "Using custom time zone for user: " + timeZone.DisplayName + " (server timezone: " + TimeZoneInfo.Local.DisplayName + ")");
			}

			// Over EWS the store id is the account's SMTP address, which has no hex form (and the session takes no id).
			IExchangeUserSession userSession = backend.OpenUserSession(userConfig.ExternalAccount, EwsMode ? null : userConfig.ExternalAccountId,
				new ExchangeUserState(this, userConfig), timeZone);

			try
			{
				userSession.Initialize();
			}
			catch (Exception)
			{
				// The user is not added to userStores, so later messages for this user end with
				// Error when FindUserStore returns null.
				Log(Logger.Level.Error, "RegisterUser",
					"Cannot open exchange session for user: " + userConfig.ToString());
				userConfig.Unavailable = true;
				return false;
			}

			UserStoreTracker user = new UserStoreTracker(this, userConfig, userSession);
			// The tracker is added only after its Initialize(true) returns, so the scheduler and
			// the handlers never see a tracker that has not been initialised.
			user.Initialize(true);
			userStores.Add(user);

			return true;
		}

		public bool SetupFinished()
		{
			return true;
		}

		#endregion

        /// <summary>
        /// Read only by the EWS overload of Login, where null is passed as false.
        /// </summary>
        public bool? ForceHtmlBody
        {
            get;
            set;
        }

		private bool useTimeZone;
		public bool UseTimeZone
		{
				get { return useTimeZone; }
				set { useTimeZone = value; }
		}
	}
}
