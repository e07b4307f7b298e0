using System;
using System.Collections.Generic;
using LorvoNo.Connector.Messages;

namespace LorvoNo.Connector.Exchange.Proxy.Recurrence
{
	/// <summary>
	/// The recurrence for an item.
	/// </summary>
	public class RecurrencePattern
	{
		/// <summary>
		/// The frequency of the recurrence.
		/// </summary>
		private RecurrencePatternFrequency frequency;

		/// <summary>
		/// Is used to describe the type of recurrence for the recurring appointment or task.
		/// </summary>
		private RecurrencePatternType patternType;

		/// <summary>
		/// The type of calendar the values are calculated on.
		/// </summary>
		private RecurrencePatternCalendarType calendarType;

		/// <summary>
		/// This value can be loosely described as the "minute based" representation of the date of
		/// the first recurrence.
		/// </summary>
		private int firstDateTime;

		/// <summary>
		/// For DAY pattern.
		/// This is used when the frequency is set to "Every n days".
		/// For example, if the pattern is to have the task occur every 1 day then this property would
		/// have a value of 1, for every 3 days this property would have the value of 3.
		/// For WEEK pattern.
		/// This is used when the frequency is set to "Every n weeks".
		/// For example, if pattern is to have the task occur every other week then this property would
		/// have value of 2, for every 3 weeks this property would have the value of 3.
		/// For MONTH Pattern.
		/// This is used when the frequency set to "Every n months".
		/// For example, if the pattern is to have the task occur on 2nd day of every month then this
		/// property would have value of 1 (1 month), for every 3 months this property would have
		/// value of 3.
		/// For YEAR Pattern.
		/// This is used when the frequency is set to "Every year".
		/// If pattern type is month this would be 0xC. If pattern type is HJ month this would be 0x2C
		/// </summary>
		private int period;

		/// <summary>
		/// Specifies the sliding flag value.
		/// </summary>
		private int slidingFlag;

		/// <summary>
		/// Used for across sunday property.
		/// </summary>
		private int dateMask;

		/// <summary>
		/// Used by Month Nth and HjMonthNth.
		/// </summary>
		private RecurrencePatternNthIndex nthIndex;

		/// <summary>
		/// Specifies when the recurrence ends.
		/// </summary>
		private RecurrencePatternEndType endType;

		/// <summary>
		/// Number of times the user wants the recurrence to occur.
		/// </summary>
		private int occurrences;

		/// <summary>
		/// The first day of the week.
		/// For WEEK pattern, this indicates the day on which the recurring appointment will occur.
		/// For MONTH, MONTHNTH, YEAR, YEARNTH, HJMONTH, HJMONTHNTH and HJYEARNTH pattern types,
		/// this field is ignored and must be ignored by the client.
		/// 0x00 Sunday
		/// 0x01 Monday
		/// 0x02 Tuesday
		/// 0x03 Wednesday
		/// 0x04 Thursday
		/// 0x05 Friday
		/// 0x06 Saturday
		/// </summary>
		private RecurrencePatternFirstDayOfWeek firstDayOfWeek;

		/// <summary>
		/// An array of DWORDs, each consisting of the number of minutes since midnight, 1 January 1601,
		/// representing the dates that were deleted by the user in this item's recurring series.
		/// </summary>
		private List<int> deletedInstanceDates = new List<int>();

		/// <summary>
		/// An array of DWORDs, each consisting of the number of minutes since midnight, 1 January 1601,
		/// representing dates on which the properties have been overridden by the user in this item's
		/// recurring series.
		/// </summary>
		private List<int> modifiedInstanceDates = new List<int>();

		/// <summary>
		/// The start date of the series.
		/// </summary>
		private int startDate;

		/// <summary>
		/// The end date of the series.
		/// </summary>
		private int endDate;

		/// <summary>
		/// Minute-based value like StartDate, but written in the exception block after the reserved
		/// and version words rather than in the main pattern body.
		/// </summary>
		private int startTime;

		private int endTime;

