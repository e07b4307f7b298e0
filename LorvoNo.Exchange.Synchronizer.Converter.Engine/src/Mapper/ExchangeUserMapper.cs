namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using LorvoNo.Connector.Exchange.Interface;
    using LorvoNo.Exchange.Synchronizer.Conv;
    using LorvoNo.Exchange.Synchronizer.Conv.Definition;
    using LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper;

    using Microsoft.Exchange.WebServices.Data;

    using CalbeNia.DAL;
    using EntryId = LorvoNo.Connector.Exchange.Interface.EntryId;

    /// <summary>
    /// The exchange user mapper.
    /// </summary>
    public class ExchangeUserMapper {
        /// <summary>
        /// The folder state.
        /// </summary>
        private class FolderState {
            /// <summary>
            /// Gets or sets the folder.
            /// </summary>
            public FolderType Folder { get; set; }

            /// <summary>
            /// Gets or sets the id.
            /// </summary>
            public EntryId Id { get; set; }

            /// <summary>
            /// Gets or sets the source key.
            /// </summary>
            public EntryId SourceKey { get; set; }
        }

        /// <summary>
        /// The _folders.
        /// </summary>
        private readonly List<FolderState> _folders = new List<FolderState>();

        /// <summary>
        /// Gets or sets a value indicating whether direct folder compare.
        /// </summary>
        public bool DirectFolderCompare { get; set; }

        /// <summary>
        /// The convert id.
        /// </summary>
        /// <param name="uniqueId">
        /// The unique id.
        /// </param>
        /// <returns>
        /// The base64 decoded bytes of the id as a hex string.
        /// </returns>
        private string ConvertId(string uniqueId) {
            // Null and empty ids are returned unchanged. Any other value must be valid base64, or
            // FromBase64String throws.
            if (!string.IsNullOrEmpty(uniqueId)) {
                // Turns the base64 EWS id into the hex text stored in ConvertedExternalId. For
                // example, "AAEC" decodes to the bytes 00 01 02 and becomes their hex string.
                return HexStringConverter.ToString(System.Convert.FromBase64String(uniqueId));
            }

            return uniqueId;
        }

        /// <summary>
        /// The convert.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="backend">
        /// The backend.
        /// </param>
        /// <param name="store">
        /// The store.
        /// </param>
        /// <param name="user">
        /// The user.
        /// </param>
        public void Convert(ExchangeWebServiceSession session, Backend backend, MessageStore store, UserDefinition user) {
            // Load folder source keys from mapi
            this.LoadFolders(backend, store);

            // Appointments
            var folder = this.GetFolder(FolderType.Calendar);
            // Appointments are converted only when a calendar folder was found. Otherwise every
            // appointment is left unchanged.
            if (folder != null) {
                // Open session in user folder
                ExchangeWebServiceWrapper exchangeService = session.OpenUserSession(user.ConvertedUserStoreId, new byte[0]);

                // Items with a blank ExternalId are skipped and keep their current
                // ConvertedExternalId. The rest are sent in batches of twenty, so each batch needs
                // one store call and one ConvertIds call.
                foreach (var items in (from id in user.Appointments
                                      where !string.IsNullOrWhiteSpace(id.ExternalId)
                                      select id)
                    .InBatchesOf(20)) {
                    List<ConversionState<AppointmentDefinition>> appointments = new List<ConversionState<AppointmentDefinition>>();
                                          foreach (AppointmentDefinition appointment in items) {
                                              ConversionLogger.Log("Converting appointment: " + appointment.AppointmentId);

                                              appointments.Add(
                                                  new ConversionState<AppointmentDefinition>
                                                  {
                                                      Item = appointment,
                                                      SourceKey = new EntryId(HexStringConverter.ToByteArray(appointment.ExternalId))
                                                  });
                                          }

                    // Convert source keys to entryids
                    var result = store.ConvertSourceKeyToEntryIdArray(
                        folder.SourceKey, 
                        appointments.Select(item => item.SourceKey).ToArray());

                    // Assign back to appointments
                    if (result != null) {
                        // Assignment follows the order of the result array, so the store must
                        // return one entry per source key in the order the keys were given.
                        for (int n = 0; n < result.Length; n++) {
                            appointments[n].EntryId = result[n];
                        }
                    }

                    // Prepare convert ids
                    List<AlternateId> entryIds = new List<AlternateId>();
                    // The states sent, in the order of entryIds and so of the responses.
                    List<ConversionState<AppointmentDefinition>> sent = new List<ConversionState<AppointmentDefinition>>();
                    for (int n = 0; n < appointments.Count; n++) {
                        // Items whose source key did not resolve to a non-empty entry id are not
                        // sent to the service.
                        if (appointments[n].EntryId != null && appointments[n].EntryId.Id != null && appointments[n].EntryId.Id.Length > 0) {
                            entryIds.Add(
                                new AlternateId(
                                    IdFormat.HexEntryId, appointments[n].EntryId.ToString(), user.ConvertedUserStoreId));
                            sent.Add(appointments[n]);
                        }
                    }

                    // A batch with no entry id is skipped without a request.
                    if (entryIds.Count == 0) continue;

                    // Resolve them
                    var response = exchangeService.DoOnce(service => service.ConvertIds(entryIds.ToArray(), IdFormat.EwsId));

                    // Each response is written back to the sent state at the same position.
                    for (int n = 0; n < response.Count; n++) {
                        var id = response[n];
                        // Items whose conversion returned an error keep their previous
                        // ConvertedExternalId. They are not retried.
                        if (id.ErrorCode == ServiceError.NoError) {
                            // Convert to hex string
                            sent[n].Item.ConvertedExternalId = ConvertId(((AlternateId)id.ConvertedId).UniqueId);
                            ConversionLogger.Log("Appointment: " + sent[n].Item.AppointmentId + " -> " + sent[n].Item.ConvertedExternalId);
                        }
                    }
                }
            }

            // Tasks
            folder = this.GetFolder(FolderType.Task);
            // Tasks are converted only when a task folder was found.
            if (folder != null) {
                // Open session in user folder
                ExchangeWebServiceWrapper exchangeService = session.OpenUserSession(user.ConvertedUserStoreId, new byte[0]);

                // The same filtering and batching of twenty as for appointments applies to tasks.
                foreach (var items in (from id in user.Tasks
                                      where !string.IsNullOrWhiteSpace(id.ExternalId)
                                      select id)
                    .InBatchesOf(20)) {
                    List<ConversionState<TaskDefinition>> tasks = new List<ConversionState<TaskDefinition>>();
                    foreach (TaskDefinition task in items) {
                        ConversionLogger.Log("Converting task: " + task.AppointmentId);

                        tasks.Add(
                            new ConversionState<TaskDefinition>
                            {
                                Item = task, 
                                SourceKey = new EntryId(HexStringConverter.ToByteArray(task.ExternalId))
                            });
                    }

                    // Convert source keys to entryids
                    var result = store.ConvertSourceKeyToEntryIdArray(
                        folder.SourceKey, 
                        tasks.Select(item => item.SourceKey).ToArray());

                    // Assign back to tasks
                    if (result != null) {
                        for (int n = 0; n < result.Length; n++) {
                            // Positions match the order of the source keys sent for this batch.
                            tasks[n].EntryId = result[n];
                        }
                    }

                    // Prepare convert ids
                    List<AlternateId> entryIds = new List<AlternateId>();
                    // The states sent, in the order of entryIds and so of the responses.
                    List<ConversionState<TaskDefinition>> sent = new List<ConversionState<TaskDefinition>>();
                    for (int n = 0; n < tasks.Count; n++) {
                        if (tasks[n].EntryId != null && tasks[n].EntryId.Id != null && tasks[n].EntryId.Id.Length > 0) {
                            entryIds.Add(
                                new AlternateId(
                                    IdFormat.HexEntryId, tasks[n].EntryId.ToString(), user.ConvertedUserStoreId));
                            sent.Add(tasks[n]);
                        }
                    }

                    // A batch with no entry id is skipped without a request.
                    if (entryIds.Count == 0) continue;

                    // Resolve them
                    var response = exchangeService.DoOnce(service => service.ConvertIds(entryIds.ToArray(), IdFormat.EwsId));

                    for (int n = 0; n < response.Count; n++) {
                        var id = response[n];
                        // Tasks whose conversion failed keep their previous ConvertedExternalId.
                        if (id.ErrorCode == ServiceError.NoError) {
                            // Convert to hex string
                            sent[n].Item.ConvertedExternalId = ConvertId(((AlternateId)id.ConvertedId).UniqueId);
                            ConversionLogger.Log("Task: " + sent[n].Item.AppointmentId + " -> " + sent[n].Item.ConvertedExternalId);
                        }
                    }
                }
            }

            // Contacts and Selections
            folder = this.GetFolder(FolderType.Contact);
            // Contacts and selections both resolve against the contact folder. Without it, neither
            // is converted.
            if (folder != null) {
                // Open session in user folder
                ExchangeWebServiceWrapper exchangeService = session.OpenUserSession(user.ConvertedUserStoreId, new byte[0]);

                // Contacts with a blank ExternalId are skipped; the rest go in batches of twenty.
                foreach (var items in (from id in user.Contacts
                                      where !string.IsNullOrWhiteSpace(id.ExternalId)
                                      select id).InBatchesOf(20)) {
                    List<ConversionState<ContactDefinition>> contacts = new List<ConversionState<ContactDefinition>>();
                    foreach (ContactDefinition contact in items) {
                        ConversionLogger.Log("Converting contact: " + contact.ContactId + "," + contact.PersonId);

                        contacts.Add(
                            new ConversionState<ContactDefinition>
                                {
                                    Item = contact, 
                                    SourceKey = new EntryId(HexStringConverter.ToByteArray(contact.ExternalId))
                                });
                    }

                    // Convert source keys to entryids
                    var result = store.ConvertSourceKeyToEntryIdArray(
                        folder.SourceKey, 
                        contacts.Select(item => item.SourceKey).ToArray());

                    // Assign back to contacts
                    if (result != null) {
                        for (int n = 0; n < result.Length; n++) {
                            contacts[n].EntryId = result[n];
                        }
                    }

                    // Prepare convert ids
                    List<AlternateId> entryIds = new List<AlternateId>();
                    // The states sent, in the order of entryIds and so of the responses.
                    List<ConversionState<ContactDefinition>> sent = new List<ConversionState<ContactDefinition>>();
                    for (int n = 0; n < contacts.Count; n++) {
                        if (contacts[n].EntryId != null && contacts[n].EntryId.Id != null && contacts[n].EntryId.Id.Length > 0) {
                            entryIds.Add(
                                new AlternateId(
                                    IdFormat.HexEntryId, contacts[n].EntryId.ToString(), user.ConvertedUserStoreId));
                            sent.Add(contacts[n]);
                        }
                    }

                    // A batch with no entry id is skipped without a request.
                    if (entryIds.Count == 0) continue;

                    // Resolve them
                    var response = exchangeService.DoOnce(service => service.ConvertIds(entryIds.ToArray(), IdFormat.EwsId));

                    for (int n = 0; n < response.Count; n++) {
                        var id = response[n];
                        // Contacts whose conversion failed keep their previous
                        // ConvertedExternalId.
                        if (id.ErrorCode == ServiceError.NoError) {
                            // Convert to hex string
                            sent[n].Item.ConvertedExternalId = ConvertId(((AlternateId)id.ConvertedId).UniqueId);
                            ConversionLogger.Log("Contact: " + sent[n].Item.ContactId + "," + sent[n].Item.PersonId + " -> " + sent[n].Item.ConvertedExternalId);
                        }
                    }
                }

                // Selections use the contact folder's source key and the same session as contacts.
                foreach (var items in (from id in user.Selections
                                      where !string.IsNullOrWhiteSpace(id.ExternalId)
                                      select id)
                    .InBatchesOf(20)) {
                    List<ConversionState<SelectionDefinition>> selections = new List<ConversionState<SelectionDefinition>>();
                    foreach (SelectionDefinition selection in items) {
                        ConversionLogger.Log("Converting selection: " + selection.ContactId + "," + selection.PersonId);

                        selections.Add(
                            new ConversionState<SelectionDefinition>
                            {
                                Item = selection, 
                                SourceKey = new EntryId(HexStringConverter.ToByteArray(selection.ExternalId))
                            });
                    }

                    // Convert source keys to entryids
                    var result = store.ConvertSourceKeyToEntryIdArray(
                        folder.SourceKey, 
                        selections.Select(item => item.SourceKey).ToArray());

                    // Assign back to selections
                    if (result != null) {
                        for (int n = 0; n < result.Length; n++) {
                            selections[n].EntryId = result[n];
                        }
                    }

                    // Prepare convert ids
                    List<AlternateId> entryIds = new List<AlternateId>();
                    // The states sent, in the order of entryIds and so of the responses.
                    List<ConversionState<SelectionDefinition>> sent = new List<ConversionState<SelectionDefinition>>();
                    for (int n = 0; n < selections.Count; n++) {
                        if (selections[n].EntryId != null && selections[n].EntryId.Id != null && selections[n].EntryId.Id.Length > 0) {
                            entryIds.Add(
                                new AlternateId(
                                    IdFormat.HexEntryId, selections[n].EntryId.ToString(), user.ConvertedUserStoreId));
                            sent.Add(selections[n]);
                        }
                    }

                    // The service is called only when at least one selection in the batch has an
                    // entry id. A batch with none is skipped without a request.
                    if (entryIds.Count > 0) {
                        // Resolve them
                        var response =
                            exchangeService.DoOnce(service => service.ConvertIds(entryIds.ToArray(), IdFormat.EwsId));

                        for (int n = 0; n < response.Count; n++) {
                            var id = response[n];
                            if (id.ErrorCode == ServiceError.NoError) {
                                // Convert to hex string
                                sent[n].Item.ConvertedExternalId = ConvertId(((AlternateId)id.ConvertedId).UniqueId);
                                ConversionLogger.Log(
                                    "Selection: " + sent[n].Item.ContactId + "," + sent[n].Item.PersonId + " -> "
                                    + sent[n].Item.ConvertedExternalId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The load folders.
        /// </summary>
        /// <param name="backend">
        /// The backend.
        /// </param>
        /// <param name="store">
        /// The store.
        /// </param>
        public void LoadFolders(Backend backend, MessageStore store) {
            // Get special folders
            var defaultFolders = store.GetDefaultIPMFolders();
            // An empty default list is treated the same as none at all. With null,
            // ExistsInDefaultFolders returns true for every folder, so no IPM folder is filtered
            // out.
            if (defaultFolders != null && defaultFolders.Length < 1) {
                ConversionLogger.Log("Unable to retrieve default IPM folders for user");
                defaultFolders = null;
            }

            // This !may! fail because of access rights to folders
            IPMFolder[] folders = null;
            // Any exception while listing folders is swallowed and only logged. The method then
            // falls back to the special folders, so a failure here never stops the conversion.
            try {
                folders = store.GetIPMFolders();
            } catch (Exception) {
                ConversionLogger.Log("Unable to retrieve IPM folders for user");
            }
            // An empty folder list counts the same as a failed call. In either case the three
            // special folders are resolved one by one instead.
            if (folders != null && folders.Length > 0) {
                this.LoadIpmFolders(backend, folders, defaultFolders);
            } else {
                // Only this path fills the slots from the store's special folders. It is used only
                // when the IPM folder walk has nothing to work with.
                this.LoadSpecialFolders(store);
            }
        }

        /// <summary>
        /// The get folder.
        /// </summary>
        /// <param name="folderType">
        /// The folder type.
        /// </param>
        /// <returns>
        /// The <see cref="FolderState"/>.
        /// </returns>
        private FolderState GetFolder(FolderType folderType) {
            // Linear search that returns the first state of the given type, or null when none was
            // loaded. LoadFolders adds at most one state per type, so there is never more than one
            // to choose from.
            foreach (FolderState folder in this._folders) {
                if (folder.Folder == folderType) {
                    return folder;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks whether the last eight bytes of the folder id match those of any default folder id.
        /// </summary>
        /// <param name="defaultFolders">
        /// The default Folders.
        /// </param>
        /// <param name="folder">
        /// The folder.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool FolderInDefaultFoldersByDirectCompare(EntryId[] defaultFolders, IPMFolder folder)
        {
            // Returns true on the first default id whose last eight bytes match the folder's.
            foreach (var element in defaultFolders)
            {
                // Default ids or folder ids shorter than eight bytes can never match here. They
                // are passed over rather than indexed out of range.
                if (element.Id.Length >= 8 && folder.Id.Id.Length >= 8)
                {
                    var result = true;
                    for (int i = 0; i < 8; i++)
                    {
                        // Compares the final eight bytes of both ids, walking back from the end.
                        // Trailing bytes are compared because the leading bytes of the two ids can
                        // differ while the tail still names the same folder. For example, ids of
                        // 46 and 22 bytes are compared on indexes 45..38 against 21..14.
                        if (element.Id[element.Id.Length - i - 1] != folder.Id.Id[folder.Id.Id.Length - i - 1])
                        {
                            result = false; break;
                        }
                    }
                    if (result) return result;
                }
            }

            return false;
        }

        /// <summary>
        /// The exists in default folders.
        /// </summary>
        /// <param name="backend">
        /// The backend.
        /// </param>
        /// <param name="defaultFolders">
        /// The default folders.
        /// </param>
        /// <param name="folder">
        /// The folder.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool ExistsInDefaultFolders(Backend backend, EntryId[] defaultFolders, IPMFolder folder) {
            // The check against the default list runs only when that list exists; without it, and
            // for a folder whose id is exactly equal to a default entry, the result is true.
            // Only folders not found by plain equality are tried through the backend comparison
            // and then, optionally, by the tail comparison.
            if (defaultFolders != null && !Array.Exists(defaultFolders, id =>  id.Equals(folder.Id))) {
                foreach (var element in defaultFolders) {
                    if (backend.CompareEntryIDs(element, folder.Id)) {
                        return true;
                    }
                }

                // if default folders are not exactly equal to what is pulled in the folder structure.
                // This could be due to backend issues
                // some attempt is there to correct the lapse
                if (DirectFolderCompare) return FolderInDefaultFoldersByDirectCompare(defaultFolders, folder);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The load ipm folders.
        /// </summary>
        /// <param name="backend">
        /// The backend.
        /// </param>
        /// <param name="ipmFolders">
        /// The IPM folders.
        /// </param>
        /// <param name="defaultFolders">
        /// The default folders.
        /// </param>
        protected void LoadIpmFolders(Backend backend, IPMFolder[] ipmFolders, EntryId[] defaultFolders) {
            foreach (var folder in ipmFolders) {
                // Container classes are compared exactly and case-sensitively. Folders of any
                // other class, such as mail or notes, are ignored.
                switch (folder.ContainerClass) {
                    case "IPF.Task":
                        // Only the first accepted folder of each type is kept. Later folders of
                        // the same class are ignored, so the order of ipmFolders decides which one
                        // wins.
                        if (this.GetFolder(FolderType.Task) == null) {
                            ConversionLogger.Log("Found task folder: " + folder.Id);

                            // Check if this is an object in the default folders
                            if (!this.ExistsInDefaultFolders(backend, defaultFolders, folder)) {
                                ConversionLogger.Log("- Skipping task folder, does not exist in default list");
                                break;
                            }

                            this._folders.Add(
                                new FolderState
                                    {
                                        Folder = FolderType.Task, 
                                        Id = folder.Id, 
                                        SourceKey = folder.SourceKey
                                    });
                        }

                        break;
                    case "IPF.Appointment":
                        if (this.GetFolder(FolderType.Calendar) == null) {
                            ConversionLogger.Log("Found appointment folder: " + folder.Id);

                            // Check if this is an object in the default folders
                            if (!this.ExistsInDefaultFolders(backend, defaultFolders, folder)) {
                                ConversionLogger.Log("- Skipping appointment folder, does not exist in default list");
                                break;
                            }

                            this._folders.Add(
                                new FolderState
                                    {
                                        Folder = FolderType.Calendar, 
                                        Id = folder.Id, 
                                        SourceKey = folder.SourceKey
                                    });
                        }

                        break;
                    case "IPF.Contact":
                        if (this.GetFolder(FolderType.Contact) == null) {
                            ConversionLogger.Log("Found contact folder: " + folder.Id);

                            // Check if this is an object in the default folders
                            if (!this.ExistsInDefaultFolders(backend, defaultFolders, folder)) {
                                ConversionLogger.Log("- Skipping contact folder, does not exist in default list");
                                break;
                            }

                            this._folders.Add(
                                new FolderState
                                    {
                                        Folder = FolderType.Contact, 
                                        Id = folder.Id, 
                                        SourceKey = folder.SourceKey
                                    });
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// The load special folders.
        /// </summary>
        /// <param name="store">
        /// The store.
        /// </param>
        protected void LoadSpecialFolders(MessageStore store) {
            var calendarFolder = store.GetSpecialFolderCalendar();
            if (calendarFolder != null) {
                var calendarSourceKey = store.GetFolderSourceKey(calendarFolder);
                ConversionLogger.Log("Trying to resolve special folder Calendar Source Key: " + calendarSourceKey);
                // A calendar folder is recorded only when its source key resolves. Without a
                // source key, ConvertSourceKeyToEntryIdArray has no folder to resolve items
                // against.
                if (calendarSourceKey != null) {
                    this._folders.Add(
                        new FolderState
                            {
                                Folder = FolderType.Calendar, 
                                Id = calendarFolder, 
                                SourceKey = calendarSourceKey
                            });
                }
            }

            var contactFolder = store.GetSpecialFolderContact();
            if (contactFolder != null) {
                var contactSourceKey = store.GetFolderSourceKey(contactFolder);
                ConversionLogger.Log("Trying to resolve special folder Contact Source Key: " + contactSourceKey);
                // The contact folder is added only with a resolved source key. Both contacts and
                // selections depend on it.
                if (contactSourceKey != null) {
                    this._folders.Add(
                        new FolderState
                            {
                                Folder = FolderType.Contact, 
                                Id = contactFolder, 
                                SourceKey = contactSourceKey
                            });
                }
            }

            var taskFolder = store.GetSpecialFolderTask();
            if (taskFolder != null) {
                var taskSourceKey = store.GetFolderSourceKey(taskFolder);
                ConversionLogger.Log("Trying to resolve special folder Task Source Key: " + taskSourceKey);
                // The task folder is added only with a resolved source key. Otherwise tasks are
                // skipped entirely.
                if (taskSourceKey != null) {
                    this._folders.Add(
                        new FolderState
                            {
                                Folder = FolderType.Task, 
                                Id = taskFolder, 
                                SourceKey = taskSourceKey
                            });
                }
            }
        }

        /// <summary>
        /// The conversion state.
        /// </summary>
        /// <typeparam name="T">Any type
        /// </typeparam>
        public class ConversionState<T> {
            /// <summary>
            /// Gets or sets the item.
            /// </summary>
            public T Item { get; set; }

            /// <summary>
            /// Gets or sets the source key.
            /// </summary>
            public EntryId SourceKey { get; set; }

            /// <summary>
            /// Gets or sets the entry id.
            /// </summary>
            public EntryId EntryId { get; set; }
        }
    }
}
