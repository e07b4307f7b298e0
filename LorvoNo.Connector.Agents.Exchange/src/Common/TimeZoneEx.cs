/*
 * Converts between UTC and a time zone described by a rule made of a base bias in minutes,
 * separate standard and daylight bias offsets, and the points at which each period begins.
 * ConvertToUtc and ConvertToLocal ask ComputeTimeZoneId whether the value falls in daylight,
 * standard or no-daylight time. GetTimeZoneBias turns that answer into a total bias, and the value
 * is shifted by that many minutes. CompareDate places a value relative to a transition point
 * within the value's own year. DateTime.MinValue and MaxValue pass through unchanged.
 */
using System;

using Debug = System.Diagnostics.Debug;
using SystemTimeZone = System.TimeZone;

namespace LorvoNo.Connector.Agents.Exchange.Common
{
    /// <summary>
    /// A transition point. In CompareDate, a DayOfWeek of 0 to 6 makes Day the occurrence of that
    /// weekday in the month, and any larger DayOfWeek makes Day a plain day of the month.
    /// </summary>
    public struct TimeZoneDate
    {
        public int Year;
        public int Month;
        public int DayOfWeek;
        public int Day;
        public int Hour;
        public int Minute;
        public int Second;
        public int MilliSeconds;

        public DateTime ToDate(int year)
        {
            // Day is used literally as the day of the month, so for a weekday-based point this is
            // not the actual transition date.
            return new DateTime(year, Month, Day, Hour, Minute, Second, MilliSeconds, DateTimeKind.Utc);
        }

        public DateTime ToDate()
        {
            return ToDate(Year);
        }
    }

    public class TimeZoneEx
    {
        private enum TimeZoneId
        {
            Invalid = 0,
            None = 1,
            Daylight = 2,
            Standard = 3
        } 
        
        /// <summary>
        /// All bias values are in minutes, and UTC equals local time plus the base bias plus the
        /// bias of the active period.
        /// </summary>
        int bias;
        int standardBias;
        int daylightBias;
        int standardYear;
        int daylightYear;

        TimeZoneDate standardDate;
        TimeZoneDate daylightDate;

        public int Bias { get { return bias; } set { bias = value; } }
        public int StandardBias { get { return standardBias; } set { standardBias = value; } }
        public int DaylightBias { get { return daylightBias; } set { daylightBias = value; } }
        public TimeZoneDate StandardDate { get { return standardDate; } set { standardDate = value; } }
        public TimeZoneDate DaylightDate { get { return daylightDate; } set { daylightDate = value; } }
        public int StandardYear { get { return standardYear; } set { standardYear = value; } }
        public int DaylightYear { get { return daylightYear; } set { daylightYear = value; } }


        public TimeZoneEx()
        {
        }

        /// <summary>
        /// Converts localized time to UTC time
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public DateTime ConvertToUtc(DateTime value)
        {
            if (IsInfiniteDateTime(value)) return value;
            // Example: with Bias 60 and StandardBias 0 in standard time, local 12:00 becomes 13:00
            // UTC.
            return new DateTime(BiasedTicks(value, GetTimeZoneBias(value, true)), DateTimeKind.Utc);
        }

        public DateTime ConvertToLocal(DateTime value)
        {
            if (IsInfiniteDateTime(value)) return value;
            // The bias is negated here, so with a total bias of 60, 13:00 UTC becomes 12:00 local;
            // isLocal is false so that the rule test first maps the UTC value onto local clocks.
            return new DateTime(BiasedTicks(value, -GetTimeZoneBias(value, false)), DateTimeKind.Local);
        }

        private long BiasedTicks(DateTime value, long deltaBias)
        {
            return value.AddMinutes(deltaBias).Ticks;
        }

        private long GetTimeZoneBias(DateTime value, bool isLocal)
        {
            switch (this.ComputeTimeZoneId(value, isLocal))
            {
                case TimeZoneId.Daylight:
                    return this.bias + this.daylightBias;

                case TimeZoneId.Standard:
                    return this.bias + this.standardBias;

                case TimeZoneId.None:
                    return this.bias;
            }
            // An invalid rule gives a zero bias, so the value is returned
            // unshifted.
            return 0;
        }