		/// <summary>
		/// The main body is written and read in property order, so reordering fields in the reader
		/// or writer breaks every stored blob even if these properties stay unchanged.
		/// </summary>
		public RecurrencePatternFrequency Frequency { get { return frequency; } set { frequency = value; } }
		public RecurrencePatternType PatternType { get { return patternType; } set { patternType = value; } }
		public RecurrencePatternCalendarType CalendarType { get { return calendarType; } set { calendarType = value; } }
		public int FirstDateTime { get { return firstDateTime; } set { firstDateTime = value; } }
		public int Period { get { return period; } set { period = value; } }
		public int SlidingFlag { get { return slidingFlag; } set { slidingFlag = value; } }
		public int DateMask { get { return dateMask; } set { dateMask = value; } }
		public RecurrencePatternNthIndex NthIndex { get { return nthIndex; } set { nthIndex = value; } }
		public RecurrencePatternEndType EndType { get { return endType; } set { endType = value; } }
		public int Occurrences { get { return occurrences; } set { occurrences = value; } }
		public RecurrencePatternFirstDayOfWeek FirstDayOfWeek { get { return firstDayOfWeek; } set { firstDayOfWeek = value; } }
		/// <summary>
		/// The setter replaces the list, so a null assignment makes the writer throw on Count; an
		/// empty list serializes as a zero count with no entries.
		/// </summary>
		public List<int> DeletedInstanceDates { get { return deletedInstanceDates; } set { deletedInstanceDates = value; } }
		public List<int> ModifiedInstanceDates { get { return modifiedInstanceDates; } set { modifiedInstanceDates = value; } }
		/// <summary>
		/// StartDate and EndDate are written right after the modified dates and before the
		/// exception block; the reader expects that order.
		/// </summary>
		public int StartDate { get { return startDate; } set { startDate = value; } }
		public int EndDate { get { return endDate; } set { endDate = value; } }
		public int StartTime { get { return startTime; } set { startTime = value; } }
		public int EndTime { get { return endTime; } set { endTime = value; } }

		/// <summary>
		/// Gets or sets the exceptions to the recurrence pattern.
		/// </summary>
		/// <value>Exceptions to the recurrence pattern.</value>
		public List<RecurrencePatternException> Exceptions { get; set; } = new List<RecurrencePatternException>();
	}

	/// <summary>
	/// An exception to the recurrence pattern
	/// </summary>
	public class RecurrencePatternException
	{
		/// <summary>
		/// The three minute values are written twice by the writer, once in the exception record
		/// and again in the extended block when a subject or location is present.
		/// </summary>
		private int startDateTime;
		private int endDateTime;
		private int originalStartDate;
		/// <summary>
		/// A null Subject means no override and no flag bit, while an empty string is still an
		/// override and gets written with zero length.
		/// </summary>
		private string subject;
		/// <summary>
		/// Every nullable field here is written only when it has a value, and its presence sets the
		/// matching override bit, so null and zero are different on the wire.
		/// </summary>
		private int? meetingType;
		private int? reminderDelta;
		private int? reminder;
		private string location;
		private int? busyStatus;
		private int? attachment;
		private int? subType;
		private int? color;
		/// <summary>
		/// This has no payload of its own; only its flag bit is written.
		/// </summary>
		private bool hasExceptionalBody;
		/// <summary>
		/// Holds the flags as read, because the extended block is parsed after all base records and
		/// needs them to know whether the Unicode subject and location follow.
		/// </summary>
		private RecurrencePatternOverride originalFlags;
		private int? changeHighlight;

