// Stand-in for the old Google Calendar v3 client (Google.Apis.Calendar.v3 beta) and the calendar server:
// calendars and events of each account kept in calendar.json of the account's store folder (see StandIn.cs).
// Recurring events (an RRULE in Recurrence) are expanded into instances "<id>_<start>" when SingleEvents is
// asked; an instance that is changed or deleted is kept as an exception with RecurringEventId set. Deleted
// events stay as "cancelled" and are listed when ShowDeleted or UpdatedMin is given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Google.Apis.Authentication;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Requests;
using Google.Apis.Util;

namespace Google.Apis.Calendar.v3.Data
{
    public class EventDateTime
    {
        public string Date { get; set; }
        public string DateTime { get; set; }
    }

    public class EventReminder
    {
        public string Method { get; set; }
        public long? Minutes { get; set; }
    }

    public class EventAttendee
    {
        public string Email { get; set; }
        public bool? Self { get; set; }
        public string ResponseStatus { get; set; }
    }

    public class Event
    {
        public string Id { get; set; }
        public string Status { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public string Transparency { get; set; }
        public string Visibility { get; set; }
        public string Created { get; set; }
        public string Updated { get; set; }
        public EventDateTime Start { get; set; }
        public EventDateTime End { get; set; }
        public IList<string> Recurrence { get; set; }
        public string RecurringEventId { get; set; }
        public EventDateTime OriginalStartTime { get; set; }
        public IList<EventAttendee> Attendees { get; set; }
        public RemindersData Reminders { get; set; }
        public ExtendedPropertiesData ExtendedProperties { get; set; }

        public class RemindersData
        {
            public bool? UseDefault { get; set; }
            public IList<EventReminder> Overrides { get; set; }
        }

        public class ExtendedPropertiesData
        {
            public PrivateData Private { get; set; }

            public class PrivateData : Dictionary<string, string>
            {
            }
        }
    }

    public class Events
    {
        public IList<Event> Items { get; set; }
    }

    public class Calendar
    {
        public string Id { get; set; }
    }

    public class CalendarListEntry
    {
        public string Id { get; set; }
        public IList<EventReminder> DefaultReminders { get; set; }
    }

    public class CalendarList
    {
        public IList<CalendarListEntry> Items { get; set; }
    }
}

namespace Google.Apis.Calendar.v3
{
    public class CalendarService : IRequestProvider
    {
        public enum Scopes
        {
            [StringValue("https://www.googleapis.com/auth/calendar")]
            Calendar,
            [StringValue("https://www.googleapis.com/auth/calendar.readonly")]
            CalendarReadonly,
        }

        public CalendarService(IAuthenticator authenticator)
        {
            CalendarList = new CalendarListResource(authenticator);
            Calendars = new CalendarsResource(authenticator);
            Events = new EventsResource(authenticator);
        }

        public CalendarListResource CalendarList { get; private set; }
        public CalendarsResource Calendars { get; private set; }
        public EventsResource Events { get; private set; }
    }

    public class CalendarListResource
    {
        readonly IAuthenticator _auth;
        internal CalendarListResource(IAuthenticator auth) { _auth = auth; }

        public ServiceRequest<CalendarList> List()
        {
            return new ServiceRequest<CalendarList>(_auth, account => CalendarStore.Use(account, false, store => new CalendarList
            {
                Items = store.Calendars.Select(c => new CalendarListEntry { Id = c.Id, DefaultReminders = StandIn.Copy(c.DefaultReminders) }).ToList()
            }));
        }
    }

    public class CalendarsResource
    {
        readonly IAuthenticator _auth;
        internal CalendarsResource(IAuthenticator auth) { _auth = auth; }

        public ServiceRequest<Data.Calendar> Get(string calendarId)
        {
            return new ServiceRequest<Data.Calendar>(_auth, account => CalendarStore.Use(account, false, store =>
            {
                var calendar = store.Find(calendarId);
                return new Data.Calendar { Id = calendar.Id };
            }));
        }
    }

    public class EventsResource
    {
        readonly IAuthenticator _auth;
        internal EventsResource(IAuthenticator auth) { _auth = auth; }

        public ServiceRequest<Event> Get(string calendarId, string eventId)
        {
            return new ServiceRequest<Event>(_auth, account => CalendarStore.Use(account, false, store =>
            {
                var calendar = store.Find(calendarId);
                var found = calendar.Stored(eventId) ?? calendar.Instance(eventId);
                StandIn.Require(found != null, HttpStatusCode.NotFound, "Not Found");
                return CalendarStore.Out(found, account);
            }));
        }

