using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using CalbeNia.Journalling;
using LorvoNo.Connector;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Google;
using LorvoNo.Connector.Lotus.Notes;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Synchronizer.Configuration;
using ExchangeAgent = LorvoNo.Connector.Agents.Exchange.DataAgent;
using SuperOfficeAgent = LorvoNo.Connector.Agents.SuperOffice.DataAgent;

namespace LorvoNo.Synchronizer.Core
{
    /// <summary>
    /// Runs the synchronizer: builds the system-wide and per-user configurations from the sync
    /// tables and preferences, the engine with its journal, the SuperOffice agent and the external
    /// agent of the edition, joins them, registers the users on both and runs the timers.
    /// </summary>
    public class SynchronizerManager
    {
        private static readonly SynchronizerManager instance = new SynchronizerManager();

        private readonly List<UserConfig> users = new List<UserConfig>();
        private readonly List<Timer> timers = new List<Timer>();
        private readonly object timerLock = new object();
        private Func<UserConfig, bool> registerUser;
        private Action<UserConfig> registerSystemWideUser;
        private Action setupFinished;
        private bool housekeepingForced;
        private Thread stopListener;
        private string status = "Not started";

        public static SynchronizerManager Instance { get { return instance; } }

        public static string VersionString { get { return typeof(SynchronizerManager).Assembly.GetName().Version.ToString(); } }

        public DataProvider Provider { get; private set; }
        public StartupContext Context { get; private set; }
        public bool RunAsService { get; private set; }
        public Engine Engine { get; private set; }
        public SuperOfficeAgent SuperOfficeAgent { get; private set; }
        public IDataAgent ExternalAgent { get; private set; }
        public UserConfig SystemConfig { get; private set; }
        public bool Running { get; private set; }
        public DateTime? LastSynchronization { get; private set; }

        public UserConfig[] Users { get { lock (users) return users.ToArray(); } }

        public string Status
        {
            get
            {
                if (!Running || Engine == null)
                    return status;
                return status + ", " + Engine.Queue.Count + " queued" + (LastSynchronization.HasValue ? ", last synchronization " + LastSynchronization.Value.ToLongTimeString() : string.Empty);
            }
        }

        /// <summary>Raised on a timer thread when the state changes (started, stopped, synchronized).</summary>
        public event EventHandler StatusChanged;

        public void Initialize(DataProvider provider, StartupContext context, bool service)
        {
            lock (users)
                users.Clear();
            Provider = provider;
            Context = context;
            RunAsService = service;
            SetStatus("Starting");

            SystemConfig = LoadSystemConfig();

            Engine = new Engine();
            // The journal goes in before the agents register: they register their journal sources with it.
            Engine.Queue.Journal = new JournalManager(ConfigurationPathHelper.GetPath("journal.db3"));
            Engine.FatalError += Engine_FatalError;

            SuperOfficeAgent = new SuperOfficeAgent(provider)
            {
                IsLotusNotes = context.IsLotusNotesMode,
                IsLiteEdition = context.IsLiteEdition,
                ShowStatistics = context.ShowStatistics || SystemConfig.OptionsSettings.ShowStatistics,
                TtlIgnoreAssociateIds = context.TtlIgnoreAssociateIds
            };
            // The host fills the external subject line of what the SuperOffice agent sends.
            SuperOfficeAgent.MessageInitialize += ExternalSubject.Initialize;
            ExternalAgent = CreateExternalAgent();

            Engine.RegisterAgent(SuperOfficeAgent);
            Engine.RegisterAgent(ExternalAgent);
            new Connection(SuperOfficeAgent, ExternalAgent);

            SuperOfficeAgent.RegisterSystemWideUser(SystemConfig);
            registerSystemWideUser(SystemConfig);
            // The agents initialize (the Exchange agent opens its root store) before users register.
            Engine.Initialize();

            // Both agents get the same UserConfig: the messages carry it as their source user.
            foreach (UserConfig user in LoadUsers())
            {
                if (!SuperOfficeAgent.RegisterUser(user) || !registerUser(user))
                {
                    user.Unavailable = true;
                    Logger.Log(Logger.Level.Error, "SynchronizerManager", "Initialize", "Unable to register user: " + user);
                }
                lock (users)
                    users.Add(user);
            }

            SuperOfficeAgent.SetupFinished();
            setupFinished();

            Engine.Queue.RestoreQueue();
            Engine.Start();
            Running = true;

            StartTimers();
            ListenForStop();
            SetStatus("Running, " + users.Count + " users");
        }

        /// <summary>The system-wide settings (owner 0, or the personal edition's associate).</summary>
        private UserConfig LoadSystemConfig()
        {
            var tuple = new AssociatePersonTuple { AssociateId = 0, Lastname = "System Wide Settings" };
            var config = new UserConfig(new UserPreferenceProvider(Provider, Context.PersonalEdition ? Context.SystemAssociateId : 0, true), tuple, Context.ServerId);

            if (!Context.LogLevelSet)
            {
                if (config.OptionsSettings.SaveDebug)
                    Logger.LoggingLevel = Logger.Level.Debug;
                if (config.OptionsSettings.SaveInformation)
                    Logger.LoggingLevel = Logger.Level.Info;
                if (config.OptionsSettings.SaveWarning)
                    Logger.LoggingLevel = Logger.Level.Warning;
            }
            return config;
        }

