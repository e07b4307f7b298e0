// Stand-in for the Exchange Web Services managed API and the Exchange server: the service binding. Each request
// checks the credentials against the store's users, picks the mailbox (impersonation, delegation) and works on the
// mailbox files under the store lock. Any URL is accepted as the server's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Exchange.WebServices.StandIn;

namespace Microsoft.Exchange.WebServices.Data
{
    public sealed class ExchangeService
    {
        internal const string DefaultUrl = "https://127.0.0.1/EWS/Exchange.asmx";
        static int _traceId;

        public ExchangeService() : this(ExchangeVersion.Exchange2013_SP1, TimeZoneInfo.Local) { }
        public ExchangeService(TimeZoneInfo timeZone) : this(ExchangeVersion.Exchange2013_SP1, timeZone) { }
        public ExchangeService(ExchangeVersion requestedServerVersion) : this(requestedServerVersion, TimeZoneInfo.Local) { }
        public ExchangeService(ExchangeVersion requestedServerVersion, TimeZoneInfo timeZone)
        {
            RequestedServerVersion = requestedServerVersion;
            TimeZone = timeZone ?? TimeZoneInfo.Local;
            // Timeout is stored but never read by this stub; the library applies it, in
            // milliseconds, to each HTTP request it sends.
            Timeout = 100000;
        }

        public Uri Url { get; set; }
        public ExchangeCredentials Credentials { get; set; }
        public int Timeout { get; set; }
        public ImpersonatedUserId ImpersonatedUserId { get; set; }
        public ExchangeVersion RequestedServerVersion { get; private set; }
        public TimeZoneInfo TimeZone { get; private set; }
        public ExchangeServerInfo ServerInfo { get; private set; }
        public bool TraceEnabled { get; set; }
        public TraceFlags TraceFlags { get; set; }
        public ITraceListener TraceListener { get; set; }

        internal DateTime ToUtc(DateTime value)
        {
            if (value.Kind == DateTimeKind.Utc) return value;
            try { return value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : TimeZoneInfo.ConvertTimeToUtc(value, TimeZone); }
            catch (ArgumentException) { return DateTime.SpecifyKind(value, DateTimeKind.Utc); }
        }

