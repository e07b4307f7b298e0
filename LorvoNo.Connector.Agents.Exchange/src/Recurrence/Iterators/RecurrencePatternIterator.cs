/*
 * Base class for the iterators that expand a recurrence pattern into single occurrences. Each
 * subclass's GetInstances first calls InitializeIterator, which turns the pattern's minute-based
 * start and end into dates, builds the exception array through GetExceptions and sets the
 * occurrence limit. GetExceptions merges the pattern's deleted-day list with the embedded
 * appointment attachments: a deleted day that has a matching attachment becomes a modified
 * occurrence. The update and delete methods change the day lists and exceptions held by the
 * pattern field, which RecurrencePatternWriter later serializes.
 */
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Agents.Exchange;
using LorvoNo.Connector.Agents.Exchange.Common;

namespace LorvoNo.Connector.Agents.Exchange.Recurrence.Iterators
{
	public abstract class RecurrencePatternIterator : IRecurrencePatternIterator
	{
		internal AppointmentMessage Message
		{
			get
			{
				return this.message;
			}
		}

		internal DataAgent Agent
		{
			get
			{
				return this.agent;
			}
		}

		public DateTime PatternStartDate
		{
			get
			{
				return this.message.GetClipStart( false );
			}
		}

		public DateTime PatternEndDate
		{
			get
			{
				return this.message.GetClipEnd( false );
			}
		}

		public RecurrencePatternIterator( DataAgent agent, UserStoreTracker user, AppointmentMessage message, RecurrencePattern pattern, TimeZoneEx timezone )
		{
			this.agent = agent;
			this.user = user;
			this.message = message;
			this.pattern = pattern;
			this.timezone = timezone;
		}

		/// <summary>
		/// With no time zone given, it falls back to DateTime.ToLocalTime, so the result then
		/// depends on the local zone of the machine; ToUtc below follows the same rule.
		/// </summary>
		protected DateTime ToLocalTime( DateTime valueInUtc )
		{
			if( this.timezone != null )
			{
				return this.timezone.ConvertToLocal( valueInUtc );
			}
			else
			{
				return valueInUtc.ToLocalTime();
			}
		}

		protected DateTime ToUtc( DateTime valueInLocalTime )
		{
			if( this.timezone != null )
			{
				return this.timezone.ConvertToUtc( valueInLocalTime );
			}
			else
			{
				return valueInLocalTime.ToUniversalTime();
			}
		}

