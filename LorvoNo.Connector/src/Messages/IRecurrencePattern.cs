using System;

namespace LorvoNo.Connector.Messages
{
	/// <summary>
	/// Enum values are fixed explicitly, so stored or exchanged numbers keep their meaning if
	/// members are reordered.
	/// </summary>
	public enum RecurrencePatternType
	{
		Daily = 0x00,
		Weekly = 0x01,
		Monthly = 0x02,
		Yearly = 0x03
	}

	/// <summary>
	/// Termination decides which end value applies: PatternEndDate for OnDate, Occurrences for
	/// AfterNTimes, neither for Never.
	/// </summary>
	public enum RecurrencePatternTermination
	{
		OnDate = 0x00,
		AfterNTimes = 0x01,
		Never = 0x02
	}

	public interface IRecurrencePattern
	{
		RecurrencePatternType Type { get; }
		RecurrencePatternTermination PatternTermination { get; }

		int Length { get; }
		int StartTime { get; }
		int EndTime { get; }
		int DayOfMonth { get; }
		int Instance { get; }
		int Interval { get; }
		/// <summary>
		/// DayOfWeekMask is an int bit mask, so one pattern can select several weekdays.
		/// </summary>
		int DayOfWeekMask { get; }
		int Occurrences { get; }
		int MonthOfYear { get; }

		Boolean Regenerate { get; }
		int FirstDayOfWeek { get; }

		DateTime PatternStartDate { get; }
		DateTime PatternEndDate { get; }
		/// <summary>
		/// Returns the base dates for any recurrence exceptions.
		/// </summary>
		DateTime[] ExceptionBaseDates { get; }

		/// <summary>
		/// Returns infromation about the exceptions that apply to this calendar
		/// message.
		/// </summary>
		IRecurrenceException[] Exceptions { get; }
	}
}
