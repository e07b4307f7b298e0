/*
 * Holds one row of selection sync state from SyncselectionTransferObject. It links local
 * selection, member, contact, person and associate ids to an external id, an instance id and two
 * hash strings. Each property reads or writes its field unchanged. GetDefault sets the key to 0,
 * each nullable id to a present 0, and each string to string.Empty. Nothing here computes or
 * compares the hashes.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class Syncselection : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SyncselectionTransferObject
    {
        /// <summary>
        /// The only non-nullable id; every other id in this row may be null.
        /// </summary>
        public int SyncselectionId
        {
            get
            {
                return this.syncselectionId;
            }
            set
            {
                this.syncselectionId = value;
            }
        }
    
        /// <summary>
        /// Nullable, so a row may carry no member id. GetDefault gives 0 rather than null.
        /// </summary>
        public Nullable<int> SelectionmemberId
        {
            get
            {
                return this.selectionmemberId;
            }
            set
            {
                this.selectionmemberId = value;
            }
        }
    
        public Nullable<int> SelectionId
        {
            get
            {
                return this.selectionId;
            }
            set
            {
                this.selectionId = value;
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
    
        /// <summary>
        /// Stored with ExternalId but set separately; neither property updates the other.
        /// </summary>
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
        /// Held exactly as assigned. It is not derived from any other field here, so changing
        /// ExternalId leaves it as it was.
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
    
        /// <summary>
        /// Stored apart from ExternalHash; any comparison of the two is done by callers.
        /// </summary>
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
        /// A new row on each call. Both hashes come out as string.Empty, so two defaults have equal
        /// hash strings.
        /// </summary>
        public static Syncselection GetDefault()
        {
            return new Syncselection
            {
                syncselectionId = default(int), 
                selectionmemberId = new Nullable<int>(0), 
                selectionId = new Nullable<int>(0), 
                contactId = new Nullable<int>(0), 
                personId = new Nullable<int>(0), 
                associateId = new Nullable<int>(0), 
                externalId = string.Empty, 
                externalInstanceId = string.Empty, 
                externalHash = string.Empty, 
                internalHash = string.Empty, 
            };
        }
    }
}
