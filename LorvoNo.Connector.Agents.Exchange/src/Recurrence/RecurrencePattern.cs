/*
 * Holds the fields of one decoded recurrence pattern as plain settable properties.
 * RecurrencePatternReader.ParsePattern fills them in the order they appear in the binary data and
 * appends the pattern's exceptions. Nothing here checks or converts any value.
 */
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.Exchange.Recurrence
{
    public class RecurrencePattern
    {
        private RecurrencePatternFrequency frequency;
        private RecurrencePatternType patternType;
        private RecurrencePatternCalendarType calendarType;
        private int firstDateTime;
        private int period;
        private int slidingFlag;
        /// <summary>
        /// DateMask is set only for the week and month-style pattern types, and NthIndex only for
        /// the Nth-month types; for any other type both keep their default value.
        /// </summary>
        private int dateMask;
        private RecurrencePatternNthIndex nthIndex;
        private RecurrencePatternEndType endType;
        private int occurrences;
        private RecurrencePatternFirstDayOfWeek firstDayOfWeek;
        /// <summary>
        /// The three lists start empty rather than null so the reader can append to them directly.
        /// The setters replace the whole list, and that new list may be null if a caller passes
        /// one.
        /// </summary>
        private List<int> deletedInstanceDates = new List<int>();
        private List<int> modifiedInstanceDates = new List<int>();
        private int startDate;
        private int endDate;
        private int startTime;
        private int endTime;
        /// <summary>
        /// Entries keep the order in which the reader met them in the binary data. The reader's
        /// second pass over the extended exception section walks this list in the same order to
        /// attach Unicode subjects, locations and change highlights, so reordering it between the
        /// two passes would misattach them.
        /// </summary>
        private List<RecurrencePatternException> exceptions = new List<RecurrencePatternException>();

        public RecurrencePatternFrequency Frequency { get { return this.frequency; } set { this.frequency = value; } }
        public RecurrencePatternType PatternType { get { return this.patternType; } set { this.patternType = value; } }
        public RecurrencePatternCalendarType CalendarType { get { return this.calendarType; } set { this.calendarType = value; } }
        public int FirstDateTime { get { return this.firstDateTime; } set { this.firstDateTime = value; } }
        public int Period { get { return this.period; } set { this.period = value; } }
        public int SlidingFlag { get { return this.slidingFlag; } set { this.slidingFlag = value; } }
        public int DateMask { get { return this.dateMask; } set { this.dateMask = value; } }
        public RecurrencePatternNthIndex NthIndex { get { return this.nthIndex; } set { this.nthIndex = value; } }
        public RecurrencePatternEndType EndType { get { return this.endType; } set { this.endType = value; } }
        public int Occurrences { get { return this.occurrences; } set { this.occurrences = value; } }
        public RecurrencePatternFirstDayOfWeek FirstDayOfWeek { get { return this.firstDayOfWeek; } set { this.firstDayOfWeek = value; } }
        public List<int> DeletedInstanceDates { get { return this.deletedInstanceDates; } set { this.deletedInstanceDates = value; } }
        public List<int> ModifiedInstanceDates { get { return this.modifiedInstanceDates; } set { this.modifiedInstanceDates = value; } }
        public int StartDate { get { return this.startDate; } set { this.startDate = value; } }
        public int EndDate { get { return this.endDate; } set { this.endDate = value; } }
        public int StartTime { get { return this.startTime; } set { this.startTime = value; } }
        public int EndTime { get { return this.endTime; } set { this.endTime = value; } }
        public List<RecurrencePatternException> Exceptions { get { return this.exceptions; } set { this.exceptions = value; } }
    }
}
