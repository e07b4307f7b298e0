/*
 * Defines two data carriers for expanded occurrences of a recurring item.
 * RecurrencePatternInstance describes one concrete occurrence with local and UTC start and end
 * times. RecurrencePatternInstanceException describes an occurrence that departs from the series,
 * tied to its index, its original date and the parsed exception data. An instance of the first can
 * only be created and filled inside this assembly, because its constructor and setters are
 * internal.
 */
using System;

namespace LorvoNo.Connector.Agents.Exchange.Recurrence
{
    using LorvoNo.Connector.Agents.Exchange.Recurrence.Iterators;
    using LorvoNo.Connector.Messages;

    public class RecurrencePatternInstance : IRecurrencePatternInstance
    {
        private DateTime startDate;
        private DateTime endDate;
        private DateTime startDateUtc;
        private DateTime endDateUtc;
        private bool isException;
        /// <summary>
        /// Meant to describe how this occurrence differs when IsException is true; nothing here
        /// ties the two fields together, so whoever fills them must keep them consistent.
        /// </summary>
        private IRecurrenceException exception;

        public DateTime StartDate { get { return this.startDate; } internal set { this.startDate = value; } }
        public DateTime EndDate { get { return this.endDate; } internal set { this.endDate = value; } }
        public DateTime StartDateUtc { get { return this.startDateUtc; } internal set { this.startDateUtc = value; } }
        public DateTime EndDateUtc { get { return this.endDateUtc; } internal set { this.endDateUtc = value; } }
        public bool IsException { get { return this.isException; } internal set { this.isException = value; } }
        public IRecurrenceException Exception { get { return this.exception; } internal set { this.exception = value; } }

        internal RecurrencePatternInstance()
        {
        }
    }

    public class RecurrencePatternInstanceException : IRecurrenceException
    {
        private RecurrencePatternIterator iterator;
        private RecurrencePatternException exception;
        private int index;
        private DateTime originalDate;
        private DateTime originalDateUtc;
        private DateTime startDate;
        private DateTime endDate;
        private UserStoreTracker user;
        private bool deleted;

        public int Index { get { return this.index; } internal set { this.index = value; } }
        public RecurrencePatternException Exception { get { return this.exception; } set { this.exception = value; } }
        public bool Deleted { get { return this.deleted; } internal set { this.deleted = value; } }

        public DateTime OriginalDate
        {
            get { return this.originalDate; }
        }

        public DateTime OriginalDateUtc { get { return this.originalDateUtc; } internal set { this.originalDateUtc = value; } }
        /// <summary>
        /// StartDateUtc and EndDateUtc are backed by the fields named startDate and endDate. The
        /// shorter constructor leaves both at default(DateTime) until the setters are used.
        /// </summary>
        public DateTime StartDateUtc { get { return this.startDate; } internal set { this.startDate = value; } }
        public DateTime EndDateUtc { get { return this.endDate; } internal set { this.endDate = value; } }

        /// <summary>
        /// Always returns null for these exceptions.
        /// </summary>
        public IMessageId ExternalId
        {
            get { return null; }
        }

        public RecurrencePatternInstanceException(RecurrencePatternIterator iterator, UserStoreTracker user, int index, DateTime original, bool deleted)
        {
            this.iterator = iterator;
            this.index = index;
            this.originalDate = original;
            this.user = user;
            this.deleted = deleted;
        }

        /// <summary>
        /// Chains to the shorter constructor first and then sets start and end. Neither constructor
        /// sets OriginalDateUtc; it only changes through its setter.
        /// </summary>
        public RecurrencePatternInstanceException(RecurrencePatternIterator iterator, UserStoreTracker user, int index, DateTime original, DateTime start, DateTime end, bool deleted)
            : this(iterator, user, index, original, deleted)
        {
            this.startDate = start;
            this.endDate = end;
        }
    }
}