		/// <summary>
		/// Builds one entry for each deleted day, in list order, and marks each entry deleted. Each
		/// embedded-message attachment is then opened, and its recurring base date, reduced to a
		/// local day, is compared with each entry's OriginalDate. A match turns that entry into a
		/// modified occurrence that takes the attachment's start, end and index. Entries with no
		/// matching attachment stay deleted. The array is rebuilt, and the attachments reopened, on
		/// every call.
		/// </summary>
		protected RecurrencePatternInstanceException[] GetExceptions()
		{
			// Initialize exception array to number of deleted instances
			RecurrencePatternInstanceException[] list = new RecurrencePatternInstanceException[this.pattern.DeletedInstanceDates.Count];

			// With no deleted days, no attachment can match anything, so the attachments are not
			// opened at all.
			if( list.Length < 1 )
			{
				// No exceptions, cancel processing
				return list;
			}

			// Fill exception array with deleted instance dates
			for( int i=0; i<this.pattern.DeletedInstanceDates.Count; i++ )
			{
				DateTime deletedInstanceDateUtc = RecurrencePatternTools.ConvertMinutesToDate( this.pattern.DeletedInstanceDates[i] );
				list[i] = new RecurrencePatternInstanceException( this, this.user, i, deletedInstanceDateUtc, true );
				list[i].OriginalDateUtc = this.ToUtc( deletedInstanceDateUtc );
			}

			// Get all attachments
			MessageAttachmentElement[] attachments = this.message.GetAttachments();
			if( attachments == null )
			{
				// No attachments, we are done
				return list;
			}

			// Test all attachments
			foreach( MessageAttachmentElement attachment in attachments )
			{
				// We are only interested in embedded messages
				if( attachment.Method == MessageAttachmentMethod.EmbeddedMessage )
				{
					try
					{
						// Unfortunately, we have to open all attachments to test for recurrence pattern exceptions
						using( AppointmentMessage subMessage = Message.OpenAppointmentAttachment( attachment.Index ) )
						{
							subMessage.SetInstanceOnMessage( true );

							// Read exception original date in local time
							DateTime exceptionBaseDateLocal = ToLocalTime( subMessage.GetRecurringBaseDate( false ) );

							// Strip the time from the exception original date
							exceptionBaseDateLocal = RecurrencePatternTools.WipeTimeFromDate(exceptionBaseDateLocal);

							Logger.Log(Logger.Level.Info, "Attachment: " + attachment.Index + " Exception base: " + exceptionBaseDateLocal);

							// Search for an exception matching the original index date
							RecurrencePatternInstanceException exception = Array.Find( list, delegate( RecurrencePatternInstanceException instance ) { return( instance.OriginalDate == exceptionBaseDateLocal); } );
							// Array.Find takes the first entry for that day. An attachment whose
							// base day matches no deleted day is ignored.
							if( exception != null )
							{
								// Update exception in list
								exception.Deleted = false;
								exception.StartDateUtc = subMessage.GetStart( false );
								exception.EndDateUtc = subMessage.GetEnd( false );
								// The attachment index replaces the list position, so
								// DeleteException can later remove this attachment from the
								// message.
								exception.Index = attachment.Index;

								// Find a matching overridden instance in pattern exception list
								DateTime newExceptionBaseDateLocal = ToLocalTime( exception.StartDateUtc );
								// The new start is reduced to whole-day minutes, so the pattern
								// exception is found by the day it starts on, not by its time.
								// Find gives null when no exception starts on that day.
								int newExceptionBaseDateMinutes = RecurrencePatternTools.ConvertDateToMinutesLocal( newExceptionBaseDateLocal );
								newExceptionBaseDateMinutes = RecurrencePatternTools.WipeTimeFromMinutes( newExceptionBaseDateMinutes );

								exception.Exception = this.pattern.Exceptions.Find( delegate( RecurrencePatternException patternExceptionInstance ) { return( RecurrencePatternTools.WipeTimeFromMinutes( patternExceptionInstance.StartDateTime ) == newExceptionBaseDateMinutes ); } );
							}
						}
					}
					catch
					{
					}
				}
			}

			// return amended exception array
			return list;
		}

		/// <summary>
		/// Adds the day in minutes, with the time part removed, and sorts the list again. Unlike
		/// DeleteException(DateTime), it does not check for a day that is already listed.
		/// </summary>
		private void AddExceptionDeletedDate( DateTime originalInstanceDate )
		{
			int deletedInstanceDateMinutes = RecurrencePatternTools.ConvertDateToMinutesLocal( originalInstanceDate );
			deletedInstanceDateMinutes = RecurrencePatternTools.WipeTimeFromMinutes( deletedInstanceDateMinutes );

			this.pattern.DeletedInstanceDates.Add( deletedInstanceDateMinutes );
			this.pattern.DeletedInstanceDates.Sort();
		}

		private void AddExceptionModifiedInstance( DateTime newInstanceDate )
		{
			int newInstanceDateMinutes = RecurrencePatternTools.ConvertDateToMinutesLocal( newInstanceDate );
			newInstanceDateMinutes = RecurrencePatternTools.WipeTimeFromMinutes( newInstanceDateMinutes );

			this.pattern.ModifiedInstanceDates.Add( newInstanceDateMinutes );
			this.pattern.ModifiedInstanceDates.Sort();
		}

