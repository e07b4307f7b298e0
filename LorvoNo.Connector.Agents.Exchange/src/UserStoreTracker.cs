/*
 * Tracks one user's mailbox for the data agent. Initialize prepares the Exchange session and
 * creates a FolderSynchronizer for each folder type the user config enables. Work items each
 * synchronizer dispatches come back through Folder_DispatchMessage, which checks them against the
 * engine queue before posting. The other public methods pass a call on to every created
 * synchronizer, and OpenMessage turns a queued work item into a typed message handle. Initialize
 * has to run first: before it the folder list is empty, so Synchronize and Start do nothing and
 * SynchronizationIdle reports idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Factory;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using LorvoNo.Connector.Agents.Exchange.Messages;
using CalbeNia.Journalling;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Connector.Agents.Exchange
{
    public class UserStoreTracker
    {
        private DataAgent agent;
        private UserConfig userConfig;
        private IExchangeUserSession session;

        internal DataAgent Agent { get { return this.agent; } }
        
        internal IExchangeUserSession Session { get { return this.session; } }

        public int Id { get { return this.userConfig.Id; } }
        public UserConfig Config { get { return this.userConfig; } }

        public bool HasActiveFolders
        {
            get 
            {
                return folders.Any();
            }
        }

        /// <summary>
        /// Filled only by AddFolderSync. A second Initialize call appends another synchronizer per
        /// enabled type, and GetFolder then returns the first one added.
        /// </summary>
        List<FolderSynchronizer> folders = new List<FolderSynchronizer> { };
        
        /// <summary>
        /// Primary constructor for Tracker
        /// </summary>
        public UserStoreTracker(DataAgent agent, UserConfig userConfig, IExchangeUserSession session) 
        {
            this.agent = agent;
            this.userConfig = userConfig;
            this.session = session;
        }

        private void LogDebug(string minorModule, string message)
        {
            Logger.Log(Logger.Level.Debug, "UserStoreTracker", minorModule, message);
        }

        private void LogWarning(string minorModule, string message)
        {
            Logger.Log(Logger.Level.Warning, "UserStoreTracker", minorModule, message);
        }

        private void Log(string minorModule, string message)
        {
            Logger.Log(Logger.Level.Info, "UserStoreTracker", minorModule, message);
        }

        /// <summary>
        /// Pass true when the session was already initialized, so it is not initialized twice.
        /// Folders are added in the order calendar, contact, task. If any step throws, the failure
        /// is logged and false is returned, but synchronizers added before the failure stay in the
        /// list.
        /// </summary>
        public bool Initialize(bool sessionAlreadyInitialized = false)
        {
            try
            {
                if (!sessionAlreadyInitialized)
                {
                    this.session.Initialize();
                }

                if (userConfig.SynchronizeCalendar)
                {
                    this.AddFolderSync(FolderType.Calendar);
                }

                if (userConfig.SynchronizeContact)
                {
                    this.AddFolderSync(FolderType.Contact);
                }

                if (userConfig.SynchronizeTask)
                {
                    this.AddFolderSync(FolderType.Task);
                }
            }
            catch (Exception e)
            {
                this.LogWarning("Initialize", "Unable to load user!: " + e.Message);
                return false;
            }
            return true;
        }

        private void AddFolderSync(FolderType folderType)
        {
            // Tracking is disabled unless the user synchronizes both ways; otherwise the
            // agent-wide ICS-only setting chooses between ICS-only tracking and None.
            bool synchronizationDirectionAllowed = userConfig.SynchronizationDirectionSettings.SynchronizationDirection == SynchronizationDirection.BothWays;
            if (!synchronizationDirectionAllowed)
            {
                this.LogDebug("AddFolderSync", "Tracking disabled for user: " + this.Config.ToString() + " on folder: " + folderType.ToString());
            }
            FolderChangeTrackingFlags flags = FolderChangeTrackingFlags.None;
            if (!synchronizationDirectionAllowed)
            {
                flags = FolderChangeTrackingFlags.TrackingDisabled;
            }
            else if (this.Agent.IcsTrackingOnly)
            {
                flags = FolderChangeTrackingFlags.TrackingIcsOnly;
            }
            FolderSynchronizer synchronizer = new FolderSynchronizer(this, folderType, flags);
            // Every work item this synchronizer dispatches goes through Folder_DispatchMessage
            // before it reaches the engine.
            synchronizer.DispatchMessage += new FolderSynchronizer.DispatchMessageDelegate(Folder_DispatchMessage);
            folders.Add(synchronizer);
        }

        void Folder_DispatchMessage(ExchangeMessageWorkItem workItem)
        {
            this.LogDebug("DispatchMessage", "Dispatch work item to engine: " + workItem.Id.ToString() + " Action: " + workItem.Action.ToString());

            // Compares the new item with queued items that share its key. A queued Added plus a
            // new Added drops the new item, and any queued Removed drops the new item whatever its
            // action. A new Removed marks every queued non-Removed item for removal. Queued items
            // that are not ExchangeMessageWorkItem are ignored.
            List<IMessageWorkItem> toRemove = new List<IMessageWorkItem>();

            foreach (IMessageWorkItem item in this.agent.Engine.FindQueueItems(workItem.Key))
            {
                ExchangeMessageWorkItem exchangeItem = item as ExchangeMessageWorkItem;
                if (exchangeItem != null)
                {
                    if (exchangeItem.Action == MessageAction.Added && workItem.Action == MessageAction.Added)
                    {
                        this.LogDebug("DispatchMessage", "Dropping work item (it's already being processed with action being Added <=> Added) id: " + workItem.Id.ToString());
                        return;
                    }

                    if (exchangeItem.Action == MessageAction.Removed)
                    {
                        this.LogDebug("DispatchMessage", "Dropping work item (message is already being queued to be removed) id: " + workItem.Id.ToString());
                        return;
                    }

                    if (exchangeItem.Action != MessageAction.Removed && workItem.Action == MessageAction.Removed)
                    {
                        this.LogDebug("DispatchMessage", "Removing queued work items because of pending delete: " + workItem.Id.ToString());
                        toRemove.Add(exchangeItem);
                    }
                }
            }

            // Removals wait until the scan ends, so if a later queued Removed item causes an early
            // return, the items collected so far stay queued.
            foreach (IMessageWorkItem rem in toRemove)
            {
                this.agent.Engine.RemoveWaitingQueueItem(rem);
            }

            // Reached only when no rule dropped the item; e.g. a new Removed with one queued Added
            // first removes that Added item and then posts the Removed.
            this.agent.Engine.PostMessageWorkItem(workItem);
        }


        /// <summary>
        /// Runs the agent's message initializer on the handle's message and returns the same
        /// handle, so OpenMessage can return its result directly.
        /// </summary>
        internal IMessageHandle InitializeMessage(IMessageHandle handle)
        {
            this.Agent.FireMessageInitializer(handle.Message);
            return handle;
        }

        /// <summary>
        /// When the session returns null, the context is built from the work item alone, so a
        /// handle is still returned. Any folder type other than the three handled yields null.
        /// </summary>
        internal IMessageHandle OpenMessage(ExchangeMessageWorkItem workItem)
        {
            switch (workItem.Folder.Type)
            {
                case FolderType.Task:
                    IExchangeTask task = this.session.OpenMessage<IExchangeTask>(workItem.Folder.Type, workItem.Id, false);
                    if (task != null)
                    {
                        return this.InitializeMessage(new TaskMessageContext(workItem, task).GetInterface());
                    }
                    return this.InitializeMessage(new TaskMessageContext(workItem).GetInterface());

                case FolderType.Calendar:
                    IExchangeAppointment appointment = this.session.OpenMessage<IExchangeAppointment>(workItem.Folder.Type, workItem.Id, false);
                    if (appointment != null)
                    {
                        return this.InitializeMessage(new AppointmentMessageContext(workItem, appointment).GetInterface());
                    }
                    return this.InitializeMessage(new AppointmentMessageContext(workItem).GetInterface());

                case FolderType.Contact:
                    IExchangeContact contact = this.session.OpenMessage<IExchangeContact>(workItem.Folder.Type, workItem.Id, false);
                    if (contact != null)
                    {
                        return this.InitializeMessage(new ContactMessageContext(workItem, contact).GetInterface());
                    }
                    return this.InitializeMessage(new ContactMessageContext(workItem).GetInterface());
            }
            return null;
        }

        public FolderSynchronizer GetFolder(FolderType type)
        {
            foreach (FolderSynchronizer synchronizer in folders)
            {
                if (synchronizer.Type == type)
                {
                    return synchronizer;
                }
            }
            return null;
        }

        public void Synchronize()
        {
            foreach (FolderSynchronizer synchronizer in folders)
            {
                synchronizer.Synchronize();
            }
        }

        /// <summary>
        /// Gives each synchronizer its own unsignalled event before starting it, then blocks until
        /// every event is set. WaitAll is skipped when there are no folders because it rejects an
        /// empty array.
        /// </summary>
        public void SynchronizeAndWaitForCompletion()
        {
            List<EventWaitHandle> handles = new List<EventWaitHandle> { };

            foreach (FolderSynchronizer synchronizer in folders)
            {
                ManualResetEvent hnd = new ManualResetEvent(false);
                handles.Add(hnd);
                synchronizer.ExternalTrackingHandle = hnd;
                synchronizer.Synchronize();
            }

            if (handles.Any())
            {
                WaitHandle.WaitAll(handles.ToArray());
            }
        }

        /// <summary>
        /// Only calendar and task folders get housekeeping; contacts are left out. A type is also
        /// skipped if its config flag is off or no synchronizer exists for it.
        /// </summary>
        public void StartHousekeeping(DateTime utcLastRun)
        {
            if (userConfig.SynchronizeCalendar)
            {
                FolderSynchronizer calendar = this.GetFolder(FolderType.Calendar);
                if (calendar != null)
                {
                    calendar.StartHousekeeping(utcLastRun);
                }
            }

            if (userConfig.SynchronizeTask)
            {
                FolderSynchronizer tasks = this.GetFolder(FolderType.Task);
                if (tasks != null)
                {
                    tasks.StartHousekeeping(utcLastRun);
                }
            }

        }

        /// <summary>
        /// True only when every synchronizer reports idle; with no folders it returns true.
        /// </summary>
        public bool SynchronizationIdle()
        {
            foreach (FolderSynchronizer synchronizer in folders)
            {
                if (!synchronizer.SynchronizationIdle())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Starts each synchronizer's listener; it has no effect before Initialize has added
        /// folders.
        /// </summary>
        public void Start()
        {
            foreach (FolderSynchronizer synchronizer in folders)
            {
                synchronizer.StartListener();
            }
        }
    }
}
