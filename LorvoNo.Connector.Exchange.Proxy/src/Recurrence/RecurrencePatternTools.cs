using System;

namespace LorvoNo.Connector.Exchange.Proxy.Recurrence
{
	/// <summary>
	/// Recurrence pattern tools.
	/// </summary>
	public static class RecurrencePatternTools
	{
		/// <summary>
		/// Converts the minutes to a date.
		/// </summary>
		/// <returns>The date.</returns>
		/// <param name="minutes">Minutes.</param>
		public static DateTime ConvertMinutesToDate(int minutes)
		{
			// Minutes are turned into file-time ticks: one minute is 60 × 10,000,000 = 600,000,000
			// ticks. The result is relabelled Local without shifting, so the wall clock value
			// equals the UTC value.
			return new DateTime(DateTime.FromFileTimeUtc(minutes * TimeSpan.TicksPerMinute).Ticks, DateTimeKind.Local);
		}

		/// <summary>
		/// Converts the date to minutes.
		/// </summary>
		/// <returns>The date to minutes.</returns>
		/// <param name="date">Date.</param>
		public static int ConvertDateToMinutes(DateTime date)
		{
			long ticks = date.ToFileTimeUtc();
			// This is integer division, so seconds are truncated; a date before 1601 makes
			// ToFileTimeUtc throw.
			return (int)(ticks / TimeSpan.TicksPerMinute);
		}

		/// <summary>
		/// Converts the date to minutes local.
		/// </summary>
		/// <returns>The date to minutes local.</returns>
		/// <param name="date">Date.</param>
		public static int ConvertDateToMinutesLocal(DateTime date)
		{
			// The date is relabelled as UTC first, so its wall clock value is converted without
			// any time-zone shift, the inverse of ConvertMinutesToDate.
			long ticks = new DateTime(date.Ticks, DateTimeKind.Utc).ToFileTimeUtc();
			return (int)(ticks / TimeSpan.TicksPerMinute);
		}

		/// <summary>
		/// Wipes the time from minutes.
		/// </summary>
		/// <returns>The time from minutes.</returns>
		/// <param name="minutes">Minutes.</param>
		public static int WipeTimeFromMinutes(int minutes)
		{
			// There are 1440 minutes in a day; for example, 1500 becomes 1440. A negative input
			// would round toward zero, not down.
			return minutes - (minutes % 1440);
		}

		/// <summary>
		/// Wipes the time from date.
		/// </summary>
		/// <returns>The time from date.</returns>
		/// <param name="value">Value.</param>
		public static DateTime WipeTimeFromDate(DateTime value)
		{
			long ticks = value.Ticks;
			unchecked
			{
				// Removes the ticks past midnight, where a day is 864,000,000,000 ticks.
				ticks = ticks - ticks % (TimeSpan.TicksPerMinute * 1440);
			}

			// The Kind is not carried over, so the result is always Unspecified.
			return new DateTime(ticks);
		}
	}
}
