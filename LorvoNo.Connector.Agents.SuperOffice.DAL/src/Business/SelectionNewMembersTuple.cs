/*
 * Carries four ids from SelectionNewMembersTupleTransferObject: a selection, a selection member, a
 * contact and an optional person. Each property reads or writes its field unchanged. GetDefault
 * sets the three int ids to 0 and PersonId to a present 0.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class SelectionNewMembersTuple : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SelectionNewMembersTupleTransferObject
    {
        public int SelectionId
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
    
        public int SelectionmemberId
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
    
        /// <summary>
        /// A plain int, so every row of this shape carries a contact id, 0 by default.
        /// </summary>
        public int ContactId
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
        /// The only nullable field here. A null PersonId and a PersonId of 0 are different values,
        /// and GetDefault produces the latter.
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
        /// A new object on each call; PersonId.HasValue is true on the result.
        /// </summary>
        public static SelectionNewMembersTuple GetDefault()
        {
            return new SelectionNewMembersTuple
            {
                selectionId = default(int), 
                selectionmemberId = default(int), 
                contactId = default(int), 
                personId = new Nullable<int>(0), 
            };
        }
    }
}
