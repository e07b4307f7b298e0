/*
 * Carries the ids from SyncsoappMovedTupleTransferObject that pair a sync row and its associates
 * with an appointment and that appointment's associate. Each property passes its field through.
 * GetDefault gives the int ids 0 and the nullable ones a present 0.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class SyncsoappMovedTuple : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SyncsoappMovedTupleTransferObject
    {
        /// <summary>
        /// A plain int key; a default tuple carries 0.
        /// </summary>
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
        /// Nullable int, while AppointmentAssociateId is a plain int. With C#'s lifted ==,
        /// comparing them is false when this is null, even if AppointmentAssociateId is 0.
        /// </summary>
        public Nullable<int> SyncsoappAssociateId
        {
            get
            {
                return this.syncsoappAssociateId;
            }
            set
            {
                this.syncsoappAssociateId = value;
            }
        }
    
        /// <summary>
        /// Nullable and set apart from SyncsoappAssociateId; neither property updates the other.
        /// </summary>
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
        /// A non-nullable int, so it always has a value, 0 by default.
        /// </summary>
        public int AppointmentAssociateId
        {
            get
            {
                return this.appointmentAssociateId;
            }
            set
            {
                this.appointmentAssociateId = value;
            }
        }
    
        public int AppointmentId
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
    
        /// <summary>
        /// Yields a tuple in which every id, nullable or not, reads as 0.
        /// </summary>
        public static SyncsoappMovedTuple GetDefault()
        {
            return new SyncsoappMovedTuple
            {
                syncsoappId = default(int), 
                syncsoappAssociateId = new Nullable<int>(0), 
                soAssociateId = new Nullable<int>(0), 
                appointmentAssociateId = default(int), 
                appointmentId = default(int), 
            };
        }
    }
}
