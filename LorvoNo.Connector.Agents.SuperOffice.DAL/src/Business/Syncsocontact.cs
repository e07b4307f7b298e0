/*
 * Holds one row of contact sync state from SyncsocontactTransferObject. It links an external id
 * and instance to local contact, person and associate ids, with update counters, a modification
 * time split into two nullable ints, and two hash strings. Every property passes its field through
 * unchanged, and nothing here compares counters or hashes. GetDefault gives the key 0, each
 * nullable int a present 0, and each string string.Empty.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class Syncsocontact : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SyncsocontactTransferObject
    {
        /// <summary>
        /// The only non-nullable field; a default row carries 0.
        /// </summary>
        public int SyncsocontactId
        {
            get
            {
                return this.syncsocontactId;
            }
            set
            {
                this.syncsocontactId = value;
            }
        }
    
        /// <summary>
        /// A string key stored unchanged. Matching on it uses ordinary string comparison, so case
        /// and whitespace count.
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
    
        /// <summary>
        /// A nullable int, wider than the short UpdatedCount on Project, Selection and the other
        /// records here, so any short counter fits without a cast.
        /// </summary>
        public Nullable<int> ContactUpdatedCount
        {
            get
            {
                return this.contactUpdatedCount;
            }
            set
            {
                this.contactUpdatedCount = value;
            }
        }
    
        /// <summary>
        /// Kept separately from ContactUpdatedCount; setting one leaves the other unchanged.
        /// </summary>
        public Nullable<int> PersonUpdatedCount
        {
            get
            {
                return this.personUpdatedCount;
            }
            set
            {
                this.personUpdatedCount = value;
            }
        }
    
        /// <summary>
        /// Half of a modification time kept as two nullable ints. Nothing here joins them or
        /// requires both to be set.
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
    
        /// <summary>
        /// Held as assigned, not computed from other fields; InternalHash is set on its own.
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
        /// A new row each call. Both hashes are string.Empty and both time parts are a present 0.
        /// </summary>
        public static Syncsocontact GetDefault()
        {
            return new Syncsocontact
            {
                syncsocontactId = default(int), 
                externalId = string.Empty, 
                externalInstanceId = string.Empty, 
                contactId = new Nullable<int>(0), 
                personId = new Nullable<int>(0), 
                associateId = new Nullable<int>(0), 
                contactUpdatedCount = new Nullable<int>(0), 
                personUpdatedCount = new Nullable<int>(0), 
                lastModificationTimeHi = new Nullable<int>(0), 
                lastModificationTimeLo = new Nullable<int>(0), 
                externalHash = string.Empty, 
                internalHash = string.Empty, 
            };
        }
    }
}
