// Stand-in for the Exchange Web Services managed API and the Exchange server: views, search filters, results,
// synchronization changes, name resolutions and pull subscriptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Exchange.WebServices.StandIn;

namespace Microsoft.Exchange.WebServices.Data
{
    public sealed class FolderView
    {
        public FolderView(int pageSize, int offset = 0) { PageSize = pageSize; Offset = offset; }
        public int PageSize { get; set; }
        public int Offset { get; set; }
    }

    public sealed class ItemView
    {
        public ItemView(int pageSize, int offset = 0) { PageSize = pageSize; Offset = offset; OrderBy = new OrderByCollection(); }
        public int PageSize { get; set; }
        public int Offset { get; set; }
        public PropertySet PropertySet { get; set; }
        public OrderByCollection OrderBy { get; private set; }
    }

    public sealed class OrderByCollection : IEnumerable<KeyValuePair<PropertyDefinitionBase, SortDirection>>
    {
        readonly List<KeyValuePair<PropertyDefinitionBase, SortDirection>> _items = new List<KeyValuePair<PropertyDefinitionBase, SortDirection>>();
        public void Add(PropertyDefinitionBase propertyDefinition, SortDirection sortDirection) { _items.Add(new KeyValuePair<PropertyDefinitionBase, SortDirection>(propertyDefinition, sortDirection)); }
        public void Clear() { _items.Clear(); }
        public int Count { get { return _items.Count; } }
        public IEnumerator<KeyValuePair<PropertyDefinitionBase, SortDirection>> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class SearchFilter
    {
        internal abstract bool Matches(StoredItem item, ExchangeService service);

        internal static object Stored(StoredItem item, PropertyDefinitionBase property)
        {
            object value;
            item.Props.TryGetValue(property.Key, out value);
            var array = value as string[];
            return array != null && property.Key.StartsWith("EmailAddress") ? array[1] : value;
        }

        internal static readonly IComparer<object> Order = Comparer<object>.Create((a, b) =>
            a == null ? (b == null ? 0 : -1) : b == null ? 1 : a is string ? string.Compare((string)a, b as string, StringComparison.OrdinalIgnoreCase) : ((IComparable)a).CompareTo(b));

        /// <summary>
        /// Always joins its filters with And, so an empty collection matches every item; the EWS
        /// class also has a LogicalOperator that can be set to Or.
        /// </summary>
        public sealed class SearchFilterCollection : SearchFilter, IEnumerable<SearchFilter>
        {
            readonly List<SearchFilter> _filters = new List<SearchFilter>();
            public SearchFilterCollection() { }
            public SearchFilterCollection(params SearchFilter[] searchFilters) { _filters.AddRange(searchFilters); }
            public void Add(SearchFilter searchFilter) { _filters.Add(searchFilter); }
            public int Count { get { return _filters.Count; } }
            internal override bool Matches(StoredItem item, ExchangeService service) { return _filters.All(f => f.Matches(item, service)); }
            public IEnumerator<SearchFilter> GetEnumerator() { return _filters.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }

        /// <summary>Compares a stored value with the filter's; an item without the property never matches.</summary>
        public abstract class RelationalFilter : SearchFilter
        {
            internal RelationalFilter(PropertyDefinitionBase propertyDefinition, object value) { PropertyDefinition = propertyDefinition; Value = value; }
            public PropertyDefinitionBase PropertyDefinition { get; private set; }
            public object Value { get; private set; }
            internal abstract bool Test(int comparison);

            internal override bool Matches(StoredItem item, ExchangeService service)
            {
                var stored = Stored(item, PropertyDefinition);
                if (stored == null || Value == null) return false;
                object value = Value is DateTime ? service.ToUtc((DateTime)Value) : Value is Enum ? Convert.ToInt32(Value) : Value;
                try { value = Convert.ChangeType(value, stored.GetType()); }
                catch (Exception) { return false; }
                return Test(Order.Compare(stored, value));
            }
        }

        public sealed class IsEqualTo : RelationalFilter
        {
            public IsEqualTo(PropertyDefinitionBase propertyDefinition, object value) : base(propertyDefinition, value) { }
            internal override bool Test(int comparison) { return comparison == 0; }
        }

        public sealed class IsGreaterThanOrEqualTo : RelationalFilter
        {
            public IsGreaterThanOrEqualTo(PropertyDefinitionBase propertyDefinition, object value) : base(propertyDefinition, value) { }
            internal override bool Test(int comparison) { return comparison >= 0; }
        }

        public sealed class IsLessThan : RelationalFilter
        {
            public IsLessThan(PropertyDefinitionBase propertyDefinition, object value) : base(propertyDefinition, value) { }
            internal override bool Test(int comparison) { return comparison < 0; }
        }
    }

    public sealed class FindItemsResults<TItem> : IEnumerable<TItem> where TItem : Item
    {
        internal FindItemsResults(List<TItem> items, int totalCount, int? nextPageOffset)
        {
            Items = new System.Collections.ObjectModel.Collection<TItem>(items);
            TotalCount = totalCount;
            NextPageOffset = nextPageOffset;
        }
        public System.Collections.ObjectModel.Collection<TItem> Items { get; private set; }
        public int TotalCount { get; private set; }
        public int? NextPageOffset { get; private set; }
        public bool MoreAvailable { get { return NextPageOffset.HasValue; } }
        public IEnumerator<TItem> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// Holds only the folders: unlike the EWS class, which also gives TotalCount, NextPageOffset
    /// and MoreAvailable, this stub offers no way to page through folder results.
    /// </summary>
    public sealed class FindFoldersResults : IEnumerable<Folder>
    {
        internal FindFoldersResults(List<Folder> folders) { Folders = new System.Collections.ObjectModel.Collection<Folder>(folders); }
        public System.Collections.ObjectModel.Collection<Folder> Folders { get; private set; }
        public IEnumerator<Folder> GetEnumerator() { return Folders.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class ItemChange
    {
        internal ItemChange(ChangeType changeType, ItemId itemId, Item item) { ChangeType = changeType; ItemId = itemId; Item = item; }
        public ChangeType ChangeType { get; private set; }
        public ItemId ItemId { get; private set; }
        public Item Item { get; private set; }
    }

    public sealed class ChangeCollection<TChange> : IEnumerable<TChange>
    {
        readonly List<TChange> _changes;
        internal ChangeCollection(List<TChange> changes, string syncState, bool moreChangesAvailable) { _changes = changes; SyncState = syncState; MoreChangesAvailable = moreChangesAvailable; }
        public int Count { get { return _changes.Count; } }
        public TChange this[int index] { get { return _changes[index]; } }
        public string SyncState { get; private set; }
        public bool MoreChangesAvailable { get; private set; }
        public IEnumerator<TChange> GetEnumerator() { return _changes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class NameResolution
    {
        internal NameResolution(EmailAddress mailbox, Contact contact) { Mailbox = mailbox; Contact = contact; }
        public EmailAddress Mailbox { get; private set; }
        public Contact Contact { get; private set; }
    }

    public sealed class NameResolutionCollection : IEnumerable<NameResolution>
    {
        readonly List<NameResolution> _items;
        internal NameResolutionCollection(IEnumerable<NameResolution> items) { _items = items.ToList(); }
        public int Count { get { return _items.Count; } }
        public NameResolution this[int index] { get { return _items[index]; } }
        public IEnumerator<NameResolution> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class NotificationEvent
    {
        /// <summary>
        /// TimeStamp is the UTC time at which this object is built, not the time the change
        /// happened, which is what EWS reports for an event.
        /// </summary>
        internal NotificationEvent(EventType eventType, FolderId parentFolderId) { EventType = eventType; ParentFolderId = parentFolderId; TimeStamp = DateTime.UtcNow; }
        public EventType EventType { get; private set; }
        public DateTime TimeStamp { get; private set; }
        public FolderId ParentFolderId { get; private set; }
    }

    public sealed class ItemEvent : NotificationEvent
    {
        internal ItemEvent(EventType eventType, ItemId itemId, FolderId parentFolderId) : base(eventType, parentFolderId) { ItemId = itemId; }
        public ItemId ItemId { get; private set; }
    }

    public sealed class GetEventsResults
    {
        internal GetEventsResults(List<ItemEvent> events) { ItemEvents = events; }
        public IEnumerable<ItemEvent> ItemEvents { get; private set; }
        /// <summary>
        /// Only item events exist in this stub, so AllEvents gives the same events as ItemEvents;
        /// EWS also returns folder events here and in FolderEvents.
        /// </summary>
        public IEnumerable<NotificationEvent> AllEvents { get { return ItemEvents.Cast<NotificationEvent>(); } }
    }

    /// <summary>Item events of the subscribed folders since the last GetEvents (or since subscribing).</summary>
    public sealed class PullSubscription
    {
        internal readonly ExchangeService Service;
        internal readonly List<FolderId> Folders;
        internal readonly EventType[] EventTypes;
        internal readonly Dictionary<string, long> Marks;
        internal readonly int Timeout;
        internal DateTime LastPoll = DateTime.UtcNow;
        internal bool Closed;

        internal PullSubscription(ExchangeService service, List<FolderId> folders, EventType[] eventTypes, Dictionary<string, long> marks, int timeout)
        {
            Service = service; Folders = folders; EventTypes = eventTypes; Marks = marks; Timeout = timeout;
            Id = Guid.NewGuid().ToString("N");
        }

        public string Id { get; private set; }
        public string Watermark { get { return string.Join(";", Marks.Select(m => m.Key + "=" + m.Value)); } }
        public GetEventsResults GetEvents() { return Service.GetEvents(this); }
        public void Unsubscribe() { Service.Unsubscribe(this); }
    }
}
