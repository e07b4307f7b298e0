/*
 * Holds a recurrence rule's fields from RecurrenceruleTransferObject behind pass-through
 * properties, plus a Patterns enum naming the values the Pattern field can take. Every field here
 * is non-nullable, so GetDefault sets each one to 0 and a default rule reads as Patterns.Unknown.
 * Nothing here checks that the fields agree with each other, such as StartDate against EndDate or
 * Weekdays against Pattern.
 */
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class Recurrencerule : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.RecurrenceruleTransferObject
    {
        public int RecurrenceRuleId
        {
            get
            {
                return this.recurrenceRuleId;
            }
            set
            {
                this.recurrenceRuleId = value;
            }
        }
    
        /// <summary>
        /// Stored as a raw short, not as Patterns. (Patterns)Pattern never throws: a stored 7
        /// becomes an unnamed Patterns value that matches none of the six members, so a switch over
        /// it needs a default branch.
        /// </summary>
        public short Pattern
        {
            get
            {
                return this.pattern;
            }
            set
            {
                this.pattern = value;
            }
        }
    
        public short SubPattern
        {
            get
            {
                return this.subPattern;
            }
            set
            {
                this.subPattern = value;
            }
        }
    
        /// <summary>
        /// A single short with no decoding here; any meaning given to its bits or value is left to
        /// callers.
        /// </summary>
        public short Weekdays
        {
            get
            {
                return this.weekdays;
            }
            set
            {
                this.weekdays = value;
            }
        }
    
        /// <summary>
        /// A plain int with no date conversion. It is not compared with EndDate, so a rule with
        /// EndDate before StartDate is stored as is.
        /// </summary>
        public int StartDate
        {
            get
            {
                return this.startDate;
            }
            set
            {
                this.startDate = value;
            }
        }
    
        public int EndDate
        {
            get
            {
                return this.endDate;
            }
            set
            {
                this.endDate = value;
            }
        }
    
        /// <summary>
        /// CyclicDay, CyclicWeek and CyclicMonth are independent shorts. Setting Pattern does not
        /// clear or check them.
        /// </summary>
        public short CyclicDay
        {
            get
            {
                return this.cyclicDay;
            }
            set
            {
                this.cyclicDay = value;
            }
        }
    
        public short CyclicWeek
        {
            get
            {
                return this.cyclicWeek;
            }
            set
            {
                this.cyclicWeek = value;
            }
        }
    
        public short CyclicMonth
        {
            get
            {
                return this.cyclicMonth;
            }
            set
            {
                this.cyclicMonth = value;
            }
        }
    
        public int Registered
        {
            get
            {
                return this.registered;
            }
            set
            {
                this.registered = value;
            }
        }
    
        public int RegisteredAssociateId
        {
            get
            {
                return this.registeredAssociateId;
            }
            set
            {
                this.registeredAssociateId = value;
            }
        }
    
        public int Updated
        {
            get
            {
                return this.updated;
            }
            set
            {
                this.updated = value;
            }
        }
    
        public int UpdatedAssociateId
        {
            get
            {
                return this.updatedAssociateId;
            }
            set
            {
                this.updatedAssociateId = value;
            }
        }
    
        /// <summary>
        /// A short, so callers that increment it need a cast back, and 32767 wraps to -32768 in an
        /// unchecked context.
        /// </summary>
        public short UpdatedCount
        {
            get
            {
                return this.updatedCount;
            }
            set
            {
                this.updatedCount = value;
            }
        }
    
        /// <summary>
        /// Yields a rule whose Pattern is 0, which is Patterns.Unknown, and whose StartDate and
        /// EndDate are both 0.
        /// </summary>
        public static Recurrencerule GetDefault()
        {
            return new Recurrencerule
            {
                recurrenceRuleId = default(int), 
                pattern = default(short), 
                subPattern = default(short), 
                weekdays = default(short), 
                startDate = default(int), 
                endDate = default(int), 
                cyclicDay = default(short), 
                cyclicWeek = default(short), 
                cyclicMonth = default(short), 
                registered = default(int), 
                registeredAssociateId = default(int), 
                updated = default(int), 
                updatedAssociateId = default(int), 
                updatedCount = default(short), 
            };
        }

        /// <summary>Values of recurrencerule.pattern; Custom is a rule whose dates are given one by one.</summary>
        public enum Patterns : short
        {
            /// <summary>
            /// Because the enum is backed by short, (short)Patterns.Weekly gives 2 and can be
            /// assigned straight to Pattern.
            /// </summary>
            Unknown = 0,
            Daily = 1,
            Weekly = 2,
            Monthly = 3,
            Yearly = 4,
            /// <summary>
            /// Custom, at 5, is the highest named value; a Pattern above 5 or below 0 has no name
            /// here.
            /// </summary>
            Custom = 5
        }
    }
}