		/// <summary>
		/// Records an occurrence that moved from originalInstanceDate to newInstanceDate. The
		/// original day goes to the deleted list, and the new day goes to the modified list. The
		/// appended exception keeps full minute values with the time part. For example, moving a
		/// 10:00 occurrence to 14:00 on the next day stores the next day at 14:00 as StartDateTime.
		/// </summary>
		private RecurrencePatternException AddException( DateTime originalInstanceDate, DateTime newInstanceDate, DateTime endInstanceDate )
		{
			AddExceptionDeletedDate( originalInstanceDate );
			AddExceptionModifiedInstance( newInstanceDate );

			RecurrencePatternException exception = new RecurrencePatternException();

			exception.StartDateTime = RecurrencePatternTools.ConvertDateToMinutesLocal( newInstanceDate );
			exception.EndDateTime = RecurrencePatternTools.ConvertDateToMinutesLocal( endInstanceDate );
			exception.OriginalStartDate = RecurrencePatternTools.ConvertDateToMinutesLocal( originalInstanceDate );
			// When false, the writer sets no ExceptionalBody override flag for this exception.
			exception.HasExceptionalBody = false;

			pattern.Exceptions.Add( exception );

			return exception;
		}

		/// <summary>
		/// Moves the linked pattern exception to the new times. It then rebuilds
		/// ModifiedInstanceDates from every pattern exception, with time removed and sorted, so the
		/// list keeps one day for each exception even when a start moves to another day. The
		/// attachment and the deleted days are left unchanged.
		/// </summary>
		public void UpdateException( RecurrencePatternInstanceException exception, DateTime start, DateTime end )
		{
			if( exception.Exception != null )
			{
				this.pattern.ModifiedInstanceDates.Remove( exception.Exception.StartDateTime );

				exception.Exception.StartDateTime = RecurrencePatternTools.ConvertDateToMinutesLocal( start );
				exception.Exception.EndDateTime = RecurrencePatternTools.ConvertDateToMinutesLocal( end );
			}

			this.pattern.ModifiedInstanceDates.Clear();

			foreach( RecurrencePatternException patternException in this.pattern.Exceptions )
			{
				this.pattern.ModifiedInstanceDates.Add( RecurrencePatternTools.WipeTimeFromMinutes( patternException.StartDateTime ) );
			}

			this.pattern.ModifiedInstanceDates.Sort();
		}

		/// <summary>
		/// Removes the linked pattern exception, rebuilds the modified-day list from the exceptions
		/// that remain, and deletes the attachment at exception.Index. The original day stays in
		/// DeletedInstanceDates, so the next GetExceptions call reports that occurrence as deleted.
		/// </summary>
		public void DeleteException( RecurrencePatternInstanceException exception )
		{
			if( exception.Exception != null )
			{
				this.pattern.Exceptions.Remove( exception.Exception );
			}

			this.pattern.ModifiedInstanceDates.Clear();

			foreach( RecurrencePatternException patternException in this.pattern.Exceptions )
			{
				this.pattern.ModifiedInstanceDates.Add( RecurrencePatternTools.WipeTimeFromMinutes( patternException.StartDateTime ) );
			}

			this.pattern.ModifiedInstanceDates.Sort();

			this.message.DeleteAttachment( exception.Index );
		}

		/// <summary>
		/// The Contains check stops the same day from being added twice, and the sort keeps the
		/// list ascending.
		/// </summary>
		public void DeleteException( DateTime originalInstanceDate )
		{
			int deletedInstanceDateMinutes = RecurrencePatternTools.ConvertDateToMinutesLocal( originalInstanceDate );
			deletedInstanceDateMinutes = RecurrencePatternTools.WipeTimeFromMinutes( deletedInstanceDateMinutes );

			if( this.pattern.DeletedInstanceDates.Contains( deletedInstanceDateMinutes ) == false )
			{
				this.pattern.DeletedInstanceDates.Add( deletedInstanceDateMinutes );
				this.pattern.DeletedInstanceDates.Sort();
			}
		}

		/// <summary>
		/// Strips the time before the comparison. The method returns null when no deleted or
		/// modified occurrence falls on that day.
		/// </summary>
		public RecurrencePatternInstanceException FindException( DateTime originalInstanceDate )
		{
			originalInstanceDate = RecurrencePatternTools.WipeTimeFromDate( originalInstanceDate );

			foreach( RecurrencePatternInstanceException patternException in GetExceptions() )
			{
				if( patternException.OriginalDate == originalInstanceDate )
				{
					return patternException;
				}
			}

			return null;
		}

