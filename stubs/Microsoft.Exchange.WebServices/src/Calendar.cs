// Stand-in for the Exchange Web Services managed API and the Exchange server: what the server computes when
// it stores an item (recurrence expansion, the MAPI recurrence and time zone blobs, clip range, body forms).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Exchange.WebServices.StandIn
{
    internal static class Calendar
    {
        const string Appointment = "X:00062002-0000-0000-c000-000000000046:i:";
        public const string Recurring = Appointment + "33315", ClipStart = Appointment + "33333", ClipEnd = Appointment + "33334",
            RecurrenceBlob = Appointment + "33302", TimeZoneBlob = Appointment + "33331", TextBody = "X:tag:4096", HtmlBody = "X:tag:4115";
        static readonly DateTime NoEnd = new DateTime(4500, 8, 31, 23, 59, 0, DateTimeKind.Utc);

        public static TimeZoneInfo Zone(string id)
        {
            if (string.IsNullOrEmpty(id)) return TimeZoneInfo.Utc;
            // An empty, unknown or unfound zone id gives UTC here, whereas
            // TimeZoneInfo.FindSystemTimeZoneById on its own throws for an id it cannot find.
            try { return id == TimeZoneInfo.Local.Id ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(id); }
            catch (Exception) { return TimeZoneInfo.Utc; }
        }

        static TimeZoneInfo Zone(StoredItem item) { return Zone(Get<string>(item, "StartTimeZone")); }

        public static T Get<T>(StoredItem item, string key)
        {
            object value;
            return item.Props.TryGetValue(key, out value) && value is T ? (T)value : default(T);
        }

        static DateTime Local(DateTime utc, TimeZoneInfo zone) { return TimeZoneInfo.ConvertTimeFromUtc(utc, zone); }

        static DateTime Utc(DateTime local, TimeZoneInfo zone)
        {
            local = DateTime.SpecifyKind(local, DateTimeKind.Unspecified);
            if (zone.IsInvalidTime(local)) local = local.AddHours(1);
            return TimeZoneInfo.ConvertTimeToUtc(local, zone);
        }

        /// <summary>Dates of a series (stored as kind, interval, day mask, start, end, count), in its own zone.</summary>
        static IEnumerable<DateTime> Dates(string[] r)
        {
            // Only daily and weekly series are expanded: any kind other than "Daily" is read as
            // weekly, whereas Exchange also keeps monthly and yearly patterns.
            int interval = Math.Max(1, int.Parse(r[1])), mask = int.Parse(r[2]), n = 0;
            var start = new DateTime(long.Parse(r[3])).Date;
            DateTime? end = r[4] == "" ? (DateTime?)null : new DateTime(long.Parse(r[4])).Date;
            int? count = r[5] == "" ? (int?)null : int.Parse(r[5]);
            if (mask == 0) mask = 1 << (int)start.DayOfWeek;
            for (int step = 0; ; step++)
            {
                var dates = r[0] == "Daily" ? new[] { start.AddDays(step * interval) }
                    : Enumerable.Range(0, 7).Where(d => (mask & (1 << d)) != 0).Select(d => start.AddDays(d - (int)start.DayOfWeek + 7 * step * interval)).Where(d => d >= start);
                foreach (var date in dates)
                {
                    if ((end.HasValue && date > end.Value) || (count.HasValue && n >= count.Value) || date.Year >= 4500) yield break;
                    n++;
                    yield return date;
                }
            }
        }

        /// <summary>Original starts (UTC) of the occurrences of a recurring master, in order.</summary>
        public static IEnumerable<DateTime> Starts(StoredItem master)
        {
            var r = Get<string[]>(master, "Recurrence");
            if (r == null || !master.Props.ContainsKey("Start")) return new DateTime[0];
            var zone = Zone(master);
            var time = Local((DateTime)master.Props["Start"], zone).TimeOfDay;
            return Dates(r).Select(d => Utc(d + time, zone));
        }

        public static List<DateTime> Deleted(StoredItem master)
        {
            return (Get<string[]>(master, "DeletedOccurrences") ?? new string[0]).Select(t => new DateTime(long.Parse(t), DateTimeKind.Utc)).ToList();
        }

        public static TimeSpan Duration(StoredItem item)
        {
            return item.Props.ContainsKey("Start") && item.Props.ContainsKey("End") ? (DateTime)item.Props["End"] - (DateTime)item.Props["Start"] : TimeSpan.Zero;
        }

        /// <summary>Start and end of an occurrence: its exception's own, else the original start and the series' duration.</summary>
        public static Tuple<DateTime, DateTime> Span(StoredItem master, StoredItem exception, DateTime originalStart)
        {
            var start = exception != null && exception.Props.ContainsKey("Start") ? (DateTime)exception.Props["Start"] : originalStart;
            var end = exception != null && exception.Props.ContainsKey("End") ? (DateTime)exception.Props["End"] : start + Duration(master);
            return Tuple.Create(start, end);
        }

        /// <summary>Properties the server sets on each save.</summary>
        public static void Compute(StoredItem item)
        {
            var body = Get<string>(item, "Body");
            if (body != null)
            {
                var html = Get<int>(item, "BodyType") == 0;
                item.Props[TextBody] = html ? Text(body) : body;
                item.Props[HtmlBody] = Encoding.UTF8.GetBytes(html ? body : Html(body));
            }
            if (item.Class == "IPM.Contact" && string.IsNullOrEmpty(Get<string>(item, "DisplayName")))
            {
                var name = string.Join(" ", new[] { "GivenName", "MiddleName", "Surname" }.Select(k => Get<string>(item, k)).Where(s => !string.IsNullOrEmpty(s)));
                item.Props["DisplayName"] = name.Length > 0 ? name : Get<string>(item, "FileAs") ?? Get<string>(item, "CompanyName");
            }
            if (item.Class == "IPM.Task" && !item.Props.ContainsKey("IsRecurring")) item.Props["IsRecurring"] = false;
            if (item.Class != "IPM.Appointment" || !item.Props.ContainsKey("Start")) return;
            var r = Get<string[]>(item, "Recurrence");
            item.Props[Recurring] = r != null;
            if (!item.Props.ContainsKey("End")) item.Props["End"] = item.Props["Start"];
            if (r == null)
            {
                item.Props[ClipStart] = item.Props["Start"];
                item.Props[ClipEnd] = item.Props["End"];
                item.Props.Remove(RecurrenceBlob);
                return;
            }
            var zone = Zone(item);
            var endless = r[4] == "" && r[5] == "";
            var last = endless ? (DateTime?)null : Dates(r).Select(d => (DateTime?)d).LastOrDefault();
            var first = Starts(item).Take(1).ToList();
            item.Props[ClipStart] = first.Count > 0 ? first[0] : item.Props["Start"];
            item.Props[ClipEnd] = endless || last == null ? NoEnd : Utc(last.Value + Local((DateTime)item.Props["Start"], zone).TimeOfDay, zone) + Duration(item);
            item.Props[RecurrenceBlob] = Blob(item, r, zone, endless, last);
            item.Props[TimeZoneBlob] = ZoneBlob(zone);
        }

        static int Minutes(DateTime local) { return (int)((local - new DateTime(1601, 1, 1)).Ticks / TimeSpan.TicksPerMinute); }

        /// <summary>The appointment recurrence blob (MS-OXOCAL AppointmentRecurrencePattern) for a daily or weekly series.</summary>
        static byte[] Blob(StoredItem master, string[] r, TimeZoneInfo zone, bool endless, DateTime? last)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            bool daily = r[0] == "Daily";
            int interval = Math.Max(1, int.Parse(r[1])), mask = int.Parse(r[2]);
            var start = new DateTime(long.Parse(r[3])).Date;
            var localStart = Local((DateTime)master.Props["Start"], zone);
            w.Write(0x30043004);
            w.Write((short)(daily ? 0x200A : 0x200B));
            w.Write((short)(daily ? 0 : 1));
            w.Write((short)0);
            w.Write(daily ? Minutes(start) % (interval * 1440) : Minutes(start.AddDays(-(int)start.DayOfWeek)) % (interval * 10080));
            w.Write(daily ? interval * 1440 : interval);
            w.Write(0);
            if (!daily) w.Write(mask == 0 ? 1 << (int)start.DayOfWeek : mask);
            w.Write(r[5] != "" ? 0x2022 : r[4] != "" ? 0x2021 : 0x2023);
            w.Write(endless ? 10 : Dates(r).Count());
            w.Write(0);
            var exceptions = master.Exceptions.OrderBy(x => (DateTime)x.Props["OriginalStart"]).ToList();
            var deleted = Deleted(master).Concat(exceptions.Select(x => (DateTime)x.Props["OriginalStart"])).Select(d => Minutes(Local(d, zone).Date)).OrderBy(m => m).ToList();
            w.Write(deleted.Count);
            deleted.ForEach(w.Write);
            var spans = exceptions.Select(x => Span(master, x, (DateTime)x.Props["OriginalStart"])).ToList();
            var modified = spans.Select(s => Minutes(Local(s.Item1, zone).Date)).OrderBy(m => m).ToList();
            w.Write(modified.Count);
            modified.ForEach(w.Write);
            w.Write(Minutes(start));
            w.Write(endless || last == null ? 0x5AE980DF : Minutes(last.Value));
            w.Write(0x3006);
            w.Write(0x3006);
            w.Write((int)localStart.TimeOfDay.TotalMinutes);
            w.Write((int)localStart.TimeOfDay.TotalMinutes + (int)Duration(master).TotalMinutes);
            w.Write((short)exceptions.Count);
            for (int i = 0; i < exceptions.Count; i++)
            {
                w.Write(Minutes(Local(spans[i].Item1, zone)));
                w.Write(Minutes(Local(spans[i].Item2, zone)));
                w.Write(Minutes(Local((DateTime)exceptions[i].Props["OriginalStart"], zone)));
                // Override flags are always zero, so each exception records only its new start and
                // end. A changed subject, location or other field of an occurrence is not kept in
                // this blob as Exchange keeps it.
                w.Write((short)0);
            }
            w.Write(0);
            w.Write(0);
            return stream.ToArray();
        }

        /// <summary>The time zone blob (biases, then standard and daylight transition dates).</summary>
        static byte[] ZoneBlob(TimeZoneInfo zone)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            var now = DateTime.UtcNow;
            var rule = zone.GetAdjustmentRules().LastOrDefault(x => x.DateStart <= now && x.DateEnd >= now);
            w.Write(-(int)zone.BaseUtcOffset.TotalMinutes);
            w.Write(0);
            w.Write(rule == null ? 0 : -(int)rule.DaylightDelta.TotalMinutes);
            w.Write((short)0);
            Transition(w, rule == null ? (TimeZoneInfo.TransitionTime?)null : rule.DaylightTransitionEnd, now.Year);
            w.Write((short)0);
            Transition(w, rule == null ? (TimeZoneInfo.TransitionTime?)null : rule.DaylightTransitionStart, now.Year);
            return stream.ToArray();
        }

        static void Transition(BinaryWriter w, TimeZoneInfo.TransitionTime? time, int year)
        {
            var values = new int[8];
            if (time != null)
            {
                var t = time.Value;
                int week = t.Week, dayOfWeek = (int)t.DayOfWeek;
                if (t.IsFixedDateRule)
                {
                    int days = DateTime.DaysInMonth(year, t.Month), day = Math.Min(t.Day, days);
                    week = day + 7 > days ? 5 : (day - 1) / 7 + 1;
                    dayOfWeek = (int)new DateTime(year, t.Month, day).DayOfWeek;
                }
                values = new[] { 0, t.Month, dayOfWeek, week, t.TimeOfDay.Hour, t.TimeOfDay.Minute, 0, 0 };
            }
            foreach (var v in values) w.Write((short)v);
        }

        public static string Text(string html)
        {
            // HTML becomes text through regular expressions that drop head, style and script
            // blocks, turn br and closing p and div tags into line breaks, and strip every other
            // tag. Text bodies made here can therefore differ from those Exchange produces.
            html = Regex.Replace(html, @"<(head|style|script)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<br\s*/?>|</p>|</div>", "\r\n", RegexOptions.IgnoreCase);
            return WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", "")).Trim();
        }

        public static string Html(string text)
        {
            return "<html><body>" + WebUtility.HtmlEncode(text ?? "").Replace("\r\n", "\n").Replace("\n", "<br>") + "</body></html>";
        }
    }
}
