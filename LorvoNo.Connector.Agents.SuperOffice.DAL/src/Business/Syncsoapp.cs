/*
 * Holds one row of appointment sync state from SyncsoappTransferObject. It keeps local ids, an
 * external id and instance id, DoBy values, a modification time split into two nullable ints, and
 * two hash strings. All properties pass their field through unchanged. Nothing here combines the
 * Hi and Lo parts or relates DoBy to OriginalDoBy. GetDefault gives the key 0, every nullable int
 * a present 0, and every string string.Empty.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class Syncsoapp : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SyncsoappTransferObject
    {
        public int SyncsoappId
        {
            get
            {
                return this.syncsoappId;
            }
            set
            {
                this.syncsoappId = value;
            }
        }
    
        /// <summary>
        /// AssociateId and SoAssociateId are separate nullable ints; setting one never changes the
        /// other.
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
    
        public Nullable<int> SoAssociateId
        {
            get
            {
                return this.soAssociateId;
            }
            set
            {
                this.soAssociateId = value;
            }
        }
    
        /// <summary>
        /// Nullable here, while SyncsoappMovedTuple.AppointmentId is a plain int; copying there
        /// needs .Value or GetValueOrDefault().
        /// </summary>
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
    
        public string ExternalInstanceId
        {
            get
            {
                return this.externalInstanceId;
            }
            set
            {
                this.externalInstanceId = value;
            }
        }
    
        /// <summary>
        /// Stored on its own; setting it leaves OriginalDoBy as it was.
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
        /// Keeps its value until set directly; assigning DoBy does not copy into it.
        /// </summary>
        public Nullable<int> OriginalDoBy
        {
            get
            {
                return this.originalDoBy;
            }
            set
            {
                this.originalDoBy = value;
            }
        }
    
        /// <summary>
        /// One of two nullable ints holding a modification time. The property neither combines them
        /// nor checks that both are set, so one can be null while the other has a value.
        /// </summary>
        public Nullable<int> LastModificationTimeHi
        {
            get
            {
                return this.lastModificationTimeHi;
            }
            set
            {
                this.lastModificationTimeHi = value;
            }
        }
    
        /// <summary>
        /// The partner of LastModificationTimeHi; callers set and read the pair together.
        /// </summary>
        public Nullable<int> LastModificationTimeLo
        {
            get
            {
                return this.lastModificationTimeLo;
            }
            set
            {
                this.lastModificationTimeLo = value;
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
        /// Nullable int rather than bool. A test on it has to cover null as well as 0.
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
        /// Held as given, with nothing here computing it from the other fields.
        /// </summary>
        public string ExternalHash
        {
            get
            {
                return this.externalHash;
            }
            set
            {
                this.externalHash = value;
            }
        }
    
        public string InternalHash
        {
            get
            {
                return this.internalHash;
            }
            set
            {
                this.internalHash = value;
            }
        }
    
        /// <summary>
        /// A new row each call; LastModificationTimeHi and Lo both come out as a present 0.
        /// </summary>
        public static Syncsoapp GetDefault()
        {
            return new Syncsoapp
            {
                syncsoappId = default(int), 
                associateId = new Nullable<int>(0), 
                soAssociateId = new Nullable<int>(0), 
                appointmentId = new Nullable<int>(0), 
                contactId = new Nullable<int>(0), 
                personId = new Nullable<int>(0), 
                externalId = string.Empty, 
                externalInstanceId = string.Empty, 
                doBy = new Nullable<int>(0), 
                originalDoBy = new Nullable<int>(0), 
                lastModificationTimeHi = new Nullable<int>(0), 
                lastModificationTimeLo = new Nullable<int>(0), 
                type = new Nullable<int>(0), 
                recurring = new Nullable<int>(0), 
                updateddate = new Nullable<int>(0), 
                externalHash = string.Empty, 
                internalHash = string.Empty, 
            };
        }
    }
}