        /// <summary>
        /// The linked users (syncusers rows) of this server's rank whose associate is active, up to
        /// the licensed user count.
        /// </summary>
        private List<UserConfig> LoadUsers()
        {
            var associates = Provider.Catalog.Associate.SelectAssociates(Context.PersonalEdition, Context.PersonalEdition ? Context.SystemAssociateId : 0).ToDictionary(a => a.AssociateId);
            var resources = new HashSet<int>(Provider.Catalog.Associate.SelectResources(Context.PersonalEdition, Context.PersonalEdition ? Context.SystemAssociateId : 0).Select(a => a.AssociateId));
            var result = new List<UserConfig>();

            foreach (Syncusers row in Provider.Catalog.Syncusers.SelectAll().OrderBy(r => r.AssociateId))
            {
                int id = row.AssociateId.GetValueOrDefault();
                AssociatePersonTuple associate;
                bool isAssociate = associates.TryGetValue(id, out associate);
                if (id == 0 || row.Rank.GetValueOrDefault() != Context.ServerId || !(isAssociate || resources.Contains(id)))
                    continue;

                if (result.Count >= Context.LicensedUsers)
                {
                    Logger.Log(Logger.Level.Warning, "SynchronizerManager", "LoadUsers", "Licensed user count reached (" + Context.LicensedUsers + "), user not started: " + id);
                    continue;
                }

                var config = new UserConfig(new UserPreferenceProvider(Provider, id, true), associate, Context.ServerId);
                config.User = row;
                if (isAssociate)
                    config.PrimaryGroup = associate.UsergroupName;
                result.Add(config);
            }
            return result;
        }

        /// <summary>
        /// Lotus Notes with /LNS or lns.mode, Google with /GC or gc.mode, else Exchange: over EWS
        /// when the EWS settings of this server name a URL, else over MAPI with the mail profile.
        /// </summary>
        private IDataAgent CreateExternalAgent()
        {
            if (Context.IsLotusNotesMode)
            {
                var lotus = new LotusNotesDataAgent();
                registerUser = lotus.RegisterUser;
                registerSystemWideUser = lotus.RegisterSystemWideUser;
                setupFinished = () => lotus.SetupFinished();
                return lotus;
            }

            if (Context.IsGoogleMode)
            {
                var google = new GoogleDataAgent { UseServiceAccount = !Context.GooglePersonalEdition };
                registerUser = google.RegisterUser;
                registerSystemWideUser = google.RegisterSystemWideUser;
                setupFinished = google.SetupFinished;
                return google;
            }

            OptionsSettings options = SystemConfig.OptionsSettings;
            var exchange = new ExchangeAgent(RunAsService)
            {
                ServerId = Context.ServerId,
                ForceHtmlBody = Context.ForceHtmlBody,
                UseTimeZone = Context.TimeZoneSupport,
                UseStreamingSubscriptions = options.UseStreamingSubscriptions,
                PullTimerPeriod = TimeSpan.FromSeconds(Math.Max(1, options.ExchangePullIntervalInSeconds))
            };
            if (Context.IcsSchedulerDelay.HasValue)
                exchange.IcsSchedulerDelay = TimeSpan.FromSeconds(Context.IcsSchedulerDelay.Value);

            TechnicalEwsSettings ews = SystemConfig.TechnicalEwsSettings.ServerSettings.FirstOrDefault(s => s.Rank == Context.ServerId) ?? SystemConfig.TechnicalEwsSettings;
            exchange.EwsMode = Context.EwsMode = !string.IsNullOrEmpty(ews.Url);
            if (exchange.EwsMode)
            {
                exchange.IcsTrackingOnly = ews.IcsTrackingOnly;
                exchange.Login(ews.Url, ews.UserName, ews.Password, ews.Domain, ews.UseDelegation, ews.UseBackOffStrategy, ews.MaxConcurrency, null);
            }
            else
            {
                exchange.Login(Context.ProfileName ?? SystemConfig.TechnicalSettings.MailProfile, Context.ProfilePassword ?? SystemConfig.TechnicalSettings.Password);
            }

            registerUser = exchange.RegisterUser;
            registerSystemWideUser = config => { };
            setupFinished = () => exchange.SetupFinished();
            return exchange;
        }

