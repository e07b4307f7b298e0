/*
 * Connects the SuperOffice database to the sync engine as an IDataAgent that is also its own
 * message catalog. Users are kept in a dictionary with its own lock, so FindUser and RegisterUser
 * do not wait for a running sync. Synchronize and PostMessage share a second lock, so change
 * detection and message writes do not run at the same time in one agent. Both use processors
 * created by Initialize, so it must be called before them, and Synchronize posts through the
 * engine given to RegisterEngine. Work items collected during a run sit in WorkItems until
 * PostWorkItems sends and clears them at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalbeNia.Journalling;
using LorvoNo.Connector.Agents.SuperOffice.Backend;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Messages;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Connector.Agents.SuperOffice
{
    /// <summary>
    /// The SuperOffice side of a connection. Synchronize reads the traveltransactionlog since each
    /// user's trackers (MutationProcessor) and posts the resulting work items to the engine;
    /// PostMessage writes incoming messages into the CRM tables (MessageProcessor).
    /// </summary>
    public class DataAgent : IDataAgent, IMessageCatalog
    {
        /// <summary>
        /// Serializes Synchronize and PostMessage; the users map uses its own lock instead.
        /// </summary>
        private readonly object syncRoot = new object();
        /// <summary>
        /// Keyed by the config id, so GetUsers returns users in ascending id order, and that is the
        /// order Synchronize processes them in.
        /// </summary>
        private readonly SortedDictionary<int, UserState> users = new SortedDictionary<int, UserState>();
        private readonly SuperOfficeWorkItemJournalSource journalSource;
        private readonly DataProvider provider;
        private MutationProcessor processor;
        private MessageProcessor messageProcessor;
        private Engine engine;
        private Connection connection;

        public DataAgent(DataProvider provider)
        {
            this.provider = provider;
            // Registered with the engine's journal in RegisterEngine, when that journal exists.
            journalSource = new SuperOfficeWorkItemJournalSource(this);
            WorkItems = new List<SuperOfficeWorkItem>();
            IgnoreSet = new MutationIgnoreSet();
            IgnoredGlobalMoves = new HashSet<int>();
            TaskCatalog = new TaskCatalog();
            FreeTextManager = new FreeTextSearchManager();
        }

        public long AgentId { get; set; }
        public string Name { get { return "SuperOffice"; } }
        public string Description { get { return "SuperOffice CRM Synchronization Agent"; } }
        public IMessageCatalog Catalog { get { return this; } }
        public IJournalSource JournalSource { get { return journalSource; } }

        public IEnumerable<MessageCatalogDescriptor> Descriptors
        {
            get
            {
                yield return new MessageCatalogDescriptor(typeof(IAppointmentMessage), true, true);
                yield return new MessageCatalogDescriptor(typeof(ITaskMessage), true, true);
                yield return new MessageCatalogDescriptor(typeof(IContactMessage), true, true);
            }
        }

        public DataProvider Provider { get { return provider; } }
        public MutationProcessor Processor { get { return processor; } }
        public Engine Engine { get { return engine; } }
        public Connection Connection { get { return connection; } }

        /// <summary>Work items found by the current change detection, posted when it ends.</summary>
        public List<SuperOfficeWorkItem> WorkItems { get; private set; }
        /// <summary>traveltransactionlog ids of the agent's own writes.</summary>
        public MutationIgnoreSet IgnoreSet { get; private set; }
        public HashSet<int> IgnoredGlobalMoves { get; private set; }
        public TaskCatalog TaskCatalog { get; private set; }
        public FreeTextSearchManager FreeTextManager { get; private set; }

        public bool IsLotusNotes { get; set; }
        public bool IsLiteEdition { get; set; }
        public bool ShowStatistics { get; set; }
        /// <summary>Associates whose contact changes are not sent (/TTLIGNORE:).</summary>
        public int[] TtlIgnoreAssociateIds { get; set; }
        /// <summary>Task (activity) ids an appointment or task must have to be sent; null or empty sends all.</summary>
        public int[] ActivityFilter { get; set; }
        public UserConfig SystemConfig { get; private set; }

        public event MessageInitializeDelegate MessageInitialize;

        internal void FireMessageInitializer(IMessage message)
        {
            // Raised only when a handler is attached.
            if (MessageInitialize != null)
                MessageInitialize(this, message);
        }

        public UserState FindUser(int userId)
        {
            UserState state;
            // Returns null for an id that was never registered.
            lock (users)
                return users.TryGetValue(userId, out state) ? state : null;
        }

        public bool IsInActivityFilterList(UserState user, int? taskIdx)
        {
            // Null or empty filter accepts any task. With filter {3,5}, task 5 passes, and a null
            // taskIdx becomes 0, which fails.
            return ActivityFilter == null || ActivityFilter.Length == 0 || ActivityFilter.Contains(taskIdx.GetValueOrDefault());
        }

        private string GetActivityFilterQuery()
        {
            if (ActivityFilter == null || ActivityFilter.Length == 0)
                return string.Empty;
            // With filter {3,5} this gives " AND a.task_idx IN (3,5)"; with no filter it gives an
            // empty string, which adds no condition.
            return " AND a.task_idx IN (" + string.Join(",", ActivityFilter) + ")";
        }

        #region Users
        /// <summary>
        /// Links the user's syncusers row (its change-log trackers) to the config, unless it has
        /// one; a new row starts with every tracker at -1, which the providers take as the first
        /// synchronization.
        /// </summary>
        public bool RegisterUser(UserConfig config)
        {
            try
            {
                // A row already on the config wins; otherwise the syncusers row of this associate
                // is looked up, and only when neither exists is a new one inserted.
                var row = config.User ?? provider.Catalog.Syncusers.SelectAssociate(config.Id);
                if (row == null)
                {
                    row = Syncusers.GetDefault();
                    row.AssociateId = config.Id;
                    // Rank holds the server id, which GetMutationsGlobal compares against.
                    row.Rank = config.ServerId;
                    row.OptCalendar = row.OptContact = row.OptTask = 1;
                    row.LsSoAppInsert = row.LsSoAppUpdate = row.LsSoAppMoved = row.LsSoAppDelete = -1;
                    row.LsSoTaskInsert = row.LsSoTaskUpdate = row.LsSoTaskMoved = row.LsSoTaskDelete = -1;
                    row.LsSoContacts = row.LsSoPerson = row.LsSoSelContacts = row.LsSoSelPerson = -1;
                    provider.Catalog.Syncusers.Insert(row);
                }
                // Assigns the row when it was looked up or created, so config.User holds it from
                // here on.
                if (config.User != row)
                    config.User = row;
                lock (users)
                    users[config.Id] = new UserState(config);
                return true;
            }
            catch (Exception e)
            {
                // A failed lookup or insert is logged and reported as false, and the user is not
                // added.
                Logger.Log(Logger.Level.Error, "SuperOfficeAgent", "RegisterUser", "Unable to register user: " + config + " error: " + e);
                return false;
            }
        }

        public void RegisterSystemWideUser(UserConfig config)
        {
            SystemConfig = config;
        }

        public void SetupFinished()
        {
            TaskCatalog.Initialize(provider);
            FreeTextManager.Initialize(provider);
        }
        #endregion

        #region IDataAgent
        public void RegisterEngine(Engine engine)
        {
            this.engine = engine;
            // The journal source is registered only when the queue has a journal.
            if (engine.Queue.Journal != null)
                engine.Queue.Journal.RegisterSource(journalSource);
        }

        public void RegisterConnection(Connection connection)
        {
            this.connection = connection;
        }

        public void Initialize()
        {
            processor = new MutationProcessor(this);
            messageProcessor = new MessageProcessor(this);
        }

        public void Start() { }
        public void Stop() { }

        /// <summary>
        /// Change detection: reads each user's new traveltransactionlog rows, then the moves and
        /// deletions between users, and posts the work items they give to the engine.
        /// </summary>
        public void Synchronize()
        {
            // Holds the same lock as PostMessage for the whole run, including the global step and
            // posting.
            lock (syncRoot)
            {
                foreach (var user in GetUsers())
                {
                    // Each user has its own try, so an exception for one user is logged and the
                    // loop goes on with the next.
                    try
                    {
                        // Each user gets its own date range and skip-completed setting.
                        var criteria = new MutationCriteria(user, user.DateRangeStartNow, user.DateRangeEndNow, user.Config.ExternalSettings.SkipCompleted);
                        // Rebuilt for each user from the agent-wide ActivityFilter, so every user
                        // gets the same condition.
                        criteria.ActivityFilter = GetActivityFilterQuery();
                        processor.Process(criteria);
                        processor.ProcessQueuedMutations(criteria);
                        // UpdateData runs only when the config reports changed user data.
                        if (user.Config.HasUserDataChanged())
                            user.Config.UpdateData();
                    }
                    catch (Exception e)
                    {
                        Logger.Log(Logger.Level.Error, "SuperOfficeAgent", "Synchronize", "Unable to synchronize user: " + user.UserId + " error: " + e);
                    }
                }
                // Runs once after all users and outside the per-user try. An exception here or in
                // PostWorkItems leaves Synchronize, and the items left in WorkItems stay there for
                // the next PostWorkItems.
                processor.ProcessGlobal();
                PostWorkItems();
            }
        }

        /// <summary>The next change detection also runs the contact providers' full checks.</summary>
        public void StartHousekeeping(DateTime utcLastRun)
        {
            // Only sets a flag on each registered user; utcLastRun is not read.
            foreach (var user in GetUsers())
                user.ExecuteDatabaseIntensiveTasks = true;
        }

        public MessageProcessingResult PostMessage(IMessage message, MessageAction action)
        {
            lock (syncRoot)
            {
                try
                {
                    // Any exception is logged and returned as MessageProcessingResult.Error
                    // instead of being thrown to the engine.
                    return messageProcessor.ProcessMessage(message, action);
                }
                catch (Exception e)
                {
                    Logger.Log(Logger.Level.Error, "SuperOfficeAgent", "PostMessage", "Unable to process message: " + e);
                    return MessageProcessingResult.Error;
                }
            }
        }
        #endregion

        private List<UserState> GetUsers()
        {
            // Returns a copy, so Synchronize loops without holding the users lock and a
            // registration during the run cannot break the loop.
            lock (users)
                return users.Values.ToList();
        }

        private void PostWorkItems()
        {
            // Needs an engine from RegisterEngine; items are posted in the order they were added.
            foreach (var item in WorkItems)
                engine.PostMessageWorkItem(item);
            WorkItems.Clear();
        }
    }
}