        internal DateTime FromUtc(DateTime value)
        {
            if (TimeZone == TimeZoneInfo.Utc || TimeZone.Id == "UTC") return DateTime.SpecifyKind(value, DateTimeKind.Utc);
            try { return TimeZone.Id == TimeZoneInfo.Local.Id ? DateTime.SpecifyKind(value, DateTimeKind.Utc).ToLocalTime() : DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(value, DateTimeKind.Utc), TimeZone), DateTimeKind.Unspecified); }
            catch (ArgumentException) { return value; }
        }

        /// <summary>
        /// No Autodiscover service is contacted and the redirection callback is ignored. A known
        /// store user gets the stored EwsUrl setting or the local default, unlike the library,
        /// which queries Autodiscover endpoints over the network.
        /// </summary>
        public void AutodiscoverUrl(string emailAddress, AutodiscoverRedirectionUrlValidationCallback validateRedirectionUrlCallback)
        {
            var url = Store.Locked(() => Store.User(emailAddress) == null ? null : Store.Setting("EwsUrl", DefaultUrl));
            if (url == null) throw new AutodiscoverLocalException("The Autodiscover service couldn't be located.");
            Url = new Uri(url);
        }

        #region Requests

        T Request<T>(string operation, Func<StoreUser, T> work)
        {
            // Only a null Url is refused; its host and path are never used, whereas the library
            // sends each request over HTTP to that address.
            if (Url == null) throw new ServiceLocalException("The Url property on the ExchangeService object must be set.");
            var id = Interlocked.Increment(ref _traceId);
            Trace("EwsRequest", TraceFlags.EwsRequest, id, operation);
            var result = Store.Locked(() =>
            {
                var c = Credentials == null ? null : Credentials.Network;
                var user = c == null ? null : Store.Users().FirstOrDefault(u => u.Password == (c.Password ?? "") && IsLogin(u, c.UserName));
                if (user == null) throw new ServiceRequestException("The request failed. The remote server returned an error: (401) Unauthorized.");
                var version = Store.Setting("Version", "15.1.2507.6").Split('.').Select(int.Parse).Concat(new[] { 0, 0, 0 }).ToArray();
                ServerInfo = new ExchangeServerInfo
                {
                    MajorVersion = version[0], MinorVersion = version[1], MajorBuildNumber = version[2], MinorBuildNumber = version[3],
                    VersionString = string.Format("{0:00}.{1:00}.{2:0000}.{3:000}", version[0], version[1], version[2], version[3])
                };
                var newest = version[0] <= 8 ? ExchangeVersion.Exchange2007_SP1 : version[0] == 14 ? ExchangeVersion.Exchange2010_SP2 : ExchangeVersion.Exchange2013_SP1;
                if (RequestedServerVersion > newest) throw new ServiceResponseException(ServiceError.ErrorInvalidServerVersion, "The specified server version is invalid.");
                return work(user);
            });
            Trace("EwsResponse", TraceFlags.EwsResponse, id, operation + "Response");
            return result;
        }

        static bool IsLogin(StoreUser user, string login)
        {
            login = login ?? "";
            if (login.Contains('\\')) login = login.Substring(login.IndexOf('\\') + 1);
            return login.Equals(user.Address, StringComparison.OrdinalIgnoreCase) || login.Equals(user.Address.Split('@')[0], StringComparison.OrdinalIgnoreCase);
        }

        void Trace(string tag, TraceFlags flag, int id, string operation)
        {
            // With no listener set, nothing is written in this stub; the library's service starts
            // with a default listener that writes to the console.
            if (!TraceEnabled || TraceListener == null || (TraceFlags & flag) == 0) return;
            // The traced envelope holds only an empty element named after the operation, not the
            // full request or response XML that the library writes.
            TraceListener.Trace(tag, string.Join(Environment.NewLine,
                string.Format("<Trace Tag=\"{0}\" Tid=\"{1}\" Time=\"{2:o}\">", tag, id, DateTime.UtcNow),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>",
                "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:m=\"http://schemas.microsoft.com/exchange/services/2006/messages\"><s:Body><m:" + operation + " /></s:Body></s:Envelope>",
                "</Trace>", ""));
        }

        /// <summary>The mailbox a request acts on: the named one, else the impersonated user's, else the caller's.</summary>
        StoreUser Owner(StoreUser user, string address)
        {
            var principal = user;
            if (ImpersonatedUserId != null)
            {
                if (!user.Admin) throw new ServiceResponseException(ServiceError.ErrorImpersonateUserDenied, "The account does not have permission to impersonate the requested user.");
                principal = Store.User(ImpersonatedUserId.Id);
                if (principal == null) throw new ServiceResponseException(ServiceError.ErrorNonExistentMailbox, "The SMTP address has no mailbox associated with it.");
            }
            var owner = address == null ? principal : Store.User(address);
            if (owner == null) throw new ServiceResponseException(ServiceError.ErrorNonExistentMailbox, "The SMTP address has no mailbox associated with it.");
            if (!owner.Address.Equals(principal.Address, StringComparison.OrdinalIgnoreCase) && !(user.Admin && ImpersonatedUserId == null))
                throw new ServiceResponseException(ServiceError.ErrorAccessDenied, "Access is denied. Check credentials and try again.");
            return owner;
        }

        MailboxData Open(StoreUser user, string address) { return Store.Load(Owner(user, address).Address); }

        static string FolderName(FolderId folder)
        {
            if (folder == null || folder.FolderName == null || !Store.Folders.Contains(folder.FolderName.ToString()))
                throw new ServiceResponseException(ServiceError.ErrorFolderNotFound, "The specified folder could not be found in the store.");
            return folder.FolderName.ToString();
        }

        static string Address(FolderId folder) { return folder == null || folder.Mailbox == null ? null : folder.Mailbox.Address; }
        static string ChangeKey(StoredItem item) { return Convert.ToBase64String(BitConverter.GetBytes(item.Seq)); }
        static byte[] FromHex(string hex) { return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray(); }

        static DateTime OriginalStart(StoredItem master, int index)
        {
            var starts = Calendar.Starts(master).Take(index).ToList();
            if (starts.Count < index) throw new ServiceResponseException(ServiceError.ErrorCalendarOccurrenceIndexIsOutOfRecurrenceRange, "Occurrence index is out of recurrence range.");
            if (Calendar.Deleted(master).Contains(starts[index - 1])) throw new ServiceResponseException(ServiceError.ErrorCalendarOccurrenceIsDeletedFromRecurrence, "Occurrence with this index was previously deleted from the recurrence.");
            return starts[index - 1];
        }

        /// <summary>The item as the client gets it, with the properties of the set marked loaded.</summary>
        Item Materialize(MailboxData mailbox, StoredItem stored, int occurrence, PropertySet propertySet)
        {
            propertySet = propertySet ?? PropertySet.FirstClassProperties;
            Item item = stored.Class == "IPM.Appointment" ? new Appointment(this) : stored.Class == "IPM.Task" ? new Task(this) : stored.Class == "IPM.Contact" ? (Item)new Contact(this) : new Message(this);
            foreach (var p in stored.Props) item.Values[p.Key] = p.Value;
            var entry = FromHex(stored.Id);
            var appointment = item as Appointment;
            if (occurrence > 0)
            {
                var original = OriginalStart(stored, occurrence);
                var exception = stored.Exceptions.FirstOrDefault(x => (DateTime)x.Props["OriginalStart"] == original);
                foreach (var key in new[] { "Recurrence", "DeletedOccurrences", Calendar.Recurring, Calendar.RecurrenceBlob, Calendar.TimeZoneBlob }) item.Values.Remove(key);
                if (exception != null) foreach (var p in exception.Props) item.Values[p.Key] = p.Value;
                var span = Calendar.Span(stored, exception, original);
                item.Values["Start"] = span.Item1;
                item.Values["End"] = span.Item2;
                appointment.Kind = exception != null ? AppointmentType.Exception : AppointmentType.Occurrence;
            }
            else if (appointment != null && stored.Props.ContainsKey("Recurrence"))
            {
                appointment.Kind = AppointmentType.RecurringMaster;
                var starts = Calendar.Starts(stored).TakeWhile(s => stored.Exceptions.Any(x => (DateTime)x.Props["OriginalStart"] >= s)).ToList();
                var modified = stored.Exceptions.Select(x => (DateTime)x.Props["OriginalStart"]).OrderBy(d => d).Select(d =>
                {
                    var span = Calendar.Span(stored, stored.Exceptions.First(x => (DateTime)x.Props["OriginalStart"] == d), d);
                    return new OccurrenceInfo(new ItemId(IdParts.Make(mailbox.Address, entry, starts.IndexOf(d) + 1), ChangeKey(stored)), FromUtc(span.Item1), FromUtc(span.Item2), FromUtc(d));
                }).ToList();
                var deleted = Calendar.Deleted(stored).OrderBy(d => d).Select(d => new DeletedOccurrenceInfo(FromUtc(d))).ToList();
                appointment.Modified = modified.Count > 0 ? new OccurrenceInfoCollection(modified) : null;
                appointment.Deleted = deleted.Count > 0 ? new DeletedOccurrenceInfoCollection(deleted) : null;
            }
            if (propertySet.RequestedBodyType.HasValue && item.Values.ContainsKey("Body") && item.Values.ContainsKey("BodyType") && (int)propertySet.RequestedBodyType.Value != (int)item.Values["BodyType"])
            {
                var body = (string)item.Values["Body"];
                item.Values["Body"] = propertySet.RequestedBodyType == BodyType.Text ? Calendar.Text(body) : Calendar.Html(body);
                item.Values["BodyType"] = (int)propertySet.RequestedBodyType.Value;
            }
            foreach (var p in propertySet.OfType<PropertyDefinition>())
                if (p.Version > RequestedServerVersion) throw new ServiceVersionException("The property " + p.Name + " is valid only for Exchange " + p.Version + " or later versions.");
            item.Id = new ItemId(IdParts.Make(mailbox.Address, entry, occurrence), ChangeKey(stored));
            item.AllLoaded = propertySet.BasePropertySet == BasePropertySet.FirstClassProperties;
            item.Loaded = new HashSet<string>(propertySet.Select(p => p.Key));
            return item;
        }

        internal TItem BindItem<TItem>(ItemId id, PropertySet propertySet, int occurrence) where TItem : Item
        {
            if (id == null) throw new ArgumentNullException("id");
            var item = Request("GetItem", user =>
            {
                var parts = IdParts.Parse(id.UniqueId);
                var mailbox = Open(user, parts.Mailbox);
                var stored = mailbox.Find(parts.Key);
                if (stored == null) throw new ServiceResponseException(ServiceError.ErrorItemNotFound, "The specified object was not found in the store.");
                if (occurrence > 0 && stored.Class != "IPM.Appointment") throw new ServiceResponseException(ServiceError.ErrorCalendarOccurrenceIndexIsOutOfRecurrenceRange, "Occurrence index is out of recurrence range.");
                return Materialize(mailbox, stored, occurrence > 0 ? occurrence : parts.Occurrence, propertySet);
            });
            if (!(item is TItem)) throw new ServiceLocalException("The item type returned by the service (" + item.GetType().Name + ") isn't compatible with the requested item type (" + typeof(TItem).Name + ").");
            return (TItem)item;
        }

        internal void SaveItem(Item item, FolderId folder)
        {
            if (!item.IsNew) throw new ServiceLocalException("This operation can't be performed because this service object already has an ID. To update this service object, use the Update() method instead.");
            item.Id = Request("CreateItem", user =>
            {
                var mailbox = Open(user, Address(folder));
                var entry = new byte[4].Concat(Guid.NewGuid().ToByteArray()).ToArray();
                var stored = new StoredItem { Id = IdParts.Hex(entry), Folder = FolderName(folder), Class = item.ItemClass };
                foreach (var p in item.Values) stored.Props[p.Key] = p.Value;
                if (stored.Class == "IPM.Appointment" && !stored.Props.ContainsKey("StartTimeZone")) stored.Props["StartTimeZone"] = TimeZone.Id;
                Calendar.Compute(stored);
                mailbox.Create(stored);
                Store.Save(mailbox);
                return new ItemId(IdParts.Make(mailbox.Address, entry, 0), ChangeKey(stored));
            });
            item.Changed.Clear();
            item.AllLoaded = true;
            item.Loaded.UnionWith(item.Values.Keys);
        }

        /// <summary>Writes the changed properties; on an occurrence they make (or change) its exception.</summary>
        internal void UpdateItem(Item item)
        {
            if (item.IsNew) throw new ServiceLocalException("This operation can't be performed because this service object doesn't have an Id.");
            var changes = item.Changed.ToDictionary(k => k, k => item.Values.ContainsKey(k) ? item.Values[k] : null);
            var id = item.Id;
            item.Id = Request("UpdateItem", user =>
            {
                var parts = IdParts.Parse(id.UniqueId);
                var mailbox = Open(user, parts.Mailbox);
                var stored = mailbox.Find(parts.Key);
                if (stored == null) throw new ServiceResponseException(ServiceError.ErrorItemNotFound, "The specified object was not found in the store.");
                var target = stored;
                if (parts.Occurrence > 0)
                {
                    var original = OriginalStart(stored, parts.Occurrence);
                    target = stored.Exceptions.FirstOrDefault(x => (DateTime)x.Props["OriginalStart"] == original);
                    if (target == null)
                    {
                        target = new StoredItem { Id = stored.Id, Class = stored.Class };
                        target.Props["OriginalStart"] = original;
                        stored.Exceptions.Add(target);
                    }
                }
                foreach (var change in changes)
                {
                    if (change.Value == null) target.Props.Remove(change.Key); else target.Props[change.Key] = change.Value;
                }
                Calendar.Compute(stored);
                mailbox.Touch(stored);
                Store.Save(mailbox);
                return new ItemId(id.UniqueId, ChangeKey(stored));
            });
            item.Changed.Clear();
            var appointment = item as Appointment;
            if (appointment != null && appointment.Kind == AppointmentType.Occurrence) appointment.Kind = AppointmentType.Exception;
        }

        internal void DeleteItem(Item item)
        {
            if (item.IsNew) throw new ServiceLocalException("This operation can't be performed because this service object doesn't have an Id.");
            Request("DeleteItem", user =>
            {
                var parts = IdParts.Parse(item.Id.UniqueId);
                var mailbox = Open(user, parts.Mailbox);
                var stored = mailbox.Find(parts.Key);
                if (stored == null) throw new ServiceResponseException(ServiceError.ErrorItemNotFound, "The specified object was not found in the store.");
                if (parts.Occurrence > 0)
                {
                    var original = OriginalStart(stored, parts.Occurrence);
                    stored.Exceptions.RemoveAll(x => (DateTime)x.Props["OriginalStart"] == original);
                    stored.Props["DeletedOccurrences"] = Calendar.Deleted(stored).Concat(new[] { original }).Select(d => d.Ticks.ToString()).ToArray();
                    Calendar.Compute(stored);
                    mailbox.Touch(stored);
                }
                else mailbox.Remove(stored);
                Store.Save(mailbox);
                return 0;
            });
        }

        internal Folder BindFolder(FolderId id)
        {
            return Request("GetFolder", user =>
            {
                var mailbox = Open(user, Address(id));
                var name = FolderName(id);
                var display = name == "SentItems" ? "Sent Items" : name;
                return new Folder(this, id, display, mailbox.Items.Count(i => i.Folder == name));
            });
        }

        internal void Unsubscribe(PullSubscription subscription)
        {
            Request("Unsubscribe", user => subscription.Closed = true);
        }

        internal GetEventsResults GetEvents(PullSubscription subscription)
        {
            return Request("GetEvents", user =>
            {
                if (subscription.Closed) throw new ServiceResponseException(ServiceError.ErrorSubscriptionNotFound, "The specified subscription was not found.");
                if (DateTime.UtcNow - subscription.LastPoll > TimeSpan.FromMinutes(subscription.Timeout))
                {
                    subscription.Closed = true;
                    throw new ServiceResponseException(ServiceError.ErrorExpiredSubscription, "The subscription has expired.");
                }
                var events = new List<ItemEvent>();
                foreach (var group in subscription.Folders.GroupBy(f => Owner(user, Address(f)).Address.ToLowerInvariant()))
                {
                    var mailbox = Store.Load(group.Key);
                    foreach (var folder in group)
                        foreach (var change in mailbox.ChangesSince(FolderName(folder), subscription.Marks[group.Key]))
                        {
                            var type = change.Item1 == 0 ? EventType.Created : change.Item1 == 1 ? EventType.Modified : EventType.Deleted;
                            if (subscription.EventTypes.Contains(type)) events.Add(new ItemEvent(type, new ItemId(IdParts.Make(mailbox.Address, FromHex(change.Item2.Id), 0)), folder));
                        }
                    subscription.Marks[group.Key] = mailbox.Seq;
                }
                subscription.LastPoll = DateTime.UtcNow;
                return new GetEventsResults(events);
            });
        }

        #endregion

        /// <summary>
        /// The parent folder and mailbox access are checked, but the result is always empty and the
        /// view is ignored; the library returns the folder's subfolders.
        /// </summary>
        public FindFoldersResults FindFolders(FolderId parentFolderId, FolderView view)
        {
            return Request("FindFolder", user =>
            {
                Open(user, Address(parentFolderId));
                FolderName(parentFolderId);
                return new FindFoldersResults(new List<Folder>());
            });
        }

        public FindItemsResults<Item> FindItems(FolderId parentFolderId, ItemView view) { return FindItems(parentFolderId, null, view); }

        public FindItemsResults<Item> FindItems(FolderId parentFolderId, SearchFilter searchFilter, ItemView view)
        {
            return Request("FindItem", user =>
            {
                var mailbox = Open(user, Address(parentFolderId));
                var name = FolderName(parentFolderId);
                IEnumerable<StoredItem> items = mailbox.Items.Where(i => i.Folder == name && (searchFilter == null || searchFilter.Matches(i, this))).OrderBy(i => i.Created);
                IOrderedEnumerable<StoredItem> sorted = null;
                foreach (var order in view.OrderBy)
                {
                    Func<StoredItem, object> key = i => SearchFilter.Stored(i, order.Key);
                    var ascending = order.Value == SortDirection.Ascending;
                    sorted = sorted == null ? (ascending ? items.OrderBy(key, SearchFilter.Order) : items.OrderByDescending(key, SearchFilter.Order))
                        : (ascending ? sorted.ThenBy(key, SearchFilter.Order) : sorted.ThenByDescending(key, SearchFilter.Order));
                }
                var all = (sorted ?? items).ToList();
                var page = all.Skip(view.Offset).Take(view.PageSize).Select(i => Materialize(mailbox, i, 0, view.PropertySet)).ToList();
                var next = view.Offset + page.Count < all.Count ? view.Offset + page.Count : (int?)null;
                return new FindItemsResults<Item>(page, all.Count, next);
            });
        }

        /// <summary>Changes of a folder since a sync state: created, updated and deleted items, oldest first.</summary>
        public ChangeCollection<ItemChange> SyncFolderItems(FolderId syncFolderId, PropertySet propertySet, IEnumerable<ItemId> ignoredItemIds, int maxChangesReturned, SyncFolderItemsScope syncScope, string syncState)
        {
            // syncScope is ignored here, so the result is the same for both scopes, unlike the
            // library, where NormalAndAssociatedItems also returns folder-associated items.
            return Request("SyncFolderItems", user =>
            {
                var mailbox = Open(user, Address(syncFolderId));
                var name = FolderName(syncFolderId);
                long since = 0;
                if (!string.IsNullOrEmpty(syncState))
                {
                    string[] state;
                    try { state = Encoding.UTF8.GetString(Convert.FromBase64String(syncState)).Split('|'); }
                    catch (FormatException) { state = new string[0]; }
                    if (state.Length != 3 || state[0] != mailbox.Address || state[1] != name || !long.TryParse(state[2], out since) || since > mailbox.Seq)
                        throw new ServiceResponseException(ServiceError.ErrorSyncStateInvalid, "Synchronization state data is corrupt or otherwise invalid.");
                }
                var ignored = new HashSet<string>((ignoredItemIds ?? new ItemId[0]).Select(i => IdParts.Parse(i.UniqueId).Key));
                var all = mailbox.ChangesSince(name, since);
                var page = all.Take(Math.Max(1, maxChangesReturned)).ToList();
                var mark = page.Count == all.Count ? mailbox.Seq : page.Last().Item2.Seq;
                var changes = page.Where(c => !ignored.Contains(c.Item2.Id)).Select(c => c.Item1 == 2
                    ? new ItemChange(ChangeType.Delete, new ItemId(IdParts.Make(mailbox.Address, FromHex(c.Item2.Id), 0)), null)
                    : new ItemChange(c.Item1 == 0 ? ChangeType.Create : ChangeType.Update, null, Materialize(mailbox, c.Item2, 0, propertySet))).ToList();
                changes = changes.Select(c => c.Item == null ? c : new ItemChange(c.ChangeType, c.Item.Id, c.Item)).ToList();
                var newState = Convert.ToBase64String(Encoding.UTF8.GetBytes(mailbox.Address + "|" + name + "|" + mark));
                return new ChangeCollection<ItemChange>(changes, newState, page.Count < all.Count);
            });
        }

        public AlternateIdBase ConvertId(AlternateIdBase id, IdFormat destinationFormat)
        {
            var response = ConvertIds(new[] { id }, destinationFormat)[0];
            if (response.ErrorCode != ServiceError.NoError) throw new ServiceResponseException(response.ErrorCode, response.ErrorMessage);
            return response.ConvertedId;
        }

        /// <summary>Converts between EwsId (base64 of mailbox and entry id), HexEntryId and EntryId; the mailbox must be known and open to the caller. An empty list is refused.</summary>
        public ServiceResponseCollection<ConvertIdResponse> ConvertIds(IEnumerable<AlternateIdBase> ids, IdFormat destinationFormat)
        {
            if (!ids.Any()) throw new ArgumentException("The collection is empty.", "ids");
            return Request("ConvertId", user => new ServiceResponseCollection<ConvertIdResponse>(ids.Cast<AlternateId>().Select(id =>
            {
                try
                {
                    byte[] entry;
                    var mailbox = id.Mailbox;
                    var occurrence = 0;
                    switch (id.Format)
                    {
                        case IdFormat.EwsId:
                            var parts = IdParts.Parse(id.UniqueId);
                            entry = parts.Entry; mailbox = parts.Mailbox; occurrence = parts.Occurrence;
                            break;
                        case IdFormat.HexEntryId: entry = FromHex(id.UniqueId ?? ""); break;
                        case IdFormat.EntryId: entry = Convert.FromBase64String(id.UniqueId ?? ""); break;
                        // Only EwsId, HexEntryId and EntryId sources are handled; EwsLegacyId,
                        // StoreId and OwaId get ErrorUnsupportedTypeForConversion here, whereas
                        // Exchange converts these formats too.
                        default: return new ConvertIdResponse(ServiceError.ErrorUnsupportedTypeForConversion, "The id format is not supported here.", null);
                    }
                    if (entry.Length == 0) throw new FormatException();
                    var owner = Owner(user, mailbox ?? "");
                    string text = destinationFormat == IdFormat.EwsId ? IdParts.Make(owner.Address, entry, occurrence)
                        : destinationFormat == IdFormat.HexEntryId ? IdParts.Hex(entry) : destinationFormat == IdFormat.EntryId ? Convert.ToBase64String(entry) : null;
                    if (text == null) return new ConvertIdResponse(ServiceError.ErrorUnsupportedTypeForConversion, "The id format is not supported here.", null);
                    return new ConvertIdResponse(ServiceError.NoError, null, new AlternateId(destinationFormat, text, owner.Address));
                }
                catch (ServiceResponseException e) { return new ConvertIdResponse(e.ErrorCode, e.Message, null); }
                catch (FormatException) { return new ConvertIdResponse(ServiceError.ErrorInvalidIdMalformed, "Id is malformed.", null); }
            })));
        }

        public NameResolutionCollection ResolveName(string nameToResolve)
        {
            return ResolveName(nameToResolve, ResolveNameSearchLocation.ContactsThenDirectory, false);
        }

        /// <summary>Resolves against the store's users: address, alias, display name, an X500 "/o=.../cn=alias" or a prefix of these.</summary>
        public NameResolutionCollection ResolveName(string nameToResolve, ResolveNameSearchLocation searchScope, bool returnContactDetails)
        {
            // searchScope is ignored and only the store's users are searched, while in the library
            // the scope chooses the directory, the contacts or both, and their order. With
            // returnContactDetails, the contact here carries only the display name.
            return Request("ResolveNames", user =>
            {
                var text = nameToResolve ?? "";
                if (text.StartsWith("SMTP:", StringComparison.OrdinalIgnoreCase)) text = text.Substring(5);
                var cn = text.LastIndexOf("cn=", StringComparison.OrdinalIgnoreCase);
                if (text.StartsWith("/") && cn >= 0) text = text.Substring(cn + 3);
                var users = Store.Users();
                var found = users.Where(u => u.Address.Equals(text, StringComparison.OrdinalIgnoreCase) || u.Address.Split('@')[0].Equals(text, StringComparison.OrdinalIgnoreCase) || u.DisplayName.Equals(text, StringComparison.OrdinalIgnoreCase)).ToList();
                if (found.Count == 0 && text.Length > 0)
                    found = users.Where(u => u.Address.StartsWith(text, StringComparison.OrdinalIgnoreCase) || u.DisplayName.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                return new NameResolutionCollection(found.Select(u => new NameResolution(new EmailAddress(u.DisplayName, u.Address, "SMTP"),
                    returnContactDetails ? new Contact(this) { DisplayName = u.DisplayName } : null)));
            });
        }

        public PullSubscription SubscribeToPullNotifications(IEnumerable<FolderId> folderIds, int timeout, string watermark, params EventType[] eventTypes)
        {
            return Request("Subscribe", user =>
            {
                var marks = new Dictionary<string, long>();
                foreach (var folder in folderIds)
                {
                    FolderName(folder);
                    var mailbox = Open(user, Address(folder));
                    marks[mailbox.Address] = mailbox.Seq;
                }
                foreach (var mark in (watermark ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(m => m.Split('=')))
                {
                    long seq;
                    if (mark.Length != 2 || !marks.ContainsKey(mark[0]) || !long.TryParse(mark[1], out seq))
                        throw new ServiceResponseException(ServiceError.ErrorSyncStateInvalid, "The watermark is invalid.");
                    marks[mark[0]] = seq;
                }
                return new PullSubscription(this, folderIds.ToList(), eventTypes, marks, timeout);
            });
        }
    }
}
