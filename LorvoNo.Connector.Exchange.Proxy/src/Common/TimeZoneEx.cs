using System;

namespace LorvoNo.Connector.Exchange.Proxy.Common
{
	/// <summary>
	/// A modification of TimeZoneInfo that follows the common system struct
	/// </summary>
	public class TimeZoneEx
	{
		/// <summary>
		/// All biases are in minutes; UTC equals local time plus bias, so UTC+1 is stored as -60.
		/// </summary>
		private int bias;
		private int standardBias;
		private int daylightBias;
		private int standardYear;
		private int daylightYear;
		private TimeZoneDate standardDate;
		private TimeZoneDate daylightDate;

		public int Bias
		{
			get { return this.bias; }
			set { this.bias = value; }
		}

		public int StandardBias
		{
			get { return this.standardBias; }
			set { this.standardBias = value; }
		}

		public int DaylightBias
		{
			get { return this.daylightBias; }
			set { this.daylightBias = value; }
		}

		public TimeZoneDate StandardDate
		{
			get { return this.standardDate; }
			set { this.standardDate = value; }
		}

		public TimeZoneDate DaylightDate
		{
			get { return this.daylightDate; }
			set { this.daylightDate = value; }
		}

		public int StandardYear
		{
			get { return this.standardYear; }
			set { this.standardYear = value; }
		}

		public int DaylightYear
		{
			get { return this.daylightYear; }
			set { this.daylightYear = value; }
		}

		/// <summary>
		/// Convert a local date time into another date time recorded in UTC.
		/// </summary>
		public DateTime ConvertToUtc(DateTime value)
		{
			// The date is clamped first so that adding the bias can never push the value out of
			// the DateTime range.
			value = ClipDateValue(value);
			return new DateTime(this.BiasedTicks(value, this.GetTimeZoneBias(value, true)), DateTimeKind.Utc);
		}

		/// <summary>
		/// Convert a UTC date time into the local timezone.
		/// </summary>
		public DateTime ConvertToLocal(DateTime value)
		{
			value = ClipDateValue(value);
			// The bias is subtracted when going back from UTC; the result is marked Local even
			// though it is this zone's time, not the machine's.
			return new DateTime(this.BiasedTicks(value, -this.GetTimeZoneBias(value, false)), DateTimeKind.Local);
		}

		/// <summary>
		/// Make sure that the date value isn't out of bounds
		/// </summary>
		private DateTime ClipDateValue(DateTime value)
		{
			// Dates past 4500 or before 1500 become January 1 of that limit year and lose their
			// month, day and milliseconds.
			if (value.Year > 4500)
			{
				return new DateTime(4500, 1, 1, value.Hour, value.Minute, value.Second, value.Kind);
			}

			if (value.Year < 1500)
			{
				return new DateTime(1500, 1, 1, value.Hour, value.Minute, value.Second, value.Kind);
			}

			return value;
		}

		/// <summary>
		/// Add some bias to the date ticks.
		/// </summary>
		private long BiasedTicks(DateTime value, long deltaBias)
		{
			return value.AddMinutes(deltaBias).Ticks;
		}

		/// <summary>
		/// Invalid and None both fall back to the base bias alone.
		/// </summary>
		private long GetTimeZoneBias(DateTime value, bool isLocal)
		{
			switch (this.ComputeTimeZoneId(value, isLocal))
			{
				case TimeZoneId.Daylight:
					return this.bias + this.daylightBias;
				case TimeZoneId.Standard:
					return this.bias + this.standardBias;
				default:
					return this.bias;
			}
		}
	
		private TimeZoneId ComputeTimeZoneId(DateTime value, bool isLocal)
		{
			// Month 0 means the zone has no daylight saving.
			if (this.daylightDate.Month == 0)
			{
				return TimeZoneId.None;
			}

			// Week indexes outside 1 to 5 make the rule invalid.
			if (this.standardDate.Month == 0 ||
				this.standardDate.Day < 1 || this.standardDate.Day > 5 ||
				this.daylightDate.Day < 1 || this.daylightDate.Day > 5)
			{
				return TimeZoneId.Invalid;
			}
			
			if (!isLocal)
			{
				// Turns a UTC value into local daylight time so it can be compared with the
				// standard-time transition.
				value = value.AddMinutes(-(this.bias + this.daylightBias));
			}
			
			int compare1 = this.CompareDate(value, this.standardDate);
			// CompareDate never returns -2 as shown, so this branch is not taken.
			if (compare1 == -2)
			{
				return TimeZoneId.Invalid;
			}

			bool beforeStandardDate = compare1 < 0;
			
			if (!isLocal)
			{
				// Shifts the value onward to local standard time for comparison with the daylight
				// transition.
				value = value.AddMinutes(-(this.standardBias - this.daylightBias));
			}
			
			int compare2 = this.CompareDate(value, this.daylightDate);
			if (compare2 == -2)
			{
				return TimeZoneId.Invalid;
			}

			bool onOrAfterDaylightDate = compare2 >= 0;

			// Northern hemisphere: daylight lies between the two transitions. Otherwise daylight
			// spans the new year, so either side counts.
			if (this.daylightDate.Month < this.standardDate.Month)
			{
				if (beforeStandardDate && onOrAfterDaylightDate)
				{
					return TimeZoneId.Daylight;
				}
			}
			else if (beforeStandardDate || onOrAfterDaylightDate)
			{
				return TimeZoneId.Daylight;
			}

			return TimeZoneId.Standard;
		}

		// Returns:
		//  -1 value < change
		//   0 value = change
		//   1 value > change
		private int CompareDate(DateTime value, TimeZoneDate compareDate)
		{
			if (value.Month < compareDate.Month)
			{
				return -1;
			}

			if (value.Month > compareDate.Month)
			{
				return 1;
			}

			int dateDescriptionValue = 0;
			if (compareDate.DayOfWeek <= 0x6)
			{
				// Finds the Nth given weekday of the month. Example: a Sunday rule with index 2,
				// where the 10th is a Wednesday, gives 8 + 7 = 15, the 2nd Sunday.
				dateDescriptionValue = ((6 + compareDate.DayOfWeek - (int)value.DayOfWeek + value.Day) % 7) + 1 + 7 * (compareDate.Day - 1);

				// Index 5 means the last one; if that day would fall past month end, go back one
				// week.
				if (dateDescriptionValue > DateTime.DaysInMonth(value.Year, value.Month))
				{
					dateDescriptionValue -= 7;
				}
			}
			else
			{
				// Any other value seems to default to the day of the month.
				dateDescriptionValue = compareDate.Day;
			}
			
			// Turns the transition into seconds within the month; its seconds field is ignored,
			// and the incoming value's seconds are not.
			dateDescriptionValue = (dateDescriptionValue * 24 + compareDate.Hour) * 60;
			dateDescriptionValue = (dateDescriptionValue + compareDate.Minute) * 0x3c;

			// Generate a comparison value for the incoming time
			int valueSeconds = (value.Day * 24 + value.Hour);
			valueSeconds = (valueSeconds * 60 + value.Minute);
			valueSeconds = (valueSeconds * 60 + value.Second);

			if (valueSeconds < dateDescriptionValue)
			{
				return -1;
			}

			return valueSeconds > dateDescriptionValue ? 1 : 0;
		}

		enum TimeZoneId
		{
			Invalid = 0,	// Invalid data
			
			None = 1,		// No daylight transition
			
			Daylight = 2,	// Current time is daylight
			Standard = 3,	// Current time is not daylight
		}
	}
}