		/// <summary>
		/// Resets the iteration state, so each GetInstances call starts again from the pattern's
		/// first day. numberOfOccurrences becomes the pattern's count for end-after-N patterns and
		/// int.MaxValue otherwise. In the int.MaxValue case, only the end-date check or the
		/// caller's range ends the loop.
		/// </summary>
		protected virtual void InitializeIterator()
		{
			try
			{
				this.instanceStart = RecurrencePatternTools.ConvertMinutesToDate( this.pattern.StartDate );
				this.instanceEnd = RecurrencePatternTools.ConvertMinutesToDate( this.pattern.EndDate );
			}
			catch( Exception e )
			{
				Logger.Log( Logger.Level.Error, "RecurrencePatternIterator", "Unable to parse pattern start or enddate: " + this.pattern.StartDate + "/" + this.pattern.EndDate );
				Logger.Log( Logger.Level.Info, "RecurrencePatternIterator", "Pattern: " + new EntryId( this.message.GetRecurrencePattern( false ) ) );

				this.instanceStart = this.instanceEnd = DateTime.MinValue;
				
				throw e;
			}

			this.exceptions = GetExceptions();
			foreach( RecurrencePatternInstanceException exception in this.exceptions )
			{
				Logger.Log( Logger.Level.Info, "RecurrencePatternIterator", "Exception", "OriginalDate: " + exception.OriginalDate + " Deleted: " + exception.Deleted.ToString() );
			}

			this.numberOfOccurrences = int.MaxValue;

			switch( this.pattern.EndType )
			{
				case RecurrencePatternEndType.EndAfterNOccurrences:
				{
					this.numberOfOccurrences = this.pattern.Occurrences;
				}
				break;

				case RecurrencePatternEndType.EndAfterDate:
				case RecurrencePatternEndType.NeverEnd:
				case RecurrencePatternEndType.NeverEndBug:
				default:
				{
					// do nothing
				}
				break;
			}

			Logger.Log( Logger.Level.Info, "Number of occurences: " + this.numberOfOccurrences );
		}

		/// <summary>
		/// A regular or deleted occurrence is judged by its computed local start. A modified
		/// occurrence is judged by its actual start from the attachment, so an occurrence moved
		/// into the range is kept even though its original slot lies before the range.
		/// </summary>
		protected bool InstanceTooEarly( RecurrencePatternInstance instance, DateTime start )
		{
			if( instance.IsException == false || instance.Exception.Deleted )
			{
				return (instance.StartDate < start );
			}
			else
			{
				return (this.ToLocalTime( instance.Exception.StartDateUtc ) < start );
			}
		}

		/// <summary>
		/// Uses the same choice of start as InstanceTooEarly. The end is exclusive, so an
		/// occurrence that starts exactly at end is too late.
		/// </summary>
		protected bool InstanceTooLate( RecurrencePatternInstance instance, DateTime end )
		{
			if( instance.IsException == false || instance.Exception.Deleted )
			{
				return ( instance.StartDate >= end );
			}
			else
			{
				return ( this.ToLocalTime( instance.Exception.StartDateUtc ) >= end );
			}
		}

		public abstract System.Collections.Generic.IEnumerable<IRecurrencePatternInstance> GetInstances( DateTime startUtc, DateTime endUtc );

		protected AppointmentMessage message;
		protected RecurrencePattern pattern;
		protected TimeZoneEx timezone;
		/// <summary>
		/// The day cursor that GetInstances moves forward. The clock times of each occurrence come
		/// from StartTime and EndTime.
		/// </summary>
		protected DateTime instanceStart;
		protected DateTime instanceEnd;
		protected int numberOfOccurrences;
		/// <summary>
		/// The subclasses walk this array with a single index, so it must be in ascending date
		/// order, as the sorted deleted-day list gives it.
		/// </summary>
		protected RecurrencePatternInstanceException[] exceptions;
		protected DataAgent agent;
		protected UserStoreTracker user;
	}
}
