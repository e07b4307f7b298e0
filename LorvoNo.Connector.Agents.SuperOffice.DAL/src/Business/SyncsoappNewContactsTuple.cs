/*
 * Carries an optional contact id and person id from SyncsoappNewContactsTupleTransferObject. Both
 * properties pass through unchanged, and GetDefault sets each to a present 0.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class SyncsoappNewContactsTuple : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SyncsoappNewContactsTupleTransferObject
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
        /// Nullable, so a row can have a contact without a person. Null and 0 are different values
        /// here.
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
        /// Both properties come out with HasValue true and Value 0.
        /// </summary>
        public static SyncsoappNewContactsTuple GetDefault()
        {
            return new SyncsoappNewContactsTuple
            {
                contactId = new Nullable<int>(0), 
                personId = new Nullable<int>(0), 
            };
        }
    }
}
