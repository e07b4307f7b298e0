/*
 * Gives one user's mailbox to the synchronizer. Initialize opens the user's message store through
 * the shared session's backend and records calendar, contact and task folders in _folders. It
 * takes them from the IPM folder list when that list can be read, and from the store's special
 * folders otherwise. The other methods look folders up in that list, so Initialize must succeed
 * first; when a requested folder is missing, it disposes the store, clears the list and throws.
 * Messages are opened, created and deleted through the store, identifiers go through the session's
 * resolver, and the two Find methods scan a date range in batches of 20.
 */
namespace LorvoNo.Connector.Exchange.MessagingApi
{
    using System;
    using System.IO;
    using System.Diagnostics;
    using System.Collections.Generic;
    using Connector.Exchange.Interface;
    using Connector.Exchange.Proxy;
    using Connector.Exchange.Proxy.Common;
    using Connector.Exchange.Proxy.ChangeSet;
    using Connector.Exchange.MessagingApi;
    using Connector.Exchange.MessagingApi.ChangeSet;
    using Connector.Exchange.MessagingApi.Identification;
    using Connector.Exchange.MessagingApi.Messages;
    using Connector.Exchange.Proxy.Messages;

    /// <summary>
    /// Holds the shared session, the opened store and the folder list for one account. The store is
    /// null until Initialize succeeds, and it is disposed and reset to null when a requested folder
    /// cannot be found.
    /// </summary>
    public class MessagingApiUserSession : IExchangeUserSession
    {
        // Session information
        protected MessagingApiSession _session;
        protected MessageStore _store;
        protected IExchangeUserSessionState _state;
        protected string _accountName;
        /// <summary>
        /// Raw account identifier: for PersonalStore providers it is wrapped in an EntryId to open
        /// the store record, while other providers open the store by account name.
        /// </summary>
        protected byte[] _accountId;

        // Properties
        public IExchangeSession Session => _session;
        public MessageStore Store => _store;
        public IExchangeUserSessionState State => _state;

        // Legacy switch used for direct entryid compare instead of IPM object comparison
        private static bool DirectFolderCompare = false;

        /// <summary>
        /// Runs once for the type before first use. The trailing-byte folder comparison is enabled
        /// when a file named direct.cmp exists in the directory of the running executable; any
        /// exception while locating it leaves the comparison off.
        /// </summary>
        static MessagingApiUserSession()
        {
            try
            {
                // Check for direct.cmp flag
                DirectFolderCompare = File.Exists(
                                          Path.Combine(
                                              Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "direct.cmp"));
            }
            catch
            {
            }
        }

        // Variables
        protected List<MessagingApiFolder> _folders = new List<MessagingApiFolder>();

        /// <summary>
        /// Only stores references; no store is opened here.
        /// </summary>
        public MessagingApiUserSession(MessagingApiSession session, string accountName, byte[] accountId, IExchangeUserSessionState state)
        {
            _session = session;

            _accountName = accountName;
            _accountId = accountId;
            _state = state;
        }