        #region Timers
        /// <summary>
        /// The SuperOffice change log is read every database mutation interval (seconds), the
        /// external system is synchronized every synchronization interval (minutes), and each
        /// minute the housekeeping start time is checked.
        /// </summary>
        private void StartTimers()
        {
            OptionsSettings options = SystemConfig.OptionsSettings;
            housekeepingForced = Context.ForceHousekeeping;
            Schedule(SynchronizeSuperOffice, TimeSpan.FromSeconds(Math.Max(1, options.DatabaseMutationInterval)));
            Schedule(ExternalAgent.Synchronize, TimeSpan.FromMinutes(Math.Max(1, SystemConfig.TechnicalSettings.SynchronizationInterval)));
            Schedule(Housekeeping, TimeSpan.FromMinutes(1));
        }

        /// <summary>
        /// Runs the job now and then every period; the jobs run one at a time, and a tick that
        /// finds its own job still running is skipped.
        /// </summary>
        private void Schedule(Action job, TimeSpan period)
        {
            var running = new object();
            timers.Add(new Timer(state =>
            {
                if (!Monitor.TryEnter(running))
                    return;
                try
                {
                    lock (timerLock)
                    {
                        if (Running)
                            job();
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(Logger.Level.Error, "SynchronizerManager", "Timer", e.ToString());
                }
                finally
                {
                    Monitor.Exit(running);
                }
            }, null, TimeSpan.Zero, period));
        }

        private void SynchronizeSuperOffice()
        {
            SuperOfficeAgent.Synchronize();
            LastSynchronization = DateTime.Now;
            FireStatusChanged();
        }

        /// <summary>
        /// Once a day after the start time (minutes after midnight; /HOUSEKEEPING: overrides it), or
        /// at once with /FORCEHOUSEKEEPING; the last run is kept in the settings (UTC, Unix seconds).
        /// </summary>
        private void Housekeeping()
        {
            OptionsSettings options = SystemConfig.OptionsSettings;
            DateTime lastRun = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(options.HouseKeepingLastRun);
            int startTime = Context.ForceHousekeepingStartTime ?? options.HouseKeepingStartTime;
            DateTime now = DateTime.Now;

            if (!housekeepingForced && (now.TimeOfDay.TotalMinutes < startTime || lastRun.ToLocalTime().Date >= now.Date))
                return;

            housekeepingForced = false;
            Logger.Log(Logger.Level.Info, "SynchronizerManager", "Housekeeping", "Starting housekeeping, last run: " + lastRun);
            Engine.StartHousekeeping(lastRun);
            options.HouseKeepingLastRun = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }
        #endregion

        /// <summary>/STOP from another instance sets this process's close event (one listener a process).</summary>
        private void ListenForStop()
        {
            if (stopListener != null)
                return;
            EventWaitHandle closeEvent = StartupContext.GetCloseEvent(Process.GetCurrentProcess().Id);
            stopListener = new Thread(() =>
            {
                while (closeEvent.WaitOne())
                {
                    closeEvent.Reset();
                    Logger.Log(Logger.Level.Info, "SynchronizerManager", "Stop", "Stop requested");
                    if (RunAsService)
                        SynchronizerService.StopService();
                    else
                        Stop();
                }
            }) { IsBackground = true, Name = "Synchronizer close event" };
            stopListener.Start();
        }

        private void Engine_FatalError(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Log(Logger.Level.Error, "SynchronizerManager", "FatalError", e.ExceptionObject.ToString());
            Stop("Stopped after a fatal error: " + ((Exception)e.ExceptionObject).Message);
            if (RunAsService && SynchronizerService.StopHandler != null)
                SynchronizerService.StopHandler(1, (Exception)e.ExceptionObject);
        }

        public void Stop()
        {
            Stop("Stopped");
        }

        private void Stop(string reason)
        {
            lock (timers)
            {
                if (!Running)
                    return;
                Running = false;
                timers.ForEach(timer => timer.Dispose());
                timers.Clear();
            }
            lock (timerLock)
                Engine.Stop();
            // The agents' own threads (EWS subscriptions) may outlive Stop; a later run keeps its own engine.
            Engine.FatalError -= Engine_FatalError;
            SetStatus(reason);
        }

        /// <summary>Writes the state of the synchronizer to the log (after an unhandled exception).</summary>
        public void Dump()
        {
            var text = new StringBuilder("LorvoNo Synchronizer " + VersionString + ": " + Status);
            if (Engine != null)
            {
                foreach (IDataAgent agent in Engine.Agents)
                    text.AppendLine().Append(agent.Name + ": " + Engine.Queue.QueueCountForAgent(agent) + " queued");
            }
            foreach (UserConfig user in Users)
                text.AppendLine().Append(user.Id + " " + user + " " + user.ExternalAccount + (user.Unavailable ? " (unavailable)" : string.Empty));
            Logger.Log(Logger.Level.Error, "SynchronizerManager", "Dump", text.ToString());
        }

        private void SetStatus(string value)
        {
            status = value;
            Logger.Log(Logger.Level.Info, "SynchronizerManager", "Status", value);
            FireStatusChanged();
        }

        private void FireStatusChanged()
        {
            if (StatusChanged != null)
                StatusChanged(this, EventArgs.Empty);
        }
    }
}
