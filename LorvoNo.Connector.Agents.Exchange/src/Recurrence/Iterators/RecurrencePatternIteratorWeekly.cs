/*
 * Expands a weekly recurrence pattern into the occurrences that fall inside a UTC window.
 * GetInstances starts from the state set by InitializeIterator and snaps instanceStart to a day in
 * the weekday mask. It then builds an instance from the pattern's minute offsets, attaches the
 * next pending exception when its original date matches, and advances instanceStart through
 * NextInstance. IncrementInstance does the day stepping and inserts the skipped weeks, and both
 * NextValidInstance and NextInstance go through it. The loop ends on the occurrence count, the
 * pattern end date or the requested window.
 */
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Interface;
using LorvoNo.Connector.Agents.Exchange;
using LorvoNo.Connector.Agents.Exchange.Common;
using LorvoNo.Connector.Agents.Exchange.Recurrence.Iterators;
using LorvoNo.Connector.Messages;

namespace LorvoNo.Connector.Agents.Exchange.Recurrence.Iterators
{
	public class RecurrencePatternIteratorWeekly : RecurrencePatternIterator
    {
		public RecurrencePatternIteratorWeekly( DataAgent agent, UserStoreTracker user, AppointmentMessage message, RecurrencePattern pattern, TimeZoneEx timezone )
			: base( agent, user, message, pattern, timezone )
		{
		}

		/// <summary>
		/// Moves forward one day; on the last day of the week it first jumps Period-1 weeks, so
		/// Period 2 skips every other week.
		/// </summary>
		protected DateTime IncrementInstance( DateTime instance )
		{
			// Get the day where the weeks starts
			int startOfWeekDay = (int) this.pattern.FirstDayOfWeek - 1;
			// The week's last day is the one before FirstDayOfWeek, and a value of 0 wraps to 6,
			// which is Saturday in DayOfWeek numbering.
			if( startOfWeekDay < 0 )
			{
				startOfWeekDay = 6;
			}

			// If next day starts a new week, add (period-1) weeks
			if( (int) instance.DayOfWeek == startOfWeekDay )
			{
				// For example, with weeks starting Monday and Period 2, a Sunday gains 7 days here
				// and then one more, landing on the Monday eight days later; Period 1 adds
				// nothing.
				instance = instance.AddDays( 7 * (this.pattern.Period - 1) );
			}

			// Add a day
			return instance.AddDays( 1 );
		}

		protected DateTime NextValidInstance( DateTime instance )
		{
			// An empty mask accepts any day, so the loop always finishes.
			while( (this.pattern.DateMask & 0x7F) > 0 && ((this.pattern.DateMask & (1 << (int) instance.DayOfWeek)) == 0) )
			{
				// Because the search steps through IncrementInstance, a search that crosses the
				// week boundary also skips Period-1 weeks.
				instance = IncrementInstance( instance );
			}

			return instance;
		}

		protected DateTime NextInstance( DateTime instance )
		{
			instance = IncrementInstance( instance );
			return NextValidInstance( instance );
		}

		public override System.Collections.Generic.IEnumerable<IRecurrencePatternInstance> GetInstances( DateTime startUtc, DateTime endUtc )
		{
			InitializeIterator();

			DateTime start = ToLocalTime( startUtc );
			DateTime end = ToLocalTime( endUtc );

			int exceptionIndex = 0;

			for( int x=0; x<this.numberOfOccurrences; x++ )
			{
				// Find next valid instance (after mask)
				this.instanceStart = NextValidInstance( this.instanceStart );

				Logger.Log( Logger.Level.Info, "RecurrencePatternIterator", "GetWeeklyInstances", "Instance " + x + ": Start = " + this.instanceStart + ", Interval = " + this.pattern.Period + ", StartTime = " + this.pattern.StartTime + ", EndTime = " + this.pattern.EndTime );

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
					// Only the next unmatched exception is compared, by exact equality, so
					// exceptions must be ordered by original date.
					if( exception.OriginalDate == this.instanceStart )
					{
						Logger.Log( Logger.Level.Info, "RecurrencePatternIterator", "GetWeeklyInstances", "Found exception for instance: " + x + " exceptionIndex: " + exceptionIndex );
						Logger.Log( Logger.Level.Info, "RecurrencePatternIterator", "GetWeeklyInstances", " - Start = " + exception.StartDateUtc + ", End = " + exception.EndDateUtc + ", Deleted = " + exception.Deleted.ToString() );

						instance.IsException = true;
						instance.Exception = exception;

						exceptionIndex++;
					}
				}

				this.instanceStart = NextInstance( this.instanceStart );

				// A skipped early instance still uses up one of numberOfOccurrences.
				if( InstanceTooEarly( instance, start ) )
				{
					continue;
				}

				if( InstanceTooLate( instance, end ) )
				{
					break;
				}

				yield return instance;

				// Stops as soon as the next start reaches the window end, instead of running
				// another pass to find out.
				if( this.instanceStart >= end )
					break;
			}
		}
	}
}