        public void Initialize()
        {
            // Log pending request
            LogDebug("Initialize", "Initializing folder synchronizers...");

            // Get User Folders from Message Store by account name.
            try
            {
                // PersonalStore providers open the store record from the account identifier bytes,
                // and all others open by account name. Any exception is logged and swallowed, so
                // the null check below reports the failure.
                if (_session.ProviderType == ProviderType.PersonalStore)
                {
                    LogDebug("Initialize", "Opening message store for user: " + (new EntryId(_accountId)));
                    _store = _session.Backend.OpenMessageStoreRecord(new EntryId(_accountId), false);
                }
                else
                {
                    LogDebug("Initialize", "Opening message store for user: " + _accountName);
                    _store = _session.Backend.OpenMessageStore(_accountName, false);
                }
            }
            catch (Exception ex)
            {
                Log("Initialize", "Error during OpenMessageStore(): " + ex.Message);
                LogDebug("Initialize", "Stacktrace: " + ex);
            }

            // Reached with a null store both when opening threw and when the backend returned
            // null.
            if (_store == null)
            {
                LogWarning("Initialize", "Unable to open message store of user (account: " + _accountName + ")");
                throw new Exception("Unable to open message store of user (account: " + _accountName + ")");
            }

            // Retrieve default IPM folders
            EntryId[] defaultIpmFolders = _store.GetDefaultIPMFolders();

            // Indication message store cannot properly query default folders.. (corrupt ost file issue)
            if (defaultIpmFolders != null && defaultIpmFolders.Length < 1) // Its has to be an array if its not NULL
            {
                LogWarning("Initialize", "Unable to retrieve default IPM folders for user (account: " + _accountName + ")");
                // An empty array becomes null, and with null LoadIpmFolders accepts the first
                // folder of each matching class without checking any default list.
                defaultIpmFolders = null;
            }

            // Retrieve IPM folders 
            IPMFolder[] ipmFolders = null;

            // A failure here is only logged; ipmFolders stays null and the special-folder path is
            // taken instead.
            try
            {
                ipmFolders = _store.GetIPMFolders();
            }
            catch (Exception)
            {
                LogWarning("Initialize", "Unable to retrieve IPM folders for user: (account: " + _accountName + ")");
            }

            // Try to figure out synchronizable folders!
            if (ipmFolders != null && ipmFolders.Length > 0)
            {
                LogDebug("Initialize", "Loading IPM folders");
                // Both paths add records through AddFolder, so _folders has the same shape
                // whichever source filled it.
                LoadIpmFolders(ipmFolders, defaultIpmFolders);
            }
            else
            {
                // Just identify some special folders!
                LogDebug("Initialize", "Loading Special Folders");
                LoadSpecialFolders();
            }

            // Check IPM folders
            if ((_state.SynchronizeCalendar && this.GetFolder(FolderType.Calendar) == null) || (_state.SynchronizeContact && this.GetFolder(FolderType.Contact) == null) || (_state.SynchronizeTask && this.GetFolder(FolderType.Task) == null))
            {
                // A folder counts as missing only for types whose synchronize flag is set; the
                // default folder ids reported by the store are logged afterwards to show what it
                // returned.
                LogWarning("InitializeIPM", "Unable to locate appointment, contact or task IPM folder on Exchange User account, make sure the synchronizer user has sufficient rights to the following account: " + _accountName);

                if (defaultIpmFolders == null)
                    LogWarning("InitializeIPM", "No default folders!");
                else
                    foreach (EntryId id in defaultIpmFolders)
                        LogWarning("InitializeIPM", "Default folder: " + id);

                // Dispose of store!
                _store.Dispose();
                // The store and the folder list are both reset before throwing, so a failed
                // Initialize leaves no folders behind for GetFolder to return.
                _store = null;

                _folders.Clear();

                throw new Exception("Not all necessary folders available (account: " + _accountName + ")");
            }
        }

        /// <summary>
        /// For each synchronized type, asks the store for the special folder id and then its source
        /// key. A folder is added only when both are non-null, so a type can stay unrecorded and
        /// make Initialize throw.
        /// </summary>
        protected void LoadSpecialFolders()
        {
            // Special folders
            if (_state.SynchronizeCalendar)
            {
                EntryId id = _store.GetSpecialFolderCalendar();
                LogDebug("Initialize", "Trying to resolve special folder Calendar: " + id);
                if (id != null)
                {
                    EntryId folderSourceKey = _store.GetFolderSourceKey(id);
                    LogDebug("Initialize", "Trying to resolve special folder Calendar Source Key: " + folderSourceKey);
                    if (folderSourceKey != null)
                        AddFolder(FolderType.Calendar, id, folderSourceKey);
                }
            }

            if (_state.SynchronizeContact)
            {
                EntryId id = _store.GetSpecialFolderContact();
                LogDebug("Initialize", "Trying to resolve special folder Contact: " + id);
                if (id != null)
                {
                    EntryId folderSourceKey = _store.GetFolderSourceKey(id);
                    LogDebug("Initialize", "Trying to resolve special folder Contact Source Key: " + folderSourceKey);
                    if (folderSourceKey != null)
                        AddFolder(FolderType.Contact, id, folderSourceKey);
                }
            }

            if (_state.SynchronizeTask)
            {
                EntryId id = _store.GetSpecialFolderTask();
                LogDebug("Initialize", "Trying to resolve special folder Task: " + id);
                if (id != null)
                {
                    EntryId folderSourceKey = _store.GetFolderSourceKey(id);
                    LogDebug("Initialize", "Trying to resolve special folder Task Source Key: " + folderSourceKey);
                    if (folderSourceKey != null)
                        AddFolder(FolderType.Task, id, folderSourceKey);
                }
            }
        }
        /// <summary>
        /// Normalizes the source key only when it is exactly 22 bytes: it is passed to
        /// ExchangeIdentifierResolver.SpliceSourceKey and the first element of the result is kept.
        /// Any other length, or a null key, leaves the normalized key null. No duplicate check is
        /// made here; LoadIpmFolders checks GetFolder before calling.
        /// </summary>
        private void AddFolder(FolderType folderType, EntryId folderId, EntryId folderSourceKey)
        {
            EntryId normalized = null;

            if (folderSourceKey != null && folderSourceKey.Id.Length == 22)
            {
                var result = ExchangeIdentifierResolver.SpliceSourceKey(folderSourceKey.Id);
                normalized = new EntryId(result[0]);
            }
            
            var folder = new MessagingApiFolder()
            {
                FolderType = folderType,
                FolderId = folderId,
                FolderSourceKey = folderSourceKey,
                FolderSourceKeyNormalized = normalized
            };

            _folders.Add(folder);
        }

