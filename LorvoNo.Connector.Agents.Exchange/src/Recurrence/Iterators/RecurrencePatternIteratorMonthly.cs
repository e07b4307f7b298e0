/*
 * Expands month-based patterns into the occurrences between two UTC bounds, with the same loop as
 * the daily iterator. Each step moves the cursor to the first day of a month Period months ahead.
 * The pattern type then picks the day inside that month. For Month patterns it is a fixed day
 * number, limited to the month's length. For Nth patterns it is the Nth, or the last, weekday that
 * DateMask allows.
 */
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Interface;
using LorvoNo.Connector.Agents.Exchange;
using LorvoNo.Connector.Agents.Exchange.Common;
using LorvoNo.Connector.Messages;

namespace LorvoNo.Connector.Agents.Exchange.Recurrence.Iterators
{
	public class RecurrencePatternIteratorMonthly : RecurrencePatternIterator
	{
		public RecurrencePatternIteratorMonthly( DataAgent agent, UserStoreTracker user, AppointmentMessage message, RecurrencePattern pattern, TimeZoneEx timezone )
			: base( agent, user, message, pattern, timezone )
		{
		}

		/// <summary>
		/// relativeDirection is 1 to search forward or -1 to search backward. An empty mask returns
		/// the input day.
		/// </summary>
		protected DateTime NextValidInstanceMasked( DateTime instance, int relativeDirection )
		{
			int dayOfWeekMask = this.pattern.DateMask;
			while( (dayOfWeekMask & 0x7F) > 0 && ((dayOfWeekMask & (1 << (int) instance.DayOfWeek)) == 0) )
			{
				instance = instance.AddDays( relativeDirection );
			}
			return instance;
		}

		/// <summary>
		/// For Month patterns, DateMask holds the day of the month, and values past the month's end
		/// are clamped. For example, day 31 gives April 30, and in a non-leap year it gives
		/// February 28. MonthEnd and the Hj types return the cursor unchanged.
		/// </summary>
		protected DateTime NextValidInstance( DateTime instance )
		{
			switch( this.pattern.PatternType )
			{
				case RecurrencePatternType.Month:
					int maxDayInMonth = this.pattern.DateMask;
					int daysInMonth = System.DateTime.DaysInMonth( instance.Year, instance.Month );
					if( maxDayInMonth > daysInMonth )
					{
						maxDayInMonth = daysInMonth;
					}
					DateTime result = DateTime.MaxValue;
					try
					{
						result = new DateTime( instance.Year, instance.Month, maxDayInMonth, 0, 0, 0, DateTimeKind.Local );
					}
					catch( Exception )
					{
						Logger.Log( Logger.Level.Error, "Unable to parse date: " + instance.Year + "-" + instance.Month + "-" + maxDayInMonth + " DaysInMonth: " + daysInMonth );
					}
					return result;

				case RecurrencePatternType.MonthNth:
					return NextValidInstanceMasked( instance, 1 );

				case RecurrencePatternType.MonthEnd:
				case RecurrencePatternType.HjMonth:
				case RecurrencePatternType.HjMonthEnd:
					return instance;
			}

			return instance;
		}

		/// <summary>
		/// For example, a cursor on 31 January with Period 1 moves to 1 February. For Nth patterns,
		/// each further count steps one day and searches forward again. So an NthIndex with the
		/// value 3 and a mask that allows only Tuesday gives the third Tuesday.
		/// </summary>
		protected DateTime NextInstance( DateTime instance )
		{
			instance = new DateTime( instance.Year, instance.Month, 1 ).AddMonths( this.pattern.Period );

			if( this.pattern.PatternType == RecurrencePatternType.Month )
			{
				return NextValidInstance( instance );
			}

			if( this.pattern.NthIndex != RecurrencePatternNthIndex.Last)
			{
				for( int x = 0; x < (int) this.pattern.NthIndex; x++ )
				{
					if( x > 0 )
					{
						instance = instance.AddDays( 1 );
					}
					instance = NextValidInstanceMasked( instance, 1 );
				}
			}
			else
			{
				// Starts from the last day of the month and searches backward, which finds the
				// last allowed weekday.
				instance = new DateTime( instance.Year, instance.Month, DateTime.DaysInMonth( instance.Year, instance.Month ) );

				instance = NextValidInstanceMasked( instance, -1 );
			}

			return instance;
		}

		/// <summary>
		/// Uses the same order as the daily iterator. Exceptions are matched one by one through
		/// exceptionIndex, and the cursor advances before the range checks.
		/// </summary>
		public override System.Collections.Generic.IEnumerable<IRecurrencePatternInstance> GetInstances( DateTime startUtc, DateTime endUtc )
		{
			InitializeIterator();

			DateTime start = ToLocalTime( startUtc );
			DateTime end = ToLocalTime( endUtc );

			int exceptionIndex = 0;

			for( int x=0; x<this.numberOfOccurrences; x++ )
			{
				this.instanceStart = NextValidInstance( this.instanceStart );

				Logger.Log( Logger.Level.Info, "RecurrencePatternIterator", "GetMonthlyInstances", "Instance " + x + ": Start = " + this.instanceStart + ", Interval = " + this.pattern.Period + ", StartTime = " + this.pattern.StartTime + ", EndTime = " + this.pattern.EndTime );

				RecurrencePatternInstance instance = new RecurrencePatternInstance();


				// Check if we exceeded end limit
				if( this.pattern.EndType == RecurrencePatternEndType.EndAfterDate && this.instanceStart > this.instanceEnd )
				{
					break;
				}

				instance.StartDate = this.instanceStart.AddMinutes( this.pattern.StartTime );
				instance.EndDate = this.instanceStart.AddMinutes( this.pattern.EndTime );
				instance.StartDateUtc = this.ToUtc( instance.StartDate );
				instance.EndDateUtc = this.ToUtc( instance.EndDate );

				if( exceptionIndex < this.exceptions.Length )
				{
					IRecurrenceException exception = this.exceptions[exceptionIndex];
					if( exception.OriginalDate == this.instanceStart )
					{
						Logger.Log( Logger.Level.Info, "RecurrencePatternIterator", "GetMonthlyInstances", "Found exception for instance: " + x + " exceptionIndex: " + exceptionIndex );
						Logger.Log( Logger.Level.Info, "RecurrencePatternIterator", "GetMonthlyInstances", " - Start = " + exception.StartDateUtc + ", End = " + exception.EndDateUtc + ", Deleted = " + exception.Deleted.ToString() );

						instance.IsException = true;
						instance.Exception = exception;

						exceptionIndex++;
					}
				}

				// Advancing before the range checks means a skipped, too-early occurrence does not
				// build the same month again.
				this.instanceStart = NextInstance( this.instanceStart );

				if( InstanceTooEarly( instance, start ) )
				{
					continue;
				}

				if( InstanceTooLate( instance, end ) )
				{
					break;
				}

				yield return instance;

				if( this.instanceStart >= end )
					break;
			}
		}
	}
}