		/// <summary>
		/// Gets or sets the start date and time. This is a minute representation of a date/time value.
		/// For example, the value 0x00000001 indicates 12:00 AM January 1 1601, 0x00000002 indicates
		/// 12:01 AM January 1 1601.
		/// An example algorithm for converting from this representation of a date time value to a date
		/// time value:
		/// var date21601ticks = new DateTime(1601, 1, 1) ticks;
		/// var dateTicks = date21601ticks + (minuteRepresentation * (10,000,000 [ticks] * 60)[ticks/s])[s];
		/// Assuming that an input of "1" gives 12:00AM Jan 1 1601, then:
		/// DateTime(dateTicks) == 12:00AM Jan 1 1601 (GMT -06:00), DateTime(dateTicks - date21601ticks)
		/// == 12:00AM Jan 1 1601 (GMT 0:00)
		/// Where date21601ticks = DateTime(1601, 1, 1).Ticks
		/// As you can see, if you want the returned DateTime to be represented in GMT -6:00 you do
		/// not subtract anything from the resulting date time ticks value. If, however, you want the
		/// same DateTime object to represent the same absolute time, you must subtract DateTime (1601,
		/// 1, 1).Ticks, then create a new DateTime with (int64)DateTime ticks passed to the constructor.
		/// Example Algorithm:
		/// var combinedDate = new DateTime(hex_1600_1_1_date_LongValue + (the minute representation * (10
		/// * 1000 [millisecond/second] * 60  [second/minute]) [ms/min]));
		/// </summary>
		/// <value>The start date and time.</value>
		public int StartDateTime
		{
			get { return startDateTime; }
			set { startDateTime = value; }
		}

		/// <summary>
		/// Gets or sets the end date and time. This property has the same representation as
		/// StartDateTime / PR_StartDateTime.
		/// </summary>
		/// <value>The end date and time.</value>
		public int EndDateTime
		{
			get { return endDateTime; }
			set { endDateTime = value; }
		}

		/// <summary>
		/// Gets or sets the original start date. This property's representation is identical to
		/// PR_StartDateTime.
		/// </summary>
		/// <value>The original start date.</value>
		public int OriginalStartDate
		{
			get { return originalStartDate; }
			set { originalStartDate = value; }
		}

		/// <summary>
		/// The subject text for this instance. There is a PR_SUBJECT_W which can be ignored. The
		/// Unicode string will store empty string if there is an overriden subject using a string flag
		/// of 0.
		/// </summary>
		/// <value>The subject.</value>
		public string Subject
		{
			get { return subject; }
			set { subject = value; }
		}

		/// <summary>
		/// Gets or sets the meeting type property which is identical to PR_MEETING_TYPE.
		/// </summary>
		/// <value>The meeting type.</value>
		public int? MeetingType
		{
			get { return meetingType; }
			set { meetingType = value; }
		}

