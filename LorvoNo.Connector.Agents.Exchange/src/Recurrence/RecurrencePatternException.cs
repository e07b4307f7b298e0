/*
 * Carries the values that one recurrence exception overrides. The reader sets each nullable field
 * only when the matching bit in the exception's override mask is set, so null means that value was
 * not present in the data.
 */
namespace LorvoNo.Connector.Agents.Exchange.Recurrence
{
    public class RecurrencePatternException
    {
        private int startDateTime;
        private int endDateTime;
        private int originalStartDate;
        /// <summary>
        /// Subject and Location can be written twice: first as ASCII text from the fixed exception
        /// record, then replaced by Unicode text from the extended section when the data version
        /// includes it.
        /// </summary>
        private string subject;
        private int? meetingType;
        private int? reminderDelta;
        private int? reminder;
        private string location;
        private int? busyStatus;
        private int? attachment;
        private int? subType;
        private int? color;
        private bool hasExceptionalBody;
        /// <summary>
        /// Keeps the raw override mask read for this exception, so the reader's later pass can tell
        /// whether Unicode subject and location blocks follow for it; it is internal and not
        /// visible outside the assembly.
        /// </summary>
        private RecurrencePatternOverride originalFlags;
        private int? changeHighlight;

        public int StartDateTime { get { return this.startDateTime; } set { this.startDateTime = value; } }
        public int EndDateTime { get { return this.endDateTime; } set { this.endDateTime = value; } }
        public int OriginalStartDate { get { return this.originalStartDate; } set { this.originalStartDate = value; } }
        public string Subject { get { return this.subject; } set { this.subject = value; } }
        public int? MeetingType { get { return this.meetingType; } set { this.meetingType = value; } }
        public int? ReminderDelta { get { return this.reminderDelta; } set { this.reminderDelta = value; } }
        public int? Reminder { get { return this.reminder; } set { this.reminder = value; } }
        public string Location { get { return this.location; } set { this.location = value; } }
        public int? BusyStatus { get { return this.busyStatus; } set { this.busyStatus = value; } }
        public int? Attachment { get { return this.attachment; } set { this.attachment = value; } }
        public int? SubType { get { return this.subType; } set { this.subType = value; } }
        public int? Color { get { return this.color; } set { this.color = value; } }
        public bool HasExceptionalBody { get { return this.hasExceptionalBody; } set { this.hasExceptionalBody = value; } }
        public int? ChangeHighlight { get { return this.changeHighlight; } set { this.changeHighlight = value; } }
        internal RecurrencePatternOverride OriginalFlags { get { return this.originalFlags; } set { this.originalFlags = value; } }
    }
}