        public ListRequest List(string calendarId)
        {
            return new ListRequest(_auth, calendarId);
        }

        public ServiceRequest<Event> Insert(Event body, string calendarId)
        {
            return new ServiceRequest<Event>(_auth, account => CalendarStore.Use(account, true, store =>
            {
                var calendar = store.Find(calendarId);
                var item = CalendarStore.In(body);
                // Any non-empty id from the caller is taken as it is, unlike Google, which rejects
                // ids with characters outside base32hex or with fewer than five or more than 1024
                // characters.
                item.Id = string.IsNullOrEmpty(body.Id) ? StandIn.NewId() : body.Id;
                StandIn.Require(calendar.Stored(item.Id) == null, HttpStatusCode.Conflict, "The requested identifier already exists.");
                item.Created = item.Updated = StandIn.Stamp(DateTime.UtcNow);
                item.RecurringEventId = null;
                item.OriginalStartTime = null;
                calendar.Events.Add(item);
                return CalendarStore.Out(item, account);
            }));
        }

        /// <summary>Replaces the event; for an instance of a recurring event this stores an exception.</summary>
        public ServiceRequest<Event> Update(Event body, string calendarId, string eventId)
        {
            return new ServiceRequest<Event>(_auth, account => CalendarStore.Use(account, true, store =>
            {
                var calendar = store.Find(calendarId);
                var old = calendar.Stored(eventId) ?? calendar.Instance(eventId);
                StandIn.Require(old != null, HttpStatusCode.NotFound, "Not Found");
                var item = CalendarStore.In(body);
                item.Id = old.Id;
                item.Created = old.Created;
                item.RecurringEventId = old.RecurringEventId;
                item.OriginalStartTime = old.OriginalStartTime;
                if (item.RecurringEventId != null) item.Recurrence = null;
                item.Updated = StandIn.Stamp(DateTime.UtcNow);
                calendar.Events.RemoveAll(e => e.Id == old.Id);
                calendar.Events.Add(item);
                return CalendarStore.Out(item, account);
            }));
        }

        /// <summary>Marks the event (a recurring event with its exceptions, or one instance) cancelled.</summary>
        public ServiceRequest<string> Delete(string calendarId, string eventId)
        {
            return new ServiceRequest<string>(_auth, account => CalendarStore.Use(account, true, store =>
            {
                var calendar = store.Find(calendarId);
                var item = calendar.Stored(eventId);
                if (item == null)
                {
                    item = calendar.Instance(eventId);
                    StandIn.Require(item != null, HttpStatusCode.NotFound, "Not Found");
                    calendar.Events.Add(item);
                }
                StandIn.Require(item.Status != "cancelled", HttpStatusCode.Gone, "Resource has been deleted");
                var now = StandIn.Stamp(DateTime.UtcNow);
                foreach (var e in calendar.Events.Where(e => e == item || e.RecurringEventId == item.Id))
                {
                    e.Status = "cancelled";
                    e.Updated = now;
                }
                return string.Empty;
            }));
        }

        public class ListRequest : ServiceRequest<Events>
        {
            internal ListRequest(IAuthenticator auth, string calendarId) : base(auth)
            {
                Run = account => CalendarStore.Use(account, false, store => store.Find(calendarId).List(this, account));
            }

            public bool? SingleEvents { get; set; }
            public bool? ShowDeleted { get; set; }
            public string TimeMin { get; set; }
            public string TimeMax { get; set; }
            public string UpdatedMin { get; set; }
        }
    }

    internal class CalendarStore : IStoreFile
    {
        public List<StoredCalendar> Calendars = new List<StoredCalendar>();

        public bool Init(string account)
        {
            if (Calendars.Count > 0) return false;
            Calendars.Add(new StoredCalendar
            {
                Id = account,
                DefaultReminders = new List<EventReminder> { new EventReminder { Method = "popup", Minutes = 10 } },
            });
            return true;
        }

        public static R Use<R>(string account, bool write, Func<CalendarStore, R> work)
        {
            return StandIn.Use(account, "calendar", write, work);
        }