		/// <summary>
		/// Gets or sets the reminder delta property which is identical to PR_REMINDER_DELTA.
		/// </summary>
		/// <value>The reminder delta.</value>
		public int? ReminderDelta
		{
			get { return reminderDelta; }
			set { reminderDelta = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether a reminder has been set.
		/// </summary>
		/// <value>The reminder value.</value>
		public int? Reminder
		{
			get { return reminder; }
			set { reminder = value; }
		}

		/// <summary>
		/// Gets or sets the location. This is an override of PR_LOCATION which will be either a string
		/// of zero length or it will be missing, like the subject.
		/// </summary>
		/// <value>The location.</value>
		public string Location
		{
			get { return location; }
			set { location = value; }
		}

		/// <summary>
		/// Gets or sets the busy status. This property is identical to PR_BUSY_STATUS.
		/// </summary>
		/// <value>The busy status.</value>
		public int? BusyStatus
		{
			get { return busyStatus; }
			set { busyStatus = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance has attachment.
		/// </summary>
		/// <value>The attachment value.</value>
		public int? Attachment
		{
			get { return attachment; }
			set { attachment = value; }
		}

		/// <summary>
		/// Gets or sets all day event value.
		/// For IPM.Appointments:
		/// Identical to PR_SUB_TYPE.
		/// </summary>
		/// <value>The sub type.</value>
		public int? SubType
		{
			get { return subType; }
			set { subType = value; }
		}

		/// <summary>
		/// Gets or sets the label associated with item's start date and time.
		/// Valid return values are defined in [MS-OXOCAL] section 2.2.1.5.
		/// </summary>
		/// <value>The color.</value>
		public int? Color
		{
			get { return color; }
			set { color = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance has exceptional body override.
		/// This determines whether the message body attachment in this exception has to be used. If
		/// this bit isn't present then the parent's message body must be used. Even in this case the
		/// "message body exceptional attachment" contains the parent's body so we can just use it. If
		/// the parent's details does not include the message body then the data needs to be grabbed
		/// from the attachment part.
		/// </summary>
		/// <value><c>true</c> if this instance has exceptional body override; otherwise, <c>false</c>.</value>
		public bool HasExceptionalBody
		{
			get { return hasExceptionalBody; }
			set { hasExceptionalBody = value; }
		}

		/// <summary>
		/// Gets or sets the change highlight flags from 0x3000 and upwards.
		/// </summary>
		/// <value>The change highlight.</value>
		public int? ChangeHighlight
		{
			get { return changeHighlight; }
			set { changeHighlight = value; }
		}

		internal RecurrencePatternOverride OriginalFlags { get { return originalFlags; } set { originalFlags = value; } }
	}

	/// <summary>
	/// One concrete occurrence of a series, with local and UTC start and end; the setters are
	/// internal, so only this assembly fills it.
	/// </summary>
	public class RecurrencePatternInstance : IRecurrencePatternInstance
	{
		private DateTime startDate;
		private DateTime endDate;
		private DateTime startDateUtc;
		private DateTime endDateUtc;
		private bool isException;
		private IRecurrenceException exception;

		/// <summary>
		/// The local and UTC pairs are set separately, and nothing here keeps them consistent.
		/// </summary>
		public DateTime StartDate { get { return startDate; } internal set { startDate = value; } }
		public DateTime EndDate { get { return endDate; } internal set { endDate = value; } }
		public DateTime StartDateUtc { get { return startDateUtc; } internal set { startDateUtc = value; } }
		public DateTime EndDateUtc { get { return endDateUtc; } internal set { endDateUtc = value; } }
		public bool IsException { get { return isException; } internal set { isException = value; } }
		public IRecurrenceException Exception { get { return exception; } internal set { exception = value; } }

		internal RecurrencePatternInstance()
		{
		}
	}

	/// <summary>
	/// Describes a deleted or changed occurrence, keyed by its index in the series and its original
	/// date.
	/// </summary>
	public class RecurrencePatternInstanceException : IRecurrenceException
	{
		private Recurrence.Iterators.RecurrencePatternIterator iterator;
		private RecurrencePatternException exception;
		private int index;
		private DateTime originalDate;
		private DateTime originalDateUtc;
		private DateTime startDate;
		private DateTime endDate;
		private bool deleted;

		public int Index { get { return index; } internal set { index = value; } }
		public RecurrencePatternException Exception { get { return exception; } set { exception = value; } }
		public bool Deleted { get { return deleted; } internal set { deleted = value; } }

		public DateTime OriginalDate { get { return originalDate; } }
		public DateTime OriginalDateUtc { get { return originalDateUtc; } internal set { originalDateUtc = value; } }
		/// <summary>
		/// StartDateUtc and EndDateUtc return the fields that the six-argument constructor fills
		/// from start and end; the four-argument constructor leaves them at default(DateTime).
		/// </summary>
		public DateTime StartDateUtc { get { return startDate; } internal set { startDate = value; } }
		public DateTime EndDateUtc { get { return endDate; } internal set { endDate = value; } }

		/// <summary>
		/// There is no external message id for these, so this is always null.
		/// </summary>
		public IMessageId ExternalId { get { return null; } }

		public RecurrencePatternInstanceException(Recurrence.Iterators.RecurrencePatternIterator iterator, int index, DateTime original, bool deleted)
		{
			this.iterator = iterator;
			this.index = index;
			this.originalDate = original;
			this.deleted = deleted;
		}

		public RecurrencePatternInstanceException(Recurrence.Iterators.RecurrencePatternIterator iterator, int index, DateTime original, DateTime start, DateTime end, bool deleted)
			: this(iterator, index, original, deleted)
		{
			this.startDate = start;
			this.endDate = end;
		}
	}
}
