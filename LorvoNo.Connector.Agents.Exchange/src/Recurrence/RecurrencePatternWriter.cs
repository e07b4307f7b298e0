/*
 * Writes a RecurrencePattern back out as a binary blob through a BinaryWriter, in a fixed order.
 * It writes the header values, the mask fields that depend on the pattern type, the end settings,
 * the deleted-day and modified-day lists each after its count, the start and end dates, and then
 * the exception block. The fields carry no tags, so the position of each write defines the format.
 * Adding, removing or resizing any write moves everything after it.
 */
using System;
using System.Text;
using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Interface;
using LorvoNo.Connector.Agents.Exchange;
using LorvoNo.Connector.Agents.Exchange.Common;
using LorvoNo.Connector.Exchange.Native;


namespace LorvoNo.Connector.Agents.Exchange.Recurrence
{
	public class RecurrencePatternWriter
	{
		private RecurrencePattern pattern = null;
		private BinaryWriter writer = null;

		public RecurrencePatternWriter( RecurrencePattern pattern )
		{
			this.pattern = pattern;
		}

		public byte[] Serialize()
		{
			// A new writer on each call lets Serialize run more than once on the same instance.
			this.writer = new BinaryWriter();

			this.writer.Write32( 0x30043004 );

			this.writer.Write16( (int) this.pattern.Frequency );
			this.writer.Write16( (int) this.pattern.PatternType );
			this.writer.Write16( (int) this.pattern.CalendarType );
			this.writer.Write32( this.pattern.FirstDateTime );
			this.writer.Write32( this.pattern.Period );
			this.writer.Write32( this.pattern.SlidingFlag );

            // Only the Nth types add NthIndex after DateMask. A pattern type not listed here
            // writes neither value.
            switch( this.pattern.PatternType )
            {
                case RecurrencePatternType.MonthNth:
				case RecurrencePatternType.HjMonthNth:
                    {
                        this.writer.Write32( this.pattern.DateMask );
                        this.writer.Write32( (int) this.pattern.NthIndex );
                    }
                    break;

                case RecurrencePatternType.Month:
				case RecurrencePatternType.MonthEnd:
				case RecurrencePatternType.HjMonth:
				case RecurrencePatternType.HjMonthEnd:
				case RecurrencePatternType.Week:
                    {
                        this.writer.Write32( this.pattern.DateMask );
                    }
                    break;
            }

			this.writer.Write32( (int) this.pattern.EndType );
			this.writer.Write32( this.pattern.Occurrences );
			this.writer.Write32( (int) this.pattern.FirstDayOfWeek );
			// Each count comes before its list. Both lists go out in their current order, which
			// the iterator's edit methods keep sorted.
			this.writer.Write32( this.pattern.DeletedInstanceDates.Count );

			foreach( int instanceDate in this.pattern.DeletedInstanceDates )
			{
				this.writer.Write32( instanceDate );
			}

			this.writer.Write32( this.pattern.ModifiedInstanceDates.Count );

			foreach( int instanceDate in this.pattern.ModifiedInstanceDates )
			{
				this.writer.Write32( instanceDate );
			}

			this.writer.Write32( this.pattern.StartDate );
			this.writer.Write32( this.pattern.EndDate );

			SerializeExceptions();

			return this.writer.GetData();
		}

		/// <summary>
		/// Writes every exception twice, in the same order. The first pass writes its dates and
		/// overrides. After a zero value, the second pass writes the constant 4, the change
		/// highlight, a zero and, only when subject or location is set, the dates again with
		/// Unicode strings. A final zero closes the block.
		/// </summary>
		private void SerializeExceptions()
		{
			this.writer.Write32( 0x3006 );
			this.writer.Write32( 0x3009 );
			this.writer.Write32( this.pattern.StartTime );
			this.writer.Write32( this.pattern.EndTime );
			this.writer.Write16( this.pattern.Exceptions.Count );

			foreach( RecurrencePatternException exception in this.pattern.Exceptions )
			{
				this.writer.Write32( exception.StartDateTime );
				this.writer.Write32( exception.EndDateTime );
				this.writer.Write32( exception.OriginalStartDate );
				
				SerializeExceptionOverrides( exception );
			}

			this.writer.Write32( 0 );

			foreach( RecurrencePatternException exception in this.pattern.Exceptions )
			{
				this.writer.Write32( 4 );

				// A missing ChangeHighlight is written as 0.
				this.writer.Write32( exception.ChangeHighlight ?? 0 );
				this.writer.Write32( 0 );

				// Only subject and location decide whether this extra part is written, even when
				// other overrides are set.
				if( exception.Subject != null || exception.Location != null )
				{
					this.writer.Write32( exception.StartDateTime );
					this.writer.Write32( exception.EndDateTime );
					this.writer.Write32( exception.OriginalStartDate );

					if( exception.Subject !=null )
					{
						this.SerializeExceptionStringUnicode( exception.Subject );
					}

					if( exception.Location !=null )
					{
						this.SerializeExceptionStringUnicode( exception.Location );
					}

					this.writer.Write32( 0 );
				}
			}

			this.writer.Write32( 0 );
		}