        private bool IsInfiniteDateTime(DateTime value)
        {
            return ((value == DateTime.MinValue) || (value == DateTime.MaxValue));
        }

        private TimeZoneId ComputeTimeZoneId(DateTime value, bool isLocal)
        {
            if (this.IsInfiniteDateTime(value))
            {
                return TimeZoneId.None;
            }

            // A daylight month of 0 means the rule has no daylight period, so only the base bias
            // applies.
            if (this.daylightDate.Month == 0)
            {
                return TimeZoneId.None;
            }
            // Both Day values must lie between 1 and 5 and a standard month must be set; otherwise
            // the rule is Invalid and the conversion applies no shift.
            if ((this.standardDate.Month == 0) || (this.standardDate.Day < 1) || (this.standardDate.Day > 5) || (this.daylightDate.Day < 1) || (this.daylightDate.Day > 5))
            {
                return TimeZoneId.Invalid;
            }
            if (!isLocal)
            {
                // For a UTC input, subtracting the daylight total gives local daylight time, which
                // is the clock that the standard transition is compared against.
                value = value.AddMinutes((double)(-(this.bias + this.daylightBias)));
            }
            int num = this.CompareDate(value, this.standardDate);
            if (num == -2)
            {
                return TimeZoneId.Invalid;
            }
            // flag is true when the value is before the start of standard time.
            bool flag = num < 0;
            if (!isLocal)
            {
                // Subtracting standardBias minus daylightBias turns the value into UTC minus (bias
                // plus standardBias), that is local standard time, against which the daylight
                // start is compared.
                value = value.AddMinutes((double)(-(this.standardBias - this.daylightBias)));
            }
            num = this.CompareDate(value, this.daylightDate);
            if (num == -2)
            {
                return TimeZoneId.Invalid;
            }
            // flag2 is true when the value is at or after the start of daylight time.
            bool flag2 = num >= 0;
            // If daylight starts earlier in the year than standard time, both conditions must
            // hold; otherwise the daylight period wraps over the year end and either condition is
            // enough. Example: daylight in March and standard in October puts July in Daylight,
            // and daylight in October and standard in March puts January in Daylight.
            if (this.daylightDate.Month < this.standardDate.Month)
            {
                if (flag && flag2)
                {
                    return TimeZoneId.Daylight;
                }
            }
            else if (flag || flag2)
            {
                return TimeZoneId.Daylight;
            }
            return TimeZoneId.Standard;
        }

        private int CompareDate(DateTime value, TimeZoneDate compareDate)
        {
            // Returns -1, 0 or 1 when the value is before, at or after the transition in its own
            // year, comparing months first and then the position within the month in seconds.
            if (value.Month < compareDate.Month)
            {
                return -1;
            }
            if (value.Month > compareDate.Month)
            {
                return 1;
            }
            int num = 0;
            if (compareDate.DayOfWeek <= 6)
            {
                int num2 = compareDate.Day;
                // This gives the first day of the month that falls on the target weekday, computed
                // from the value's own day and weekday.
                num = (((6 + compareDate.DayOfWeek) - ((int)value.DayOfWeek)) + value.Day) % 7 + 1;
                num += 7 * (num2 - 1);
                if (num > DateTime.DaysInMonth(value.Year, value.Month))
                {
                    // Example: a 5th-Sunday rule in a month with only four Sundays falls back to
                    // the fourth Sunday.
                    num -= 7;
                }
            }
            else
            {
                num = compareDate.Day;
            }
            num = (((num * 24) + compareDate.Hour) * 60 + compareDate.Minute) * 60;
            // 0x3c is 60, and both sides count seconds from the start of the month; milliseconds
            // and the transition's seconds are ignored.
            int num3 = ((((value.Day * 24) + value.Hour) * 0x3c) + value.Minute) * 60 + value.Second;
            if (num3 >= num)
            {
                if (num3 <= num)
                {
                    return 0;
                }
                return 1;
            }
            return -1;
        }
    }
}
