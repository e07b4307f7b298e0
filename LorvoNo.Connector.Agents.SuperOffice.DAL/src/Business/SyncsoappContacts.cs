/*
 * Carries an optional contact, person and associate id from SyncsoappContactsTransferObject
 * through pass-through properties. GetDefault sets all three to a present 0 rather than null.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class SyncsoappContacts : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SyncsoappContactsTransferObject
    {
        /// <summary>
        /// Nullable, so a row may have no contact. Reading .Value then throws
        /// InvalidOperationException.
        /// </summary>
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
        /// On the result, all three properties have HasValue true and Value 0.
        /// </summary>
        public static SyncsoappContacts GetDefault()
        {
            return new SyncsoappContacts
            {
                contactId = new Nullable<int>(0), 
                personId = new Nullable<int>(0), 
                associateId = new Nullable<int>(0), 
            };
        }
    }
}
