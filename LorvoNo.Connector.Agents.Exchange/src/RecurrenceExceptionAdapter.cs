/*
 * Read-only view of one exception in a recurring appointment: its index, original date, optional
 * new start and end, and a deleted flag. Values come from the internal constructors and setters;
 * the adapter cannot open a message or give an external id.
 */
using System;
using LorvoNo.Connector.Messages;

namespace LorvoNo.Connector.Agents.Exchange
{
    public class RecurrenceExceptionAdapter : IRecurrenceException
    {
        private int index;
        private DateTime originalDate;
        private DateTime startDate;
        private DateTime endDate;
        private bool deleted;

        public int Index
        {
            get
            {
                return index;
            }
        }

        public bool Deleted
        {
            get
            {
                return deleted;
            }
            internal set
            {
                deleted = value;
            }
        }

        public DateTime OriginalDate
        {
            get
            {
                return originalDate;
            }
        }

        public DateTime OriginalDateUtc
        {
            get
            {
                // Returns the same stored value as OriginalDate, with no conversion.
                return originalDate;
            }
        }

        public DateTime StartDateUtc
        {
            get
            {
                // Stays at default DateTime unless set by the five-argument constructor or the
                // internal setter.
                return startDate;
            }
            internal set
            {
                startDate = value;
            }
        }

        public DateTime EndDateUtc
        {
            get
            {
                return endDate;
            }
            internal set
            {
                endDate = value;
            }
        }

        public IMessageId ExternalId
        {
            get
            {
                // Not supported.. never expected calls can't be managed without an identification
                // of a message.
                return null;
            }
        }

        internal RecurrenceExceptionAdapter(int index, DateTime original, bool deleted)
        {
            this.index = index;
            this.originalDate = original;
            this.deleted = deleted;
        }

        /// <summary>
        /// Chains to the three-argument constructor, then adds the start and end times.
        /// </summary>
        internal RecurrenceExceptionAdapter(int index, DateTime original, DateTime start, DateTime end, bool deleted)
            : this(index, original, deleted)
        {
            this.startDate = start;
            this.endDate = end;
        }

        public IAppointmentMessage OpenMessage()
        {
            // Both open methods throw NotSupportedException, so callers must read only the stored
            // dates and flags.
            throw new NotSupportedException();
        }

        public ITaskMessage OpenMessageAsTask()
        {
            throw new NotSupportedException();
        }
    }
}