        /// <summary>"primary" is the account's first calendar.</summary>
        public StoredCalendar Find(string calendarId)
        {
            var calendar = calendarId == "primary" ? Calendars.FirstOrDefault() : Calendars.FirstOrDefault(c => c.Id == calendarId);
            StandIn.Require(calendar != null, HttpStatusCode.NotFound, "Not Found");
            return calendar;
        }

        public static Event In(Event body)
        {
            StandIn.Require(body != null && body.Start != null && body.End != null, HttpStatusCode.BadRequest, "Missing start or end time.");
            var item = StandIn.Copy(body);
            item.Status = item.Status ?? "confirmed";
            foreach (var time in new[] { item.Start, item.End })
                if (!string.IsNullOrEmpty(time.DateTime)) time.DateTime = StandIn.Utc(time.DateTime).Value.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
            StandIn.Require(End(item) >= Start(item), HttpStatusCode.BadRequest, "The specified time range is empty.");
            return item;
        }

        /// <summary>The copy a caller gets; attendees that are the account are marked Self.</summary>
        public static Event Out(Event item, string account)
        {
            var copy = StandIn.Copy(item);
            foreach (var attendee in copy.Attendees ?? new List<EventAttendee>())
                attendee.Self = string.Equals(attendee.Email, account, StringComparison.OrdinalIgnoreCase) ? true : (bool?)null;
            return copy;
        }

        public static DateTime Start(Event e) { return StandIn.Utc(e.Start.DateTime ?? e.Start.Date) ?? DateTime.MinValue; }
        public static DateTime End(Event e) { return StandIn.Utc(e.End.DateTime ?? e.End.Date) ?? DateTime.MinValue; }
    }

    internal class StoredCalendar
    {
        public string Id;
        public List<EventReminder> DefaultReminders;
        public List<Event> Events = new List<Event>();

        public Event Stored(string id)
        {
            return Events.FirstOrDefault(e => e.Id == id);
        }

        /// <summary>The instance "masterId_start" of a recurring event, built from the master (no exception stored).</summary>
        public Event Instance(string id)
        {
            var cut = id == null ? -1 : id.LastIndexOf('_');
            var master = cut > 0 ? Stored(id.Substring(0, cut)) : null;
            if (master == null || Rule(master) == null) return null;
            DateTime at;
            var suffix = id.Substring(cut + 1);
            if (!DateTime.TryParseExact(suffix, new[] { "yyyyMMdd'T'HHmmss'Z'", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out at)) return null;
            return Occurrences(master, at).Where(o => o == at).Select(o => MakeInstance(master, o)).FirstOrDefault();
        }

        public Events List(EventsResource.ListRequest request, string account)
        {
            var timeMin = StandIn.Utc(request.TimeMin);
            var timeMax = StandIn.Utc(request.TimeMax);
            var updatedMin = StandIn.Utc(request.UpdatedMin);
            var items = new List<Event>();
            foreach (var e in Events)
            {
                if (request.SingleEvents == true && e.RecurringEventId != null && Stored(e.RecurringEventId) != null) continue;
                if (request.SingleEvents != true || Rule(e) == null) { items.Add(e); continue; }
                // Instances up to the range's end, or two years ahead when the range is open; a stored exception replaces its instance.
                foreach (var at in Occurrences(e, (timeMax ?? DateTime.UtcNow.AddYears(2)).AddDays(1)))
                {
                    var instance = MakeInstance(e, at);
                    items.Add(Stored(instance.Id) ?? instance);
                }
            }
            var showDeleted = request.ShowDeleted == true || updatedMin.HasValue;
            // The whole list comes back in one response and is always ordered by start, unlike
            // Google, which pages the result (250 items by default, with a next-page token) and
            // keeps an unspecified order unless orderBy is asked.
            var result = items
                .Where(e => showDeleted || e.Status != "cancelled")
                .Where(e => !timeMin.HasValue || CalendarStore.End(e) > timeMin.Value || Rule(e) != null)
                .Where(e => !timeMax.HasValue || CalendarStore.Start(e) < timeMax.Value)
                .Where(e => !updatedMin.HasValue || StandIn.Utc(e.Updated) >= updatedMin.Value)
                .OrderBy(CalendarStore.Start)
                .Select(e => CalendarStore.Out(e, account)).ToList();
            return new Events { Items = result };
        }

        static string Rule(Event e)
        {
            // Only the first RRULE counts, and EXDATE and RDATE lines in Recurrence are ignored,
            // unlike Google, which drops or adds those dates; an instance is left out here only
            // through a stored cancelled exception.
            return e.RecurringEventId == null && e.Recurrence != null
                ? e.Recurrence.FirstOrDefault(r => r.StartsWith("RRULE:", StringComparison.OrdinalIgnoreCase)) : null;
        }

        static bool AllDay(Event e) { return string.IsNullOrEmpty(e.Start.DateTime); }

        /// <summary>The event's start in the form its instances are counted in: the date of an all-day event, else UTC.</summary>
        static DateTime Local(EventDateTime time)
        {
            return string.IsNullOrEmpty(time.DateTime) ? DateTime.ParseExact(time.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture) : StandIn.Utc(time.DateTime).Value;
        }

        static EventDateTime Time(DateTime at, bool allDay)
        {
            return allDay ? new EventDateTime { Date = at.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) }
                : new EventDateTime { DateTime = at.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture) };
        }

