/*
 * Carries an optional associate, contact and person id from SyncsocontactDeletedTransferObject
 * through pass-through properties. GetDefault gives all three a present 0 rather than null.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class SyncsocontactDeleted : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SyncsocontactDeletedTransferObject
    {
        /// <summary>
        /// Nullable, so null and 0 differ. Reading .Value when it is null throws
        /// InvalidOperationException.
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
        /// Every property of the result has HasValue true and Value 0.
        /// </summary>
        public static SyncsocontactDeleted GetDefault()
        {
            return new SyncsocontactDeleted
            {
                associateId = new Nullable<int>(0), 
                contactId = new Nullable<int>(0), 
                personId = new Nullable<int>(0), 
            };
        }
    }
}