		/// <summary>
		/// The flag word comes first, and each optional field follows exactly when
		/// DetermineExceptionOverrides set its flag. Both methods must test the same properties in
		/// the same order. ExceptionalBody sets a flag but adds no data here.
		/// </summary>
		private void SerializeExceptionOverrides( RecurrencePatternException exception )
		{
			RecurrencePatternOverride overrides = DetermineExceptionOverrides( exception );
			this.writer.Write16( (int) overrides );
			if( exception.Subject != null )
			{
				this.SerializeExceptionString( exception.Subject );
			}
			if( exception.MeetingType != null )
			{
				this.writer.Write32( exception.MeetingType.Value );
			}
			if( exception.ReminderDelta != null )
			{
				this.writer.Write32( exception.ReminderDelta.Value );
			}
			if( exception.Reminder != null )
			{
				this.writer.Write32( exception.Reminder.Value );
			}
			if( exception.Location != null )
			{
				this.SerializeExceptionString( exception.Location );
			}
			if( exception.BusyStatus != null )
			{
				this.writer.Write32( exception.BusyStatus.Value );
			}
			if( exception.Attachment != null )
			{
				this.writer.Write32( exception.Attachment.Value );
			}
			if( exception.SubType != null )
			{
				this.writer.Write32( exception.SubType.Value );
			}
			if( exception.Color != null )
			{
				this.writer.Write32( exception.Color.Value );
			}
		}

		/// <summary>
		/// For example, an exception with only Subject and BusyStatus set gives Subject |
		/// BusyStatus. SerializeExceptionOverrides then writes the subject string and then the busy
		/// status.
		/// </summary>
		private RecurrencePatternOverride DetermineExceptionOverrides( RecurrencePatternException exception )
		{
			RecurrencePatternOverride overrides = RecurrencePatternOverride.Null;

			if( exception.Subject != null )
			{
				overrides |= RecurrencePatternOverride.Subject;
			}
			if( exception.MeetingType != null )
			{
				overrides |= RecurrencePatternOverride.MeetingType;
			}
			if( exception.ReminderDelta != null )
			{
				overrides |= RecurrencePatternOverride.ReminderDelta;
			}
			if( exception.Reminder != null )
			{
				overrides |= RecurrencePatternOverride.Reminder;
			}
			if( exception.Location != null )
			{
				overrides |= RecurrencePatternOverride.Location;
			}
			if( exception.BusyStatus != null )
			{
				overrides |= RecurrencePatternOverride.BusyStatus;
			}
			if( exception.Attachment != null )
			{
				overrides |= RecurrencePatternOverride.Attachment;
			}
			if( exception.SubType != null )
			{
				overrides |= RecurrencePatternOverride.SubType;
			}
			if( exception.Color != null )
			{
				overrides |= RecurrencePatternOverride.Color;
			}
			if( exception.HasExceptionalBody )
			{
				overrides |= RecurrencePatternOverride.ExceptionalBody;
			}

			return overrides;
		}

		/// <summary>
		/// Encoding.ASCII turns characters outside ASCII into '?'. For example, "Room" writes 5,
		/// then 4, then its four bytes.
		/// </summary>
		private void SerializeExceptionString( string value )
		{
			byte[] bytes = Encoding.ASCII.GetBytes( value );
			this.writer.Write16( bytes.Length + 1 );
			this.writer.Write16( bytes.Length );
			this.writer.Write( bytes );
		}

		/// <summary>
		/// The prefix counts characters, not bytes, and each character takes two bytes, so "Room"
		/// writes 4 followed by eight bytes.
		/// </summary>
		private void SerializeExceptionStringUnicode( string value )
		{
			this.writer.Write16( value.Length );
			this.writer.Write( Encoding.Unicode.GetBytes( value ) );
		}
	}
}
