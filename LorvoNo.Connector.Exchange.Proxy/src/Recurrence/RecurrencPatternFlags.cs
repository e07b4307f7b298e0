using System;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Exchange.Proxy.Recurrence
{
	/// <summary>
	/// Pattern kinds stored in the recurrence blob; values 5 to 9 are not defined here.
	/// </summary>
	public enum RecurrencePatternType
	{
		Minute = 0x0,		// Recurs e.g. Every 3300 minutes from <time>

		Day = Minute,		// The same daily kind under the name the iterators use
   
		Week = 0x1,			// Recurs e.g. Every 12 weeks on Mon, Wed and Fri
		
		Month = 0x2,		// Recurs e.g. Every 3 months on 16th  [dayofmonth]
		
		MonthNth = 0x3,		// Recurs e.g. Every 6 months on the 3rd Sunday
		
		MonthEnd = 0x4,		// Recurs e.g. Every 6 months on the last day of the month

		/// <summary>
		/// The Hj values are the Gregorian ones plus 8.
		/// </summary>
		HjMonth = 0xa,		// Same as Month but calculated using hijri calendar

		HjMonthNth = 0xb,	// Same as MonthNth but calculated using hijri calendar

		HjMonthEnd = 0xc,	// Same as MonthEnd but calculated using hijri calendar
	}

	/// <summary>
	/// These values are stored as they stand; changing any number breaks existing data.
	/// </summary>
	public enum RecurrencePatternFrequency
	{
		Daily = 0x200a,		// Daily recurring pattern
  
		Weekly = 0x200b,	// Weekly recurring pattern
		
		Monthly = 0x200c,	// Monthly recurring pattern

		Yearly = 0x200d,	// Yearly recurring pattern
	}

	public enum RecurrencePatternEndType
	{
		NeverEnd = 0x2023,			// Appointment recurs indefinitely
   
		EndAfterDate = 0x2021,		// Ends on a specific date
		
		EndAfterNOccurrences = 0x2022,	// Ends after N occurrences
		
		/// <summary>
		/// Treated as a separate value from NeverEnd; code that checks for an endless pattern must
		/// test both.
		/// </summary>
		NeverEndBug = -1,	// Special case "never end" value from Outlook bug
	}

	public enum RecurrencePatternNthIndex
	{
		First = 1,
		Second = 2,
		Third = 3,
		Fourth = 4,
		/// <summary>
		/// Last is 5, matching the week index 5 that TimeZoneEx reads as the last week of the
		/// month.
		/// </summary>
		Last = 0x5,
	}

	/// <summary>
	/// The numbers skip 13 and 17 to 19; they are stored values, so entries must not be renumbered.
	/// </summary>
	public enum RecurrencePatternCalendarType
	{
		Default = 0,
		Gregorian = 1,
		GregorianUs = 2,
		Japan = 3,
		Taiwan = 4,
		Korea = 5,
		Hijri = 6,
		Thai = 7,
		Hebrew = 8,
		GregorianMeFrench = 9,
		GregorianArabic = 10,
		GregorianXlitEnglish = 11,
		GregorianXlitFrench = 12,
		LunarJapanse = 14,
		ChineseLunar = 15,
		Saka = 16,
		LunarKorean = 20
	}

	public enum RecurrencePatternFirstDayOfWeek
	{
		/// <summary>
		/// Values match System.DayOfWeek, so the two can be cast to each other.
		/// </summary>
		Sunday = 0,
		Monday = 1,
		Tuesday = 2,
		Wednesday = 3,
		Thursday = 4,
		Friday = 5,
		Saturday = 6,
	}

	/// <summary>
	/// Flags can be combined; each bit marks a field that an exception changes from the series.
	/// </summary>
	[Flags]
	public enum RecurrencePatternOverride
	{
		Null = 0,
		Subject = 0x1,
		MeetingType = 0x2,
		ReminderDelta = 0x4,
		Reminder = 0x8,
		Location = 0x10,
		BusyStatus = 0x20,
		Attachment = 0x40,
		SubType = 0x80,
		Color = 0x100,
		ExceptionalBody = 0x200,
	}
}