        /// <summary>
        /// Walks the IPM folders in the order the store returns them and keeps the first accepted
        /// folder for each of the task, appointment and contact container classes. Other container
        /// classes match no case and are ignored, and each continue inside the switch moves on to
        /// the next folder.
        /// </summary>
        protected void LoadIpmFolders(IPMFolder[] ipmFolders, EntryId[] defaultFolders)
        {
            foreach (IPMFolder folder in ipmFolders)
            {
                string containerClass = folder.ContainerClass;
                switch (containerClass)
                {
                    #region Task
                    case "IPF.Task":
                        // Check default folder
                        if (this.GetFolder(FolderType.Task) != null)
                            continue;            // Ignore multiple task folders!

                        Log("Initialize", "Found task folder: " + folder.Id);

                        // When a default list exists but holds no byte-equal id, the folder must
                        // still be matched as a default folder. The backend's CompareEntryIDs is
                        // tried first, then the trailing-byte check if it is enabled. With no
                        // default list, the folder is accepted directly.
                        if (defaultFolders != null && !Array.Exists(defaultFolders, defaultId => defaultId.Equals(folder.Id)))
                        {
                            bool found = false;

                            // Check default list
                            foreach (EntryId id in defaultFolders)
                                if (_session.Backend.CompareEntryIDs(id, folder.Id))
                                {
                                    found = true;
                                    break;
                                }

                            // Treats two ids as the same folder when their last 8 bytes are equal,
                            // whatever their lengths. Example: a 46-byte id and a 70-byte id whose
                            // final 8 bytes match are counted as found. Ids shorter than 8 bytes
                            // are never matched this way.
                            if (DirectFolderCompare && !found)
                            {
                                // Try matching EntryID attributes of the folder ID and the found ID
                                foreach (EntryId id in defaultFolders)
                                {
                                    // Check ID length
                                    if (id.Id.Length >= 8 && folder.Id.Id.Length >= 8)
                                    {
                                        // Iterate over id backwards to find a match
                                        bool matched = true;
                                        // i = 0 compares the final byte of both ids and i = 7
                                        // compares the eighth byte from the end; the first
                                        // difference ends the check for that default id.
                                        for (int i = 0; i < 8; i++)
                                        {
                                            // Check for not matching
                                            if (id.Id[id.Id.Length - i - 1] != folder.Id.Id[folder.Id.Id.Length - i - 1])
                                            {
                                                matched = false;
                                                break;
                                            }
                                        }

                                        // Found!
                                        if (matched)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!found)
                            {
                                // Skip folder
                                Log("Initialize", "- Skipping task folder, does not exist in default list");
                                continue;
                            }
                        } // else we're on an Exchange store, so we automatically get the appointment, contact and task folder
                        
                        // Yeah, its the task folder
                        if (_state.SynchronizeTask)
                        {
                            // Only a synchronized type is recorded. With the flag off nothing is
                            // added, so the GetFolder check above keeps returning null and every
                            // later task folder is examined and logged in the same way.
                            AddFolder(FolderType.Task, folder.Id, folder.SourceKey);
                        }
                        else
                        {
                            Log("Initialize", "- Ignoring folder (!SynchronizeTask)");
                        }
                        break;
                    #endregion

                    #region Appointment
                    // Same acceptance steps as the task case, applied to appointment folders,
                    // which are recorded as FolderType.Calendar.
                    case "IPF.Appointment":
                        if (this.GetFolder(FolderType.Calendar) != null)
                            continue;    // Ignore multiple appointment folders

                        Log("Initialize", "Found appointment folder: " + folder.Id);

                        if (defaultFolders != null && !Array.Exists(defaultFolders, defaultId => defaultId.Equals(folder.Id)))
                        {
                            bool found = false;

                            // Check default list
                            foreach (EntryId id in defaultFolders)
                                if (_session.Backend.CompareEntryIDs(id, folder.Id))
                                {
                                    found = true;
                                    break;
                                }


                            // Same trailing 8-byte comparison as in the task case.
                            if (DirectFolderCompare && !found)
                            {
                                // Try matching EntryID attributes of the folder ID and the found ID
                                foreach (EntryId id in defaultFolders)
                                {
                                    // Check ID length
                                    if (id.Id.Length >= 8 && folder.Id.Id.Length >= 8)
                                    {
                                        // Iterate over id backwards to find a match
                                        bool matched = true;
                                        for (int i = 0; i < 8; i++)
                                        {
                                            // Check for not matching
                                            if (id.Id[id.Id.Length - i - 1] != folder.Id.Id[folder.Id.Id.Length - i - 1])
                                            {
                                                matched = false;
                                                break;
                                            }
                                        }

                                        // Found!
                                        if (matched)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!found)
                            {
                                // Skip folder
                                Log("Initialize", "- Skipping appointment folder, does not exist in default list");
                                continue;
                            }
                        } // else we're on an Exchange store, so we automatically get the appointment, contact and task folder

                        // Yeah, it's the calendar folder
                        if (_state.SynchronizeCalendar)
                        {
                            AddFolder(FolderType.Calendar, folder.Id, folder.SourceKey);
                        }
                        else
                        {
                            Log("Initialize", "- Ignoring appointment (!SynchronizeCalendar)");
                        }
                        break;
                    #endregion

                    #region Contact
                    // Same acceptance steps as the task case, applied to contact folders.
                    case "IPF.Contact":
                        if (this.GetFolder(FolderType.Contact) != null)
                            continue;    // Ignore multiple contact folders

                        Log("Initialize", "Found contact folder: " + folder.Id);

                        if (defaultFolders != null && !Array.Exists(defaultFolders, defaultId => defaultId.Equals(folder.Id)))
                        {
                            bool found = false;

                            // Check default list
                            foreach (EntryId id in defaultFolders)
                                if (_session.Backend.CompareEntryIDs(id, folder.Id))
                                {
                                    found = true;
                                    break;
                                }

                            if (DirectFolderCompare && !found)
                            {
                                // Try matching EntryID attributes of the folder ID and the found ID
                                foreach (EntryId id in defaultFolders)
                                {
                                    // Check ID length
                                    if (id.Id.Length >= 8 && folder.Id.Id.Length >= 8)
                                    {
                                        // Iterate over id backwards to find a match
                                        bool matched = true;
                                        for (int i = 0; i < 8; i++)
                                        {
                                            // Check for not matching
                                            if (id.Id[id.Id.Length - i - 1] != folder.Id.Id[folder.Id.Id.Length - i - 1])
                                            {
                                                matched = false;
                                                break;
                                            }
                                        }

                                        // Found!
                                        if (matched)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!found)
                            {
                                // Skip folder
                                Log("Initialize", "- Skipping contact folder, does not exist in default list");
                                continue;
                            }
                        } // else we're on an Exchange store, so we automatically get the appointment, contact and task folder

                        // Yeah, it's the contact folder
                        if (_state.SynchronizeContact)
                        {
                            AddFolder(FolderType.Contact, folder.Id, folder.SourceKey);
                        }
                        else
                        {
                            Log("Initialize", "- Ignoring contact (!SynchronizeContact)");
                        }
                        break;
                        #endregion
                }
            }
        }

        /// <summary>
        /// Exchange providers get an IcsChangeSetProvider and every other provider type a
        /// SequentialChangeSetProvider, each bound to the entry id of the folder that Initialize
        /// recorded for the type.
        /// </summary>
        public IChangeSetProvider GetChangeSetProvider(FolderType folderType)
        {
            switch (_session.ProviderType)
            {
                case ProviderType.Exchange:
                    return new IcsChangeSetProvider(this, folderType, GetFolder(folderType).FolderId);

                case ProviderType.PersonalStore:
                default:
                    return new SequentialChangeSetProvider(this, folderType, GetFolder(folderType).FolderId);
            }
        }

        /// <summary>
        /// Opens an advise sink on the recorded folder, passing true as the second argument only
        /// for Exchange providers. A null handle becomes an exception; otherwise the handle and
        /// folder are wrapped in an AdviseSinkChangeNotifier.
        /// </summary>
        public IChangeNotifier GetChangeNotifier(FolderType folderType)
        {
            MessagingApiFolder folder = this.GetFolder(folderType);
            AdviseSinkHandle hNotify = _store.OpenAdviseSink(folder.FolderId, (_session.ProviderType == ProviderType.Exchange));

            if (hNotify == null)
                throw new Exception("Unable to open advise sink for folder: " + folderType + " for user:" + _accountName);

            return new AdviseSinkChangeNotifier(this, hNotify, folder);
        }

        /// <summary>
        /// Linear search that returns the first record of the given type, or null when none was
        /// added. Within one Initialize call, at most one record per type is added.
        /// </summary>
        public MessagingApiFolder GetFolder(FolderType folderType)
        {
            // Get folder by type
            foreach (MessagingApiFolder record in _folders)
                if (record.FolderType == folderType)
                    return record;

            return null;
        }

        // Wrapper methods
        private void LogDebug(string minorModule, string message)
        {
            Logger.Log(Logger.Level.Debug, this.GetType().Name, minorModule, message);
        }

        /// <summary>
        /// Warnings are written at the Error level.
        /// </summary>
        private void LogWarning(string minorModule, string message)
        {
            Logger.Log(Logger.Level.Error, this.GetType().Name, minorModule, message);
        }

        private void Log(string minorModule, string message)
        {
            Logger.Log(Logger.Level.Info, this.GetType().Name, minorModule, message);
        }

        /// <summary>
        /// Concatenating this session into a string yields the account name.
        /// </summary>
        public override string ToString()
        {
            return _accountName;
        }

        /// <summary>
        /// Translation is delegated to the resolver chosen by MessagingApiSession.InitializeRoot,
        /// which differs between Exchange and other providers.
        /// </summary>
        public ExchangeId Resolve(FolderType folder, IMessageId id)
        {
            return _session.Resolver.MakeId(this, folder, id);
        }

        public string ResolveAsEntryId(FolderType folder, IMessageId id)
        {
            // Same resolution as Resolve, with the identifier bytes rendered as a string by
            // HexStringConverter.
            return HexStringConverter.ToString(_session.Resolver.MakeId(this, folder, id).Identifier);
        }

        public ExchangeId ResolveEntryId(ExchangeId entryId)
        {
            // Returns the given id unchanged.
            return entryId;
        }

        public IMessageId ResolveDeleted(FolderType folder, ExchangeId messageKey)
        {
            return _session.Resolver.ResolveDeleted(this, folder, messageKey);
        }

        /// <summary>
        /// Converts the id to an EntryId, where a null id becomes an empty EntryId, and opens it
        /// with the store method for the folder type. Unsupported types throw ArgumentException,
        /// and a null message from the store yields default(TMessage) instead of an activated
        /// wrapper.
        /// </summary>
        public TMessage OpenMessage<TMessage>(FolderType folderType, ExchangeId id, bool isDelete = false) where TMessage : IExchangeMessage
        {
            Message message = null;
            switch (folderType)
            {
                case FolderType.Calendar:
                    message = _store.OpenAppointmentMessage(IdConverter.ToEntryId(id));
                    break;

                case FolderType.Contact:
                    message = _store.OpenContactMessage(IdConverter.ToEntryId(id));
                    break;

                case FolderType.Task:
                    message = _store.OpenTaskMessage(IdConverter.ToEntryId(id));
                    break;

                default:
                    throw new ArgumentException("Unable to open message of type: " + folderType);
            }

            if (message != null)
                return MessagingApiMessage.Activate<TMessage>(this, message);
            else
                return default(TMessage);
        }

        /// <summary>
        /// Creates the message in the folder recorded for the type and wraps it with
        /// MessagingApiMessage.Activate; when activation returns a wrapper, Create is called on it
        /// before it is returned. A null message from the store yields default(TMessage).
        /// </summary>
        public TMessage CreateMessage<TMessage>(FolderType folderType) where TMessage : IExchangeMessage
        {
            Message message = null;
            switch (folderType)
            {
                case FolderType.Calendar:
                    message = _store.CreateAppointmentMessage(this.GetFolder(folderType).FolderId);
                    break;

                case FolderType.Contact:
                    message = _store.CreateContactMessage(this.GetFolder(folderType).FolderId);
                    break;

                case FolderType.Task:
                    message = _store.CreateTaskMessage(this.GetFolder(folderType).FolderId);
                    break;

                default:
                    throw new ArgumentException("Unable to open message of type: " + folderType);
            }

            if (message != null)
            {
                TMessage exchangeMessage = MessagingApiMessage.Activate<TMessage>(this, message);
                if (exchangeMessage != null)
                {
                    ((exchangeMessage as MessagingApiMessage)).Create();
                }
                return exchangeMessage;
            }
            else
                return default(TMessage);
        }

        public bool DeleteMessage(FolderType folderType, ExchangeId id)
        {
            // Needs both the recorded folder id and the message id; the store's boolean result is
            // returned as is.
            return _store.DeleteMessage(GetFolder(folderType).FolderId, IdConverter.ToEntryId(id));
        }

        /// <summary>
        /// Collects the ids of items in the folder whose start date is before endDate, reading the
        /// store's iterator 20 items at a time. The last argument is true only for the Task folder
        /// type.
        /// </summary>
        public List<ExchangeId> FindMessagesTimespan(FolderType folderType, DateTime startDate, DateTime endDate)
        {
            List<ExchangeId> result = new List<ExchangeId>();
            using (MessageTableIterator iterator = this.Store.FindMessagesTimespan(this.GetFolder(folderType).FolderId, startDate, endDate, folderType == FolderType.Task))
            {
                // A null iterator yields an empty list.
                if (iterator != null)
                {
                    int count = 0;

                    // The loop ends only after a batch adds nothing, either because it is empty or
                    // because its first item already starts at or after endDate. A batch that
                    // breaks part-way still leaves count above zero, so another batch is read.
                    // Example: a batch of 20 whose sixth item starts at endDate adds 5 ids and
                    // reads on.
                    do
                    {
                        count = 0;

                        foreach (MessageTableItem item in iterator.NextMessageBatch(20))
                        {
                            if (item.StartDate >= endDate)
                                break;

                            ++count;

                            

                            Logger.Log(Logger.Level.Info, "Housekeeping", "Scan", "Item: " + item.StartDate + " Folder: " + folderType);

                            result.Add(IdConverter.ToExchangeId(item.Id));
                        }
                    } while (count > 0);

                }
            }
            return result;
        }

        /// <summary>
        /// Same batched scan as FindMessagesTimespan, built on the store's recurring-item query.
        /// </summary>
        public List<ExchangeId> FindMessagesTimespanRecurring(FolderType folderType, DateTime startDate, DateTime endDate)
        {
            List<ExchangeId> result = new List<ExchangeId>();
            using (MessageTableIterator iterator = this.Store.FindMessagesTimespanRecurring(this.GetFolder(folderType).FolderId, startDate, endDate))
            {
                if (iterator != null)
                {
                    int count = 0;

                    do
                    {
                        count = 0;

                        foreach (MessageTableItem item in iterator.NextMessageBatch(20))
                        {
                            // Each batch stops at the first item that starts at or after endDate,
                            // ends before startDate, or is not recurring; only the items before
                            // that point are collected.
                            if (item.StartDate >= endDate || item.EndDate < startDate || !item.IsRecurring) // Search as long as we look into the future but stop when we look deeper back into the past (messages should be ordered by date)
                                break;

                            ++count;

                            Logger.Log(Logger.Level.Info, "Housekeeping", "ScanRecurring", "Item: " + item.StartDate + " Folder: " + folderType);

                            result.Add(IdConverter.ToExchangeId(item.Id));
                        }
                    } while (count > 0);

                }
            }
            return result;
        }
    }
}
