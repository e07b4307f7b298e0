// Stand-in for the Exchange Web Services managed API and the Exchange server: property definitions, schemas,
// property sets and the small value types items carry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public abstract class PropertyDefinitionBase
    {
        internal abstract string Key { get; }
    }

    public sealed class PropertyDefinition : PropertyDefinitionBase
    {
        internal PropertyDefinition(string name, Func<Item, object> read, ExchangeVersion version = ExchangeVersion.Exchange2007_SP1)
        {
            Name = name;
            Read = read;
            Version = version;
        }
        public string Name { get; private set; }
        public ExchangeVersion Version { get; private set; }
        internal Func<Item, object> Read { get; private set; }
        internal override string Key { get { return Name; } }
        public override string ToString() { return Name; }
    }

    public sealed class ExtendedPropertyDefinition : PropertyDefinitionBase
    {
        static readonly Dictionary<DefaultExtendedPropertySet, Guid> Sets = new Dictionary<DefaultExtendedPropertySet, Guid>
        {
            { DefaultExtendedPropertySet.Appointment, new Guid("00062002-0000-0000-C000-000000000046") },
            { DefaultExtendedPropertySet.Common, new Guid("00062008-0000-0000-C000-000000000046") },
            { DefaultExtendedPropertySet.Address, new Guid("00062004-0000-0000-C000-000000000046") },
        };

        public ExtendedPropertyDefinition(DefaultExtendedPropertySet propertySet, int id, MapiPropertyType mapiType)
            : this(Sets[propertySet], id, mapiType) { PropertySet = propertySet; }
        public ExtendedPropertyDefinition(Guid propertySetId, int id, MapiPropertyType mapiType) { PropertySetId = propertySetId; Id = id; MapiType = mapiType; }
        /// <summary>
        /// No argument check is made here, whereas the library throws when the name is null.
        /// </summary>
        public ExtendedPropertyDefinition(Guid propertySetId, string name, MapiPropertyType mapiType) { PropertySetId = propertySetId; Name = name; MapiType = mapiType; }
        /// <summary>
        /// Any tag value is accepted in this stub, unlike the library, which throws
        /// ArgumentOutOfRangeException for a tag outside the unsigned 16-bit range.
        /// </summary>
        public ExtendedPropertyDefinition(int tag, MapiPropertyType mapiType) { Tag = tag; MapiType = mapiType; }

        public DefaultExtendedPropertySet? PropertySet { get; private set; }
        public Guid? PropertySetId { get; private set; }
        public int? Id { get; private set; }
        public string Name { get; private set; }
        public int? Tag { get; private set; }
        public MapiPropertyType MapiType { get; private set; }

        internal override string Key
        {
            get { return "X:" + (Tag.HasValue ? "tag:" + Tag.Value : PropertySetId.Value.ToString("D") + ":" + (Name != null ? "n:" + Name : "i:" + Id)); }
        }

        /// <summary>The value in the form the store keeps (dates in UTC).</summary>
        internal object Canonical(object value, ExchangeService service)
        {
            switch (MapiType)
            {
                case MapiPropertyType.Integer: return Convert.ToInt32(value);
                case MapiPropertyType.Boolean: return Convert.ToBoolean(value);
                case MapiPropertyType.String: return Convert.ToString(value);
                case MapiPropertyType.SystemTime: return service.ToUtc(Convert.ToDateTime(value));
                case MapiPropertyType.Binary: return (byte[])value;
                default: return value as string[] ?? ((IEnumerable)value).Cast<object>().Select(Convert.ToString).ToArray();
            }
        }
    }

    public class ItemSchema
    {
        protected ItemSchema() { }
        /// <summary>
        /// Reading this property always yields null in this stub, while the library gives the
        /// item's attachment collection.
        /// </summary>
        public static readonly PropertyDefinition Attachments = new PropertyDefinition("Attachments", i => null);
    }

    public sealed class AppointmentSchema : ItemSchema
    {
        public static readonly PropertyDefinition Start = new PropertyDefinition("Start", i => ((Appointment)i).Start);
        public static readonly PropertyDefinition End = new PropertyDefinition("End", i => ((Appointment)i).End);
        public static readonly PropertyDefinition StartTimeZone = new PropertyDefinition("StartTimeZone", i => ((Appointment)i).StartTimeZone);
        public static readonly PropertyDefinition IsMeeting = new PropertyDefinition("IsMeeting", i => ((Appointment)i).IsMeeting);
    }

    public sealed class TaskSchema : ItemSchema
    {
        public static readonly PropertyDefinition IsRecurring = new PropertyDefinition("IsRecurring", i => ((Task)i).IsRecurring);
        public static readonly PropertyDefinition StartDate = new PropertyDefinition("StartDate", i => ((Task)i).StartDate);
        public static readonly PropertyDefinition DueDate = new PropertyDefinition("DueDate", i => ((Task)i).DueDate);
    }

    public sealed class ContactSchema : ItemSchema
    {
        public static readonly PropertyDefinition DisplayName = new PropertyDefinition("DisplayName", i => ((Contact)i).DisplayName);
        public static readonly PropertyDefinition EmailAddress1 = new PropertyDefinition("EmailAddress1", i => ((Contact)i).EmailAddresses[EmailAddressKey.EmailAddress1]);
        public static readonly PropertyDefinition EmailAddress2 = new PropertyDefinition("EmailAddress2", i => ((Contact)i).EmailAddresses[EmailAddressKey.EmailAddress2]);
        public static readonly PropertyDefinition EmailAddress3 = new PropertyDefinition("EmailAddress3", i => ((Contact)i).EmailAddresses[EmailAddressKey.EmailAddress3]);
        public static readonly PropertyDefinition HasPicture = new PropertyDefinition("HasPicture", i => ((Contact)i).HasPicture, ExchangeVersion.Exchange2010);
    }

    public sealed class PropertySet : IEnumerable<PropertyDefinitionBase>
    {
        readonly List<PropertyDefinitionBase> _properties = new List<PropertyDefinitionBase>();
        /// <summary>
        /// These shared sets can be changed through Add or the BasePropertySet setter, and every
        /// caller then sees the change, whereas the library's predefined sets are read-only and
        /// throw when anything tries to modify them.
        /// </summary>
        public static readonly PropertySet IdOnly = new PropertySet(BasePropertySet.IdOnly);
        public static readonly PropertySet FirstClassProperties = new PropertySet(BasePropertySet.FirstClassProperties);

        public PropertySet(BasePropertySet basePropertySet, params PropertyDefinitionBase[] additionalProperties)
            : this(basePropertySet, (IEnumerable<PropertyDefinitionBase>)additionalProperties) { }
        public PropertySet(BasePropertySet basePropertySet, IEnumerable<PropertyDefinitionBase> additionalProperties)
        {
            BasePropertySet = basePropertySet;
            _properties.AddRange(additionalProperties);
        }
        public PropertySet(params PropertyDefinitionBase[] additionalProperties) : this(BasePropertySet.IdOnly, additionalProperties) { }

        public BasePropertySet BasePropertySet { get; set; }
        public BodyType? RequestedBodyType { get; set; }
        public int Count { get { return _properties.Count; } }
        public void Add(PropertyDefinitionBase property) { if (!_properties.Contains(property)) _properties.Add(property); }
        public IEnumerator<PropertyDefinitionBase> GetEnumerator() { return _properties.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class MessageBody
    {
        public MessageBody(BodyType bodyType, string text) { BodyType = bodyType; Text = text; }
        public MessageBody(string text) : this(BodyType.HTML, text) { }
        public BodyType BodyType { get; set; }
        public string Text { get; set; }
        public static implicit operator MessageBody(string text) { return new MessageBody(text); }
        public static implicit operator string(MessageBody body) { return body == null ? null : body.Text; }
        public override string ToString() { return Text; }
    }

    public sealed class StringList : IEnumerable<string>
    {
        readonly List<string> _items;
        internal Action<StringList> Changed;
        public StringList() { _items = new List<string>(); }
        public StringList(IEnumerable<string> strings) { _items = new List<string>(strings); }
        public int Count { get { return _items.Count; } }
        public void AddRange(IEnumerable<string> strings) { _items.AddRange(strings); Changed?.Invoke(this); }
        public void Clear() { _items.Clear(); Changed?.Invoke(this); }
        public IEnumerator<string> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class FileAttachment
    {
        internal FileAttachment(string name, byte[] content) { Name = name; Content = content; }
        public string Name { get; private set; }
        public byte[] Content { get; private set; }
        /// <summary>
        /// This is a fixed true for every attachment in this stub, unlike the library, where the
        /// value comes from the server and is false for an ordinary file attachment.
        /// </summary>
        public bool IsContactPhoto { get { return true; } }
    }

    public sealed class PhysicalAddressEntry
    {
        internal Action<PhysicalAddressEntry> Changed;
        readonly string[] _fields = new string[5];
        public PhysicalAddressEntry() { }
        internal PhysicalAddressEntry(string[] fields) { for (int i = 0; i < 5 && i < fields.Length; i++) _fields[i] = fields[i] == "" ? null : fields[i]; }
        internal string[] Fields { get { return (string[])_fields.Clone(); } }
        string Field(int i, string value) { _fields[i] = value; Changed?.Invoke(this); return value; }
        public string Street { get { return _fields[0]; } set { Field(0, value); } }
        public string City { get { return _fields[1]; } set { Field(1, value); } }
        public string State { get { return _fields[2]; } set { Field(2, value); } }
        public string CountryOrRegion { get { return _fields[3]; } set { Field(3, value); } }
        public string PostalCode { get { return _fields[4]; } set { Field(4, value); } }
    }

    /// <summary>The dictionaries of a contact write through to its properties ("EmailAddress1", "Phone.X", "Address.X").</summary>
    public sealed class EmailAddressDictionary
    {
        readonly Item _item;
        internal EmailAddressDictionary(Item item) { _item = item; }
        EmailAddress Read(EmailAddressKey key)
        {
            var a = _item.Get<string[]>(key.ToString());
            if (a == null) return null;
            var entry = new EmailAddress(a[0] == "" ? null : a[0], a[1] == "" ? null : a[1], a[2] == "" ? null : a[2]);
            entry.Changed = e => Write(key, e);
            return entry;
        }
        void Write(EmailAddressKey key, EmailAddress e) { _item.SetRaw(key.ToString(), e == null ? null : new[] { e.Name, e.Address, e.RoutingType ?? "SMTP" }); }
        /// <summary>
        /// A key with no stored address gives a new empty EmailAddress here, while the library's
        /// indexer throws KeyNotFoundException for a missing entry.
        /// </summary>
        public EmailAddress this[EmailAddressKey key] { get { return Read(key) ?? new EmailAddress(); } set { Write(key, value); } }
        public bool TryGetValue(EmailAddressKey key, out EmailAddress emailAddress) { emailAddress = Read(key); return emailAddress != null; }
        public bool Contains(EmailAddressKey key) { return Read(key) != null; }
    }

    public sealed class PhoneNumberDictionary
    {
        readonly Item _item;
        internal PhoneNumberDictionary(Item item) { _item = item; }
        /// <summary>
        /// A key with no stored number reads as null in this stub, unlike the library's indexer,
        /// which throws KeyNotFoundException for a missing entry.
        /// </summary>
        public string this[PhoneNumberKey key] { get { return _item.Get<string>("Phone." + key); } set { _item.SetRaw("Phone." + key, value); } }
        public bool TryGetValue(PhoneNumberKey key, out string phoneNumber) { phoneNumber = this[key]; return phoneNumber != null; }
        public bool Contains(PhoneNumberKey key) { return this[key] != null; }
    }

    public sealed class PhysicalAddressDictionary
    {
        readonly Item _item;
        internal PhysicalAddressDictionary(Item item) { _item = item; }
        PhysicalAddressEntry Read(PhysicalAddressKey key)
        {
            var a = _item.Get<string[]>("Address." + key);
            if (a == null) return null;
            var entry = new PhysicalAddressEntry(a);
            entry.Changed = e => this[key] = e;
            return entry;
        }
        public PhysicalAddressEntry this[PhysicalAddressKey key]
        {
            get { var entry = Read(key); if (entry == null) throw new KeyNotFoundException("No " + key + " address."); return entry; }
            set
            {
                _item.SetRaw("Address." + key, value == null ? null : value.Fields);
                if (value != null) value.Changed = e => this[key] = e;
            }
        }
        public bool TryGetValue(PhysicalAddressKey key, out PhysicalAddressEntry entry) { entry = Read(key); return entry != null; }
        public bool Contains(PhysicalAddressKey key) { return Read(key) != null; }
    }

    /// <summary>A daily or weekly series; set it complete on an appointment (Appointment.Recurrence) before saving.</summary>
    public abstract class Recurrence
    {
        internal Recurrence(DateTime startDate, int interval) { StartDate = startDate; Interval = interval; }
        internal abstract string Kind { get; }
        internal int DayMask;
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int? NumberOfOccurrences { get; set; }
        public int Interval { get; set; }

        internal string[] ToStored()
        {
            return new[] { Kind, Interval.ToString(), DayMask.ToString(), StartDate.Date.Ticks.ToString(),
                EndDate.HasValue ? EndDate.Value.Date.Ticks.ToString() : "", NumberOfOccurrences.HasValue ? NumberOfOccurrences.Value.ToString() : "" };
        }

        internal static Recurrence FromStored(string[] r)
        {
            var start = new DateTime(long.Parse(r[3]));
            Recurrence recurrence = r[0] == "Daily" ? (Recurrence)new DailyPattern(start, int.Parse(r[1])) : new WeeklyPattern(start, int.Parse(r[1])) { DayMask = int.Parse(r[2]) };
            recurrence.EndDate = r[4] == "" ? (DateTime?)null : new DateTime(long.Parse(r[4]));
            recurrence.NumberOfOccurrences = r[5] == "" ? (int?)null : int.Parse(r[5]);
            return recurrence;
        }

        public sealed class DailyPattern : Recurrence
        {
            public DailyPattern(DateTime startDate, int interval) : base(startDate, interval) { }
            internal override string Kind { get { return "Daily"; } }
        }

        public sealed class WeeklyPattern : Recurrence
        {
            public WeeklyPattern(DateTime startDate, int interval, params DayOfTheWeek[] daysOfTheWeek) : base(startDate, interval)
            {
                DayMask = daysOfTheWeek.Aggregate(0, (mask, day) => mask | 1 << (int)day);
            }
            internal override string Kind { get { return "Weekly"; } }
        }
    }

    public sealed class OccurrenceInfo
    {
        internal OccurrenceInfo(ItemId id, DateTime start, DateTime end, DateTime originalStart) { ItemId = id; Start = start; End = end; OriginalStart = originalStart; }
        public ItemId ItemId { get; private set; }
        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }
        public DateTime OriginalStart { get; private set; }
    }

    public sealed class OccurrenceInfoCollection : IEnumerable<OccurrenceInfo>
    {
        readonly List<OccurrenceInfo> _items;
        internal OccurrenceInfoCollection(IEnumerable<OccurrenceInfo> items) { _items = items.ToList(); }
        public int Count { get { return _items.Count; } }
        public IEnumerator<OccurrenceInfo> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class DeletedOccurrenceInfo
    {
        internal DeletedOccurrenceInfo(DateTime originalStart) { OriginalStart = originalStart; }
        public DateTime OriginalStart { get; private set; }
    }

    public sealed class DeletedOccurrenceInfoCollection : IEnumerable<DeletedOccurrenceInfo>
    {
        readonly List<DeletedOccurrenceInfo> _items;
        internal DeletedOccurrenceInfoCollection(IEnumerable<DeletedOccurrenceInfo> items) { _items = items.ToList(); }
        public int Count { get { return _items.Count; } }
        public IEnumerator<DeletedOccurrenceInfo> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
