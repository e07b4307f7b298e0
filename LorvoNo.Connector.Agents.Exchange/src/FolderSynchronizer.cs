/*
 * Tracks changes in one folder of a user's store and turns them into ExchangeMessageWorkItems
 * raised through DispatchMessage. A run begins from Synchronize or a table-change notification.
 * Runs go through a single thread-pool worker guarded by a busy event, and requests arriving
 * mid-run are counted so the worker repeats. The provider reports changes through
 * ChangeSet_Changed, which queues them; the worker then drains the queue through UpdateMessage.
 * UpdateMessage skips items whose change key matches the agent's stored state and deletions
 * recorded by TrackDeletion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorvoNo.Connector.Exchange.Proxy.ChangeSet;
using LorvoNo.Connector.Exchange.Proxy.Common;
using System.Threading;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using LorvoNo.Connector.Exchange.MessagingApi.ChangeSet;
using LorvoNo.Connector.Agents.Exchange.Housekeeping;
using LorvoNo.Connector.Agents.Exchange.Common;

namespace LorvoNo.Connector.Agents.Exchange
{
    /// <summary>
    /// Handles synchronization of a single folder in a properly logged in user store.
    /// </summary>
    public class FolderSynchronizer
    {
        #region Protected

        protected FolderType type;
        protected UserStoreTracker user;
        protected IChangeSetProvider changeSetProvider;
        protected IChangeNotifier changeNotifier;

        // comming from synchronizer
        protected EventWaitHandle externalTrackingHandle = null;

        public EventWaitHandle ExternalTrackingHandle
        {
            get
            {
                return externalTrackingHandle;
            }
            set
            {
                externalTrackingHandle = value;
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// This event is set while a worker is running. It is the "busy" flag tested in
        /// StartChangeSetProviderRun and SynchronizationIdle.
        /// </summary>
        private ManualResetEvent changeSetProcessingEnabled = new ManualResetEvent(false);
        /// <summary>
        /// Makes the busy test and the Set in StartChangeSetProviderRun one atomic step, so at most
        /// one worker is queued at a time.
        /// </summary>
        private object changeSetProviderLock = new object();
        private DispatchMessageDelegate dispatchMessage;
        /// <summary>
        /// Filled by ChangeSet_Changed during the provider run and drained by the worker; both
        /// sides lock the queue's SyncRoot.
        /// </summary>
        private Queue<ChangeSetItem> queuedChanges = new Queue<ChangeSetItem>();
        private FolderChangeTrackingFlags trackingFlags;
        /// <summary>
        /// When true, additions and modifications are never dispatched; only deletions are.
        /// </summary>
        private bool deleteOnly = false;

        /// <summary>
        /// Map of "deleted" exchange ids. Additional to deleted id of store is 
        /// hold to ensure recurring appointments are correctly handled.
        /// </summary>
        protected MessageIdMap deletionMap = new MessageIdMap();

        /// <summary>
        /// Number of processing requests. Every new advise can trigger another run
        /// of the processor, so we will track the amount of requests to repeat the run
        /// without using the threadpool.
        /// </summary>
        private int changeSetProcessingRequests = 0;

        #endregion

        #region Accessors

        public UserStoreTracker User
        {
            get
            {
                return user;
            }
        }

        public FolderType Type
        {
            get
            {
                return type;
            }
        }

        public FolderChangeTrackingFlags TrackingFlags
        {
            get
            {
                return this.trackingFlags;
            }
        }

        #endregion

        public event DispatchMessageDelegate DispatchMessage
        {
            add
            {
                dispatchMessage += value;
            }
            remove
            {
                dispatchMessage -= value;
            }
        }

        public FolderSynchronizer(UserStoreTracker user, FolderType type, FolderChangeTrackingFlags trackingFlags)
        {
            this.user = user;
            this.type = type;
            this.trackingFlags = trackingFlags;

            InitializeChangeSetProvider();
        }

        public FolderSynchronizer(UserStoreTracker user, FolderType type, FolderChangeTrackingFlags trackingFlags, bool deleteOnly)
            : this(user, type, trackingFlags)
        {
            this.deleteOnly = deleteOnly;
        }

        private void InitializeChangeSetProvider()
        {
            // The provider is fetched once per synchronizer and reused for every run.
            changeSetProvider = user.Session.GetChangeSetProvider(type);
        }

        /// <summary>
        /// Start notification mechanism.
        /// </summary>
        public void StartListener()
        {
            // A change notifier is only opened for NotificationsTimeBased tracking; other modes
            // rely on explicit Synchronize calls.
            if (trackingFlags == FolderChangeTrackingFlags.NotificationsTimeBased)
            {
                Log("StartListener", "Opening Advise Sink...");
                try
                {
                    changeNotifier = user.Session.GetChangeNotifier(type);
                    changeNotifier.ItemChanged += new EventHandler<ChangeSetEventArgs>(ChangeNotifier_ItemChanged);
                    changeNotifier.TableChanged += new EventHandler(ChangeNotifier_TableChanged);
                    Log("StartListener", "AdviseSink registered...");
                }
                catch (Exception exception)
                {
                    // A registration failure is only logged, so the folder then gets changes only
                    // through Synchronize and housekeeping.
                    Log("StartListener", "Unable to register AdviseSink for user: " + user.Config.ToString()  + " error: " + exception.Message);
                }
            }
        }

        /// <summary>
        /// Ask the datastore for changes.
        /// </summary>
        public void Synchronize()
        {
            // With TrackingDisabled, no run is started.
            if (trackingFlags != FolderChangeTrackingFlags.TrackingDisabled)
            {
                StartChangeSetProviderRun();
            }
        }

        public void StartHousekeeping(DateTime utcLastRun)
        {
            // only appointment and tasks are checked
            if (type == FolderType.Calendar || type == FolderType.Task)
            {
                Housekeeper housekeeper = new Housekeeper(user, type);
                foreach (ExchangeId messageId in housekeeper.Scan(utcLastRun))
                {
                    FireDispatchMessage(messageId, MessageAction.Added);
                }

                foreach (ExchangeId messageId in housekeeper.ScanRecurring(utcLastRun))
                {
                    FireDispatchMessage(messageId, MessageAction.Added);
                }
            }
        }

        /// <summary>
        /// Test if the sync processor is currently running.
        /// </summary>
        /// <returns></returns>
        public bool SynchronizationIdle()
        {
            // WaitOne with a zero timeout tests the busy event without blocking.
            return !changeSetProcessingEnabled.WaitOne(0, false);
        }

        protected void StartChangeSetProviderRun()
        {
            lock (changeSetProviderLock)
            {
                // A worker is already running, so this request only bumps the counter that makes
                // that worker loop again.
                if (changeSetProcessingEnabled.WaitOne(0, false))
                {
                    Interlocked.Increment(ref changeSetProcessingRequests);
                    return;
                }

                changeSetProcessingEnabled.Set(); 
                // If the thread pool refuses the item, the busy flag is cleared so a later call
                // can try again.
                if (!ThreadPool.QueueUserWorkItem(FireChangeSetProviderWorker))
                {
                    changeSetProcessingEnabled.Reset();
                }
            }
        }

        protected void FireChangeSetProviderWorker(object state)
        {
            try
            {
                do
                {
                    Log("FireChangeSetProvider", "Number of outstanding processing request: " + changeSetProcessingRequests);
                    // Reset before the run, so requests arriving during it make exactly one more
                    // pass. Two table changes mid-run leave the counter at 2 and cause one repeat,
                    // not two.
                    changeSetProcessingRequests = 0;
                    FireChangeSetProvider();

                    lock (((ICollection)queuedChanges).SyncRoot)
                    {
                        while (queuedChanges.Count > 0)
                        {
                            ChangeSetItem item = queuedChanges.Dequeue();

                            // Each queued change is filtered and dispatched here on the worker
                            // thread while the queue stays locked.
                            UpdateMessage(item);
                        }
                    }

                    // update state for changes. Do this as fast as possible.. 
                    changeSetProvider.SaveState();

                    // Ensures the loop condition rereads the counter written by other threads.
                    Thread.MemoryBarrier();
                } while (changeSetProcessingRequests > 0);
            }
            catch (Exception exception)
            {
                // Any exception ends the loop; pending requests are dropped and only logged at
                // Debug level.
                Logger.Log(Logger.Level.Debug, "Error during change set provider run: " + exception.ToString());
            }
            finally
            {
                // The busy flag is always cleared, even after an exception, so the next request
                // can start a new worker.
                changeSetProcessingEnabled.Reset();

                EventWaitHandle handle = this.ExternalTrackingHandle;
                // The handle is taken and cleared before being set, so each caller's handle is
                // signalled once.
                this.ExternalTrackingHandle = null;
                if (handle != null)
                {
                    handle.Set();
                }
            }
        }

        protected void FireChangeSetProvider()
        {
            // The provider calls ChangeSet_Changed for each change it finds; those items are only
            // queued and are handled after it returns.
            changeSetProvider.Synchronize(new ChangeSetChangedDelegate(ChangeSet_Changed));
        }

        protected void ChangeSet_Changed(ChangeSetItem item)
        {
            Log("ChangeSetProvider", "Changed event for user: " + user.Id + " on folder: " + type + " action: " + item.Action.ToString() + " entry: " + item.MessageId);

            lock (((ICollection)queuedChanges).SyncRoot)
            {
                queuedChanges.Enqueue(item);
            }
        }

        private void ChangeNotifier_TableChanged(object sender, EventArgs e)
        {
            // A table change starts or extends a run just as Synchronize does.
            StartChangeSetProviderRun();
        }

        private void ChangeNotifier_ItemChanged(object sender, ChangeSetEventArgs e)
        {
            // Item notifications skip the queue and are handled directly on the notifier's calling
            // thread.
            UpdateMessage(e.Change);
        }

        protected virtual void FireDispatchMessage(ExchangeId id, MessageAction action)
        {
            // With no subscribers, nothing is created or dispatched.
            if (dispatchMessage != null)
            {
                ExchangeMessageWorkItem item = new ExchangeMessageWorkItem(user, this, id, action);

                dispatchMessage(item);
            }
        }

        private void Log(string minorModule, string message)
        {
            Logger.Log(Logger.Level.Info, "FolderSynchronizer", minorModule, message);
        }

        protected virtual void UpdateMessage(ChangeSetItem change)
        {
            Log("UpdateMessage", "Updating message (entry after convert: " + change.MessageId + ")");

            // Additions and modifications open the current message to compare change keys;
            // removals go through the deletion map below.
            if (change.Action != ChangeSetType.Removed)
            {
                if (!deleteOnly)
                {
                    IExchangeMessage message = null;
                    // Opens by the change's own folder. Types other than Calendar, Task and
                    // Contact leave message null and the change is dispatched without a state
                    // check.
                    switch (change.Folder)
                    {
                        case FolderType.Calendar:
                            message = user.Session.OpenMessage<IExchangeAppointment>(change.Folder, change.MessageId, false);
                            break;

                        case FolderType.Task:
                            message = user.Session.OpenMessage<IExchangeTask>(change.Folder, change.MessageId, false);
                            break;

                        case FolderType.Contact:
                            message = user.Session.OpenMessage<IExchangeContact>(change.Folder, change.MessageId, false);
                            break;
                    }

                    using (message)
                    {
                        // Check message state. In this case, only set again. 
                        if (message != null && CompareMessageState(message))
                        {
                            Log("UpdateMessage", "CheckState: Already processed current message: " + change.MessageId.ToString());
                            return;
                        }
                    }

                    // Only Added maps to Added here; every other non-removal action becomes
                    // Modified.
                    FireDispatchMessage(change.MessageId, TranslateEventType(change.Action));
                }
            }
            else
            {
                // ResolveDeleted contains a "workaround" to detect a default appointment / task belongs to a recurring message
                // in that case, the change will be ignored, because there'll be no HardDelete left over to wipe out the
                // whole recurring message when deleting an occurence
                IMessageId messageId = user.Session.ResolveDeleted(type, change.MessageId);
                // Deletions whose resolved extended key was recorded by TrackDeletion are
                // suppressed, and everything else is dispatched as Removed.
                if (deletionMap.GetMessageState(new ExchangeId(messageId.ExtendedKey.Value)) == null)
                {
                    FireDispatchMessage(change.MessageId, MessageAction.Removed);
                }
                else
                {
                    Logger.Log(Logger.Level.Debug, "UpdateMessage", "Ignoring deletion (handled by synchronizer: " + change.MessageId.ToString());
                }
            }
        }

        protected MessageAction TranslateEventType(ChangeSetType type)
        {
            // Any type other than Added or Removed maps to Modified.
            switch (type)
            {
                case ChangeSetType.Added:
                    return MessageAction.Added;

                case ChangeSetType.Removed:
                    return MessageAction.Removed;

                default:
                    return MessageAction.Modified;
            }
        }

        private Object messageStateLock = new Object();

        private void UpdateMessageState(ExchangeId id, ExchangeChangeId changeKey)
        {
            // The state comes from the agent-wide state manager, so it is shared by every folder
            // of the agent, and its id and change key are overwritten each time.
            IMessageState state = user.Agent.StateManager.AddMessageState(id);

            state.Id = id;
            state.ChangeKey = changeKey;

            if (!state.ChangeKey.HasChangeKey && !state.ChangeKey.HasLastModifiedDate)
            {
                Log("UpdateMessageState", "No change key information available!");
            }
        }

        private bool CompareMessageState(ExchangeId id, ExchangeChangeId changeKey)
        {
            IMessageState state = user.Agent.StateManager.GetMessageState(id);
            if (state != null)
            {
                // The change key is preferred. The last-modified date is only compared when no
                // change key is present.
                if (changeKey.HasChangeKey)
                {
                    return state.ChangeKey.ChangeKey.Equals(changeKey.ChangeKey);
                }
                else if (changeKey.HasLastModifiedDate)
                {
                    return state.ChangeKey.LastModifiedDate.Equals(changeKey.LastModifiedDate);
                }
            }

            // Message state not tracked. Most likely because of an error before
            return false;
        }

        /// <summary>
        /// Reading ChangeId first probes whether the change id can be read at all. If it throws, no
        /// state is written.
        /// </summary>
        public void UpdateMessageState(IExchangeMessage message)
        {
            try
            {
                ExchangeChangeId temp = message.ChangeId;
            }
            catch
            {
                Logger.Log(Logger.Level.Fatal, "UpdateMessageState", "Unable to retrieve change key");
                return;
            }

            UpdateMessageState(message.Id, message.ChangeId);
        }

        public Object MessageStateLock
        {
            get
            {
                return this.messageStateLock;
            }
        }

        /// <summary>
        /// Returns false when the change id cannot be read, so UpdateMessage dispatches the message
        /// instead of skipping it.
        /// </summary>
        public bool CompareMessageState(IExchangeMessage message)
        {
            ExchangeId id = message.Id;
            ExchangeChangeId changeKey = null;
            try
            {
                changeKey = message.ChangeId;
            }
            catch
            {
                Logger.Log(Logger.Level.Fatal, "CompareMessageState", "Unable to retrieve change key");
                return false;
            }

            return CompareMessageState(id, changeKey);
        }

        /// <summary>
        /// Records the message's extended key so a later Removed change resolving to that key is
        /// ignored by UpdateMessage; id is used only for logging.
        /// </summary>
        public void TrackDeletion(ExchangeId id, IMessageId messageId)
        {
            Logger.Log(Logger.Level.Debug, "TrackDeletion", "Added to deletion map: " + id.ToString());

            // Without an extended key nothing is recorded, and a later deletion of that message
            // will be dispatched.
            if (messageId != null && messageId.ExtendedKey != null && messageId.ExtendedKey.Value != null)
            {
                deletionMap.AddMessageState(new ExchangeId(messageId.ExtendedKey.Value));
            }
            else
            {
                Logger.Log(Logger.Level.Debug, "TrackDeletion", "Empty extended key, appointment was probably never fully synchronized or not tracked by us.");
            }
        }

        /// <summary>
        /// Signature of DispatchMessage subscribers, which receive each created work item.
        /// </summary>
        public delegate void DispatchMessageDelegate(ExchangeMessageWorkItem workItem);
    }
}
