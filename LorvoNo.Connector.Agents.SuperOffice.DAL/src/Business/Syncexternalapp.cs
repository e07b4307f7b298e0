/*
 * Holds one row of appointment sync state from SyncexternalappTransferObject. It keeps local ids,
 * an external id, appointment details as strings, and status and date values as nullable ints.
 * Every property passes its field through with no parsing. Start and end times are therefore kept
 * both as strings (StartTime, EndTime) and as ints (Startdate, Enddate), and nothing here keeps
 * the two in agreement. GetDefault gives the key 0, each string string.Empty, and each nullable
 * int a present 0.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class Syncexternalapp : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SyncexternalappTransferObject
    {
        /// <summary>
        /// The one non-nullable id; a default row carries 0.
        /// </summary>
        public int SyncexternalappId
        {
            get
            {
                return this.syncexternalappId;
            }
            set
            {
                this.syncexternalappId = value;
            }
        }
    
        /// <summary>
        /// Nullable like the other local ids below; GetDefault gives 0, not null.
        /// </summary>
        public Nullable<int> AssociateId
        {
            get
            {
                return this.associateId;
            }
            set
            {
                this.associateId = value;
            }
        }
    
        public Nullable<int> AppointmentId
        {
            get
            {
                return this.appointmentId;
            }
            set
            {
                this.appointmentId = value;
            }
        }
    
        public Nullable<int> ContactId
        {
            get
            {
                return this.contactId;
            }
            set
            {
                this.contactId = value;
            }
        }
    
        public Nullable<int> PersonId
        {
            get
            {
                return this.personId;
            }
            set
            {
                this.personId = value;
            }
        }
    
        /// <summary>
        /// Nullable int, held as given with no conversion to a date or time.
        /// </summary>
        public Nullable<int> DoBy
        {
            get
            {
                return this.doBy;
            }
            set
            {
                this.doBy = value;
            }
        }
    
        /// <summary>
        /// A string key, stored unchanged. Comparisons on it are ordinary string comparisons, so
        /// case and whitespace count.
        /// </summary>
        public string ExternalId
        {
            get
            {
                return this.externalId;
            }
            set
            {
                this.externalId = value;
            }
        }
    
        public string Subject
        {
            get
            {
                return this.subject;
            }
            set
            {
                this.subject = value;
            }
        }
    
        public string Location
        {
            get
            {
                return this.location;
            }
            set
            {
                this.location = value;
            }
        }
    
        /// <summary>
        /// Kept as text; nothing here parses it or relates it to Startdate.
        /// </summary>
        public string StartTime
        {
            get
            {
                return this.startTime;
            }
            set
            {
                this.startTime = value;
            }
        }
    
        public string EndTime
        {
            get
            {
                return this.endTime;
            }
            set
            {
                this.endTime = value;
            }
        }
    
        /// <summary>
        /// Nullable int code with no decoding here; 0 from GetDefault is a present value.
        /// </summary>
        public Nullable<int> Sensitivity
        {
            get
            {
                return this.sensitivity;
            }
            set
            {
                this.sensitivity = value;
            }
        }
    
        /// <summary>
        /// An int? rather than a bool. A test on it must handle null, 0 and any other value.
        /// </summary>
        public Nullable<int> ReminderSet
        {
            get
            {
                return this.reminderSet;
            }
            set
            {
                this.reminderSet = value;
            }
        }
    
        /// <summary>
        /// A string here, while Syncsoapp keeps its modification time as two nullable ints. Moving
        /// a value between the two is left to callers.
        /// </summary>
        public string LastModificationTime
        {
            get
            {
                return this.lastModificationTime;
            }
            set
            {
                this.lastModificationTime = value;
            }
        }
    
        public Nullable<int> Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }
    
        /// <summary>
        /// Like ReminderSet, a nullable int used where a caller may expect a flag.
        /// </summary>
        public Nullable<int> Allday
        {
            get
            {
                return this.allday;
            }
            set
            {
                this.allday = value;
            }
        }
    
        /// <summary>
        /// Nullable int and not linked to any recurrence rule id in this class.
        /// </summary>
        public Nullable<int> Recurring
        {
            get
            {
                return this.recurring;
            }
            set
            {
                this.recurring = value;
            }
        }
    
        /// <summary>
        /// Differs from StartTime only in type and case of the name; the two are stored
        /// independently.
        /// </summary>
        public Nullable<int> Startdate
        {
            get
            {
                return this.startdate;
            }
            set
            {
                this.startdate = value;
            }
        }
    
        public Nullable<int> Enddate
        {
            get
            {
                return this.enddate;
            }
            set
            {
                this.enddate = value;
            }
        }
    
        /// <summary>
        /// Nullable int code, stored and returned unchanged.
        /// </summary>
        public Nullable<int> Busystatus
        {
            get
            {
                return this.busystatus;
            }
            set
            {
                this.busystatus = value;
            }
        }
    
        /// <summary>
        /// Nullable int with no date conversion; GetDefault gives a present 0.
        /// </summary>
        public Nullable<int> Updateddate
        {
            get
            {
                return this.updateddate;
            }
            set
            {
                this.updateddate = value;
            }
        }
    
        /// <summary>
        /// Each call returns a new row. Every string is empty rather than null, so
        /// string.IsNullOrEmpty is true on them while == null is false.
        /// </summary>
        public static Syncexternalapp GetDefault()
        {
            return new Syncexternalapp
            {
                syncexternalappId = default(int), 
                associateId = new Nullable<int>(0), 
                appointmentId = new Nullable<int>(0), 
                contactId = new Nullable<int>(0), 
                personId = new Nullable<int>(0), 
                doBy = new Nullable<int>(0), 
                externalId = string.Empty, 
                subject = string.Empty, 
                location = string.Empty, 
                startTime = string.Empty, 
                endTime = string.Empty, 
                sensitivity = new Nullable<int>(0), 
                reminderSet = new Nullable<int>(0), 
                lastModificationTime = string.Empty, 
                type = new Nullable<int>(0), 
                allday = new Nullable<int>(0), 
                recurring = new Nullable<int>(0), 
                startdate = new Nullable<int>(0), 
                enddate = new Nullable<int>(0), 
                busystatus = new Nullable<int>(0), 
                updateddate = new Nullable<int>(0), 
            };
        }
    }
}
