/*
 * Holds a selection member row from SelectionmemberTransferObject. Each property passes one field
 * through unchanged: ids for the member, its selection and contact, and optional person and target
 * values. GetDefault sets the int ids to 0 and the nullable ones to a present 0. Nothing here
 * checks that SelectionId names an existing Selection.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class Selectionmember : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SelectionmemberTransferObject
    {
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
        /// A plain int with no link to any Selection object; the id is stored as given.
        /// </summary>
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
        /// Nullable, so null and 0 differ. Reading .Value when it is null throws
        /// InvalidOperationException.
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
        /// A nullable short here, while Selection.TargetTableNumber is a plain short. A null must
        /// be handled before copying into a Selection.
        /// </summary>
        public Nullable<short> TargetTableNumber
        {
            get
            {
                return this.targetTableNumber;
            }
            set
            {
                this.targetTableNumber = value;
            }
        }
    
        /// <summary>
        /// Nullable and set independently of TargetTableNumber; neither property updates the other.
        /// </summary>
        public Nullable<int> TargetRecordId
        {
            get
            {
                return this.targetRecordId;
            }
            set
            {
                this.targetRecordId = value;
            }
        }
    
        /// <summary>
        /// Every nullable field comes out with HasValue true and Value 0, and every int with 0.
        /// </summary>
        public static Selectionmember GetDefault()
        {
            return new Selectionmember
            {
                selectionmemberId = default(int), 
                selectionId = default(int), 
                contactId = default(int), 
                personId = new Nullable<int>(0), 
                targetTableNumber = new Nullable<short>(0), 
                targetRecordId = new Nullable<int>(0), 
            };
        }
    }
}
