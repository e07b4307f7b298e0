/*
 * Holds one time zone transition point as plain integer fields.
 */
using System;

namespace LorvoNo.Connector.Exchange.Proxy.Common
{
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

		/// <summary>
		/// DayOfWeek is ignored here, and Month and Day are used as a literal date, so a Month of 0
		/// makes the DateTime constructor throw.
		/// </summary>
		public DateTime ToDate(int year)
		{
			return new DateTime(year, this.Month, this.Day, this.Hour, this.Minute, this.Second, this.MilliSeconds, DateTimeKind.Utc);
		}

		public DateTime ToDate()
		{
			return this.ToDate(this.Year);
		}
	}
}
