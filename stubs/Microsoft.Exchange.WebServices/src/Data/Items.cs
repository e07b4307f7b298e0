// Stand-in for the Exchange Web Services managed API and the Exchange server: items and folders as the client sees them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public class Item
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        internal readonly HashSet<string> Changed = new HashSet<string>();
        internal HashSet<string> Loaded = new HashSet<string>();
        internal bool AllLoaded = true;

        internal Item(ExchangeService service) { Service = service; }

        internal virtual string ItemClass { get { return "IPM.Note"; } }
        public ExchangeService Service { get; private set; }
        public ItemId Id { get; internal set; }
        public bool IsNew { get { return Id == null; } }
        public bool IsDirty { get { return Changed.Count > 0; } }

        internal bool IsLoaded(string key) { return IsNew || Changed.Contains(key) || Loaded.Contains(key) || (AllLoaded && !key.StartsWith("X:")); }

        internal object Raw(string key)
        {
            if (!IsLoaded(key)) throw new ServiceObjectPropertyException("You must load or assign this property before you can read its value: " + key);
            object value;
            Values.TryGetValue(key, out value);
            return value;
        }

        internal T Get<T>(string key, T fallback = default(T)) { var value = Raw(key); return value is T ? (T)value : fallback; }
        internal TEnum GetEnum<TEnum>(string key, TEnum fallback) { var value = Raw(key); return value == null ? fallback : (TEnum)Enum.ToObject(typeof(TEnum), (int)value); }
        internal DateTime? GetDate(string key) { var value = Raw(key); return value == null ? (DateTime?)null : Service.FromUtc((DateTime)value); }
        internal void SetDate(string key, DateTime? value) { SetRaw(key, value.HasValue ? (object)Service.ToUtc(value.Value) : null); }

        internal void SetRaw(string key, object value)
        {
            object old;
            Values.TryGetValue(key, out old);
            if (IsLoaded(key) && (Equals(old, value) || (old is Array && value is Array && ((Array)old).Cast<object>().SequenceEqual(((Array)value).Cast<object>())))) return;
            if (value == null) Values.Remove(key); else Values[key] = value;
            Changed.Add(key);
        }

        public static Item Bind(ExchangeService service, ItemId id, PropertySet propertySet) { return service.BindItem<Item>(id, propertySet, 0); }

        public string Subject { get { return Get<string>("Subject"); } set { SetRaw("Subject", value); } }

        public MessageBody Body
        {
            get { return new MessageBody(GetEnum("BodyType", BodyType.Text), Get<string>("Body") ?? ""); }
            set { SetRaw("Body", value == null ? null : value.Text); SetRaw("BodyType", value == null ? null : (object)(int)value.BodyType); }
        }

        public StringList Categories
        {
            get { return new StringList(Get<string[]>("Categories") ?? new string[0]) { Changed = list => SetRaw("Categories", list.ToArray()) }; }
            set { SetRaw("Categories", value == null ? null : value.ToArray()); }
        }

        public DateTime ReminderDueBy
        {
            get
            {
                var due = GetDate("ReminderDueBy");
                if (due == null && Values.ContainsKey("Start")) due = Service.FromUtc((DateTime)Values["Start"]).AddMinutes(-ReminderMinutesBeforeStart);
                return due ?? default(DateTime);
            }
            set { SetDate("ReminderDueBy", value); }
        }

        public bool IsReminderSet { get { return Get<bool>("IsReminderSet"); } set { SetRaw("IsReminderSet", value); } }
        public int ReminderMinutesBeforeStart { get { return Get("ReminderMinutesBeforeStart", 15); } set { SetRaw("ReminderMinutesBeforeStart", value); } }
        public Sensitivity Sensitivity { get { return GetEnum("Sensitivity", Sensitivity.Normal); } set { SetRaw("Sensitivity", (int)value); } }

        public bool TryGetProperty(PropertyDefinitionBase propertyDefinition, out object propertyValue)
        {
            propertyValue = null;
            if (!IsLoaded(propertyDefinition.Key)) return false;
            var schema = propertyDefinition as PropertyDefinition;
            if (schema != null)
            {
                propertyValue = schema.Read(this);
                return true;
            }
            var extended = (ExtendedPropertyDefinition)propertyDefinition;
            object value;
            if (!Values.TryGetValue(extended.Key, out value) || value == null) return false;
            propertyValue = extended.MapiType == MapiPropertyType.SystemTime ? Service.FromUtc((DateTime)value) : value;
            return true;
        }

        public bool TryGetProperty<T>(PropertyDefinitionBase propertyDefinition, out T propertyValue)
        {
            object value;
            propertyValue = default(T);
            if (!TryGetProperty(propertyDefinition, out value) || value == null) return false;
            propertyValue = value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T));
            return true;
        }

        public void SetExtendedProperty(ExtendedPropertyDefinition extendedPropertyDefinition, object value)
        {
            SetRaw(extendedPropertyDefinition.Key, value == null ? null : extendedPropertyDefinition.Canonical(value, Service));
        }

        public bool RemoveExtendedProperty(ExtendedPropertyDefinition extendedPropertyDefinition)
        {
            var had = Values.ContainsKey(extendedPropertyDefinition.Key);
            SetRaw(extendedPropertyDefinition.Key, null);
            return had;
        }

        public void Save(FolderId parentFolderId) { Service.SaveItem(this, parentFolderId); }
        /// <summary>
        /// The conflict resolution mode is ignored here and the change always goes through to the
        /// service, unlike the library, which sends the mode to the server so that a conflicting
        /// change can fail or be overwritten as the mode asks.
        /// </summary>
        public void Update(ConflictResolutionMode conflictResolutionMode) { Service.UpdateItem(this); }
        /// <summary>
        /// The delete mode is ignored in this stub, while the library sends it to the server to
        /// choose between a hard delete, a soft delete and a move to the Deleted Items folder.
        /// </summary>
        public void Delete(DeleteMode deleteMode) { Service.DeleteItem(this); }
    }

    public class Message : Item
    {
        public Message(ExchangeService service) : base(service) { }
    }

    public class Appointment : Item
    {
        internal AppointmentType? Kind;
        internal OccurrenceInfoCollection Modified;
        internal DeletedOccurrenceInfoCollection Deleted;

        public Appointment(ExchangeService service) : base(service) { }
        internal override string ItemClass { get { return "IPM.Appointment"; } }

        public static new Appointment Bind(ExchangeService service, ItemId id, PropertySet propertySet) { return service.BindItem<Appointment>(id, propertySet, 0); }

        /// <summary>Binds the occurrence at a 1-based index of the series whose master has the given id.</summary>
        public static Appointment BindToOccurrence(ExchangeService service, ItemId recurringMasterId, int occurrenceIndex, PropertySet propertySet)
        {
            if (occurrenceIndex < 1) throw new ArgumentOutOfRangeException("occurrenceIndex");
            return service.BindItem<Appointment>(recurringMasterId, propertySet, occurrenceIndex);
        }

        public DateTime Start { get { return GetDate("Start") ?? default(DateTime); } set { SetDate("Start", value); } }
        public DateTime End { get { return GetDate("End") ?? default(DateTime); } set { SetDate("End", value); } }
        public TimeSpan Duration { get { return End - Start; } }
        public bool IsAllDayEvent { get { return Get<bool>("IsAllDayEvent"); } set { SetRaw("IsAllDayEvent", value); } }
        public string Location { get { return Get<string>("Location"); } set { SetRaw("Location", value); } }
        public bool IsMeeting { get { return Get<bool>("IsMeeting"); } set { SetRaw("IsMeeting", value); } }
        public LegacyFreeBusyStatus LegacyFreeBusyStatus { get { return GetEnum("LegacyFreeBusyStatus", LegacyFreeBusyStatus.Busy); } set { SetRaw("LegacyFreeBusyStatus", (int)value); } }

        public TimeZoneInfo StartTimeZone
        {
            get { var id = Get<string>("StartTimeZone"); return id == null ? null : StandIn.Calendar.Zone(id); }
            set { SetRaw("StartTimeZone", value == null ? null : value.Id); }
        }

        public TimeZoneInfo EndTimeZone
        {
            get { var id = Get<string>("EndTimeZone"); return id == null ? null : StandIn.Calendar.Zone(id); }
            set
            {
                if (Service.RequestedServerVersion < ExchangeVersion.Exchange2010) throw new ServiceVersionException("EndTimeZone is only valid for Exchange Exchange2010 or later versions.");
                SetRaw("EndTimeZone", value == null ? null : value.Id);
            }
        }

        public AppointmentType AppointmentType { get { return Kind ?? (Values.ContainsKey("Recurrence") ? AppointmentType.RecurringMaster : AppointmentType.Single); } }

        public Recurrence Recurrence
        {
            get { var r = Get<string[]>("Recurrence"); return r == null ? null : Recurrence.FromStored(r); }
            set { SetRaw("Recurrence", value == null ? null : value.ToStored()); }
        }

        public OccurrenceInfoCollection ModifiedOccurrences { get { return Modified; } }
        public DeletedOccurrenceInfoCollection DeletedOccurrences { get { return Deleted; } }

        /// <summary>
        /// The invitation mode is dropped and the appointment is saved as a plain item, whereas the
        /// library passes the mode to the server, which then sends meeting invitations or not as it
        /// says.
        /// </summary>
        public void Save(FolderId destinationFolderId, SendInvitationsMode sendInvitationsMode) { Save(destinationFolderId); }
        /// <summary>
        /// The mode for invitations and cancellations is dropped here, unlike the library, which
        /// sends it with the update so that attendees are or are not notified as it asks.
        /// </summary>
        public void Update(ConflictResolutionMode conflictResolutionMode, SendInvitationsOrCancellationsMode sendInvitationsOrCancellationsMode) { Update(conflictResolutionMode); }
    }

    public class Task : Item
    {
        public Task(ExchangeService service) : base(service) { }
        internal override string ItemClass { get { return "IPM.Task"; } }

        public static new Task Bind(ExchangeService service, ItemId id, PropertySet propertySet) { return service.BindItem<Task>(id, propertySet, 0); }

        public DateTime? StartDate { get { return GetDate("StartDate"); } set { SetDate("StartDate", value); } }
        public DateTime? DueDate { get { return GetDate("DueDate"); } set { SetDate("DueDate", value); } }
        public DateTime? CompleteDate { get { return GetDate("CompleteDate"); } set { SetDate("CompleteDate", value); } }
        public double PercentComplete { get { return Get<double>("PercentComplete"); } set { SetRaw("PercentComplete", value); } }
        public TaskStatus Status { get { return GetEnum("Status", TaskStatus.NotStarted); } set { SetRaw("Status", (int)value); } }
        public bool IsComplete { get { return Status == TaskStatus.Completed || PercentComplete >= 100; } }
        public bool IsRecurring { get { return Get<bool>("IsRecurring"); } }
    }

    public class Contact : Item
    {
        public Contact(ExchangeService service) : base(service) { }
        internal override string ItemClass { get { return "IPM.Contact"; } }

        public static new Contact Bind(ExchangeService service, ItemId id, PropertySet propertySet) { return service.BindItem<Contact>(id, propertySet, 0); }

        public string DisplayName { get { return Get<string>("DisplayName"); } set { SetRaw("DisplayName", value); } }
        public string FileAs { get { return Get<string>("FileAs"); } set { SetRaw("FileAs", value); } }
        public FileAsMapping FileAsMapping { get { return GetEnum("FileAsMapping", FileAsMapping.None); } set { SetRaw("FileAsMapping", (int)value); } }
        public string GivenName { get { return Get<string>("GivenName"); } set { SetRaw("GivenName", value); } }
        public string MiddleName { get { return Get<string>("MiddleName"); } set { SetRaw("MiddleName", value); } }
        public string Surname { get { return Get<string>("Surname"); } set { SetRaw("Surname", value); } }
        public string CompanyName { get { return Get<string>("CompanyName"); } set { SetRaw("CompanyName", value); } }
        public string Department { get { return Get<string>("Department"); } set { SetRaw("Department", value); } }
        public string BusinessHomePage { get { return Get<string>("BusinessHomePage"); } set { SetRaw("BusinessHomePage", value); } }
        public DateTime? Birthday { get { return GetDate("Birthday"); } set { SetDate("Birthday", value); } }
        public EmailAddressDictionary EmailAddresses { get { return new EmailAddressDictionary(this); } }
        public PhoneNumberDictionary PhoneNumbers { get { return new PhoneNumberDictionary(this); } }
        public PhysicalAddressDictionary PhysicalAddresses { get { return new PhysicalAddressDictionary(this); } }

        public bool HasPicture
        {
            get { CheckPictureVersion(); return Values.ContainsKey("Picture"); }
        }

        public FileAttachment GetContactPictureAttachment()
        {
            CheckPictureVersion();
            object picture;
            return Values.TryGetValue("Picture", out picture) && picture != null ? new FileAttachment("ContactPicture.jpg", (byte[])picture) : null;
        }

        public void SetContactPicture(byte[] content) { CheckPictureVersion(); SetRaw("Picture", content); }
        public void RemoveContactPicture() { CheckPictureVersion(); SetRaw("Picture", null); }

        void CheckPictureVersion()
        {
            if (Service.RequestedServerVersion < ExchangeVersion.Exchange2010) throw new ServiceVersionException("Contact pictures are only valid for Exchange Exchange2010 or later versions.");
        }
    }

    public class Folder
    {
        internal Folder(ExchangeService service, FolderId id, string displayName, int totalCount) { Service = service; Id = id; DisplayName = displayName; TotalCount = totalCount; }
        public ExchangeService Service { get; private set; }
        public FolderId Id { get; private set; }
        public string DisplayName { get; private set; }
        public int TotalCount { get; private set; }
        public static Folder Bind(ExchangeService service, FolderId id) { return service.BindFolder(id); }
        public FindItemsResults<Item> FindItems(ItemView view) { return Service.FindItems(Id, null, view); }
    }
}