        static Event MakeInstance(Event master, DateTime at)
        {
            var allDay = AllDay(master);
            var instance = StandIn.Copy(master);
            instance.Id = master.Id + "_" + at.ToString(allDay ? "yyyyMMdd" : "yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
            instance.RecurringEventId = master.Id;
            instance.Recurrence = null;
            instance.OriginalStartTime = Time(at, allDay);
            instance.Start = Time(at, allDay);
            instance.End = Time(at + (Local(master.End) - Local(master.Start)), allDay);
            return instance;
        }

        /// <summary>The starts of a recurring event up to a limit, from its RRULE (FREQ, INTERVAL, COUNT, UNTIL, BYDAY for weekly).</summary>
        static IEnumerable<DateTime> Occurrences(Event master, DateTime limit)
        {
            // Parts other than FREQ, INTERVAL, COUNT, UNTIL and a weekly BYDAY, such as
            // BYMONTHDAY, BYSETPOS or a BYDAY with a monthly or yearly FREQ, have no effect here,
            // unlike Google, which follows the whole rule.
            var parts = Rule(master).Substring(6).Split(';').Select(p => p.Split('=')).Where(p => p.Length == 2)
                .ToDictionary(p => p[0].ToUpperInvariant(), p => p[1].ToUpperInvariant());
            string value;
            var interval = parts.TryGetValue("INTERVAL", out value) ? Math.Max(1, int.Parse(value)) : 1;
            var count = parts.TryGetValue("COUNT", out value) ? int.Parse(value) : int.MaxValue;
            var until = parts.TryGetValue("UNTIL", out value) ? DateTime.ParseExact(value, new[] { "yyyyMMdd'T'HHmmss'Z'", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None) : DateTime.MaxValue;
            if (until.TimeOfDay == TimeSpan.Zero && until != DateTime.MaxValue) until = until.AddDays(1).AddTicks(-1);
            var days = parts.TryGetValue("BYDAY", out value) ? value.Split(',').Select(d => Array.IndexOf(new[] { "MO", "TU", "WE", "TH", "FR", "SA", "SU" }, d.Trim())).Where(d => d >= 0).OrderBy(d => d).ToArray() : null;
            var freq = parts.TryGetValue("FREQ", out value) ? value : "DAILY";
            // Timed series are counted in UTC, so across a daylight-saving change their instances
            // keep the same UTC hour, unlike Google, which repeats them at the same local time in
            // the event's time zone.
            var start = Local(master.Start);
            var found = 0;
            for (var k = 0; k < 5000; k++)
            {
                var candidates = new List<DateTime>();
                if (freq == "DAILY") candidates.Add(start.AddDays(k * interval));
                else if (freq == "WEEKLY" && days != null && days.Length > 0)
                {
                    var weekStart = start.AddDays(-(((int)start.DayOfWeek + 6) % 7) + 7 * k * interval);
                    candidates.AddRange(days.Select(d => weekStart.AddDays(d)).Where(d => d >= start));
                }
                else if (freq == "WEEKLY") candidates.Add(start.AddDays(7 * k * interval));
                else if (freq == "MONTHLY") candidates.Add(start.AddMonths(k * interval));
                else if (freq == "YEARLY") candidates.Add(start.AddYears(k * interval));
                else yield break;
                foreach (var at in candidates.Where(c => c.Day == start.Day || freq == "DAILY" || freq == "WEEKLY"))
                {
                    if (at > until || at > limit || found >= count) yield break;
                    found++;
                    yield return at;
                }
            }
        }
    }
}
