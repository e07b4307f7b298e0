/*
 * Expands daily patterns, and week patterns through the same class, into the occurrences between
 * two UTC bounds. GetInstances moves the day cursor to the next allowed day and builds an
 * occurrence from the pattern's start and end minutes. It attaches the next exception when that
 * exception's original date equals the cursor, then advances the cursor before it skips, stops or
 * yields.
 */
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Interface;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Agents.Exchange;
using LorvoNo.Connector.Agents.Exchange.Common;
using LorvoNo.Connector.Agents.Exchange.Recurrence.Iterators;
using LorvoNo.Connector.Messages;

namespace LorvoNo.Connector.Agents.Exchange.Recurrence.Iterators
{
	public class RecurrencePatternIteratorDaily : RecurrencePatternIterator
	{
		public RecurrencePatternIteratorDaily( DataAgent agent, UserStoreTracker user, AppointmentMessage message, RecurrencePattern pattern, TimeZoneEx timezone )
			: base( agent, user, message, pattern, timezone )
		{
		}

		/// <summary>
		/// Steps forward one day at a time until the weekday's bit is set in DateMask, where bit 0
		/// is Sunday, as in DayOfWeek. For example, a Saturday cursor with a mask of 0x2A, which
		/// allows Monday, Wednesday and Friday, moves two days to Monday. An empty mask returns the
		/// day unchanged.
		/// </summary>
		protected DateTime NextValidInstance( DateTime instance )
		{
			if( this.pattern.PatternType == RecurrencePatternType.Week )
			{
				while( (this.pattern.DateMask & 0x7F) > 0 && ((this.pattern.DateMask & (1 << (int) instance.DayOfWeek)) == 0) )
				{
					instance = instance.AddDays( 1 );
				}
			}

			return instance;
		}

		/// <summary>
		/// Other pattern types advance by Period in minutes, so a period of 1440 moves one day.
		/// </summary>
		protected DateTime NextInstance( DateTime instance )
		{
			if( this.pattern.PatternType == RecurrencePatternType.Week )
			{
				return instance.AddDays( 1 );
			}

			return instance.AddMinutes( this.pattern.Period );
		}

		/// <summary>
		/// x counts every occurrence it builds, including those before start. An end-after-N count
		/// therefore runs from the pattern's first day, not from the start of the range.
		/// </summary>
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

				Logger.Log( Logger.Level.Info, "RecurrencePatternIterator", "GetDailyInstances", "Instance " + x + ": Start = " + this.instanceStart + ", Interval = " + this.pattern.Period + ", StartTime = " + this.pattern.StartTime + ", EndTime = " + this.pattern.EndTime );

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

				// Only the next exception is compared, and it must equal the cursor exactly. This
				// relies on the exceptions being in ascending order.
				if( exceptionIndex < this.exceptions.Length )
				{
					RecurrencePatternInstanceException exception = this.exceptions[exceptionIndex];
					if( exception.OriginalDate == this.instanceStart )
					{
						Logger.Log( Logger.Level.Info, "RecurrencePatternIterator", "GetDailyInstances", "Found exception for instance: " + x + " exceptionIndex: " + exceptionIndex );
						Logger.Log( Logger.Level.Info, "RecurrencePatternIterator", "GetDailyInstances", " - Start = " + exception.StartDateUtc + ", End = " + exception.EndDateUtc + ", Deleted = " + exception.Deleted.ToString() );

						instance.IsException = true;
						instance.Exception = exception;

						exceptionIndex++;
					}
				}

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

				// The cursor has already moved forward, so another pass could only produce an
				// occurrence at or after end.
				if( this.instanceStart >= end )
					break;
			}
		}
	}
}
