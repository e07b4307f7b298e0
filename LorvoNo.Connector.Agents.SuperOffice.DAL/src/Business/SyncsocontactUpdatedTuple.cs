/*
 * Carries an optional contact id and person id from SyncsocontactUpdatedTupleTransferObject. Both
 * pass through unchanged, and GetDefault gives each a present 0.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class SyncsocontactUpdatedTuple : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SyncsocontactUpdatedTupleTransferObject
    {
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
    
        /// <summary>
        /// Nullable and independent of ContactId; a row may carry a contact with no person.
        /// </summary>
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
        /// A new tuple each call, with both ids reading 0 rather than null.
        /// </summary>
        public static SyncsocontactUpdatedTuple GetDefault()
        {
            return new SyncsocontactUpdatedTuple
            {
                contactId = new Nullable<int>(0), 
                personId = new Nullable<int>(0), 
            };
        }
    }
}
