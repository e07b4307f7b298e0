/*
 * Converts between DateTime values and whole minutes counted from the file-time epoch, and strips
 * the time of day from either form.
 */
using System;

namespace LorvoNo.Connector.Agents.Exchange.Recurrence
{
    public static class RecurrencePatternTools
    {
        /// <summary>
        /// Minutes become file-time ticks (minutes × 60 × 10,000,000), and the resulting clock
        /// value is relabelled Local without being shifted.
        /// </summary>
        public static DateTime ConvertMinutesToDate(int minutes)
        {
            return new DateTime(DateTime.FromFileTimeUtc(((long)minutes * 60L) * 10000000L).Ticks, DateTimeKind.Local);
        }

        public static int ConvertDateToMinutes(DateTime date)
        {
            return (int)((long)date.ToFileTimeUtc() / (600000000L));
        }

        public static int ConvertDateToMinutesLocal(DateTime date)
        {
            return (int)((long)(new DateTime(date.Ticks, DateTimeKind.Utc).ToFileTimeUtc()) / (600000000L));
        }

        /// <summary>
        /// Rounds down to a whole multiple of 1440 minutes, one day; e.g. 2000 becomes 1440.
        /// </summary>
        public static int WipeTimeFromMinutes(int minutes)
        {
            return (minutes - (minutes % 1440));
        }

        public static DateTime WipeTimeFromDate(DateTime value)
        {
            long ticks = value.Ticks;
            return new DateTime(ticks - (ticks % 864000000000L));
        }
    }
}
