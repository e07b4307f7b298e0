/*
 * Joins the nine log fields of Traveltransactionlog with AppointmentId and AppointmentAssociateId
 * as properties over TraveltransactionlogBuggedGroupAppointmentsTupleTransferObject. The log's
 * associate is exposed as TraveltransactionlogAssociateId so it stays distinct from
 * AppointmentAssociateId in the same row. Each property passes straight to its base field, and
 * GetDefault sets all 11 fields to 0.
 */
using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>Business model for TraveltransactionlogBuggedGroupAppointmentsTuple</summary>
    public class TraveltransactionlogBuggedGroupAppointmentsTuple : TraveltransactionlogBuggedGroupAppointmentsTupleTransferObject
    {
        #region Constructors

        public int TraveltransactionlogId { get { return traveltransactionlogId; } set { traveltransactionlogId = value; } }

        public int Ttime { get { return ttime; } set { ttime = value; } }

        public int PrevRecordId { get { return prevRecordId; } set { prevRecordId = value; } }

        public short Type { get { return type; } set { type = value; } }

        /// <summary>
        /// TraveltransactionlogAssociateId and AppointmentAssociateId are separate ints; nothing
        /// here requires them to be equal.
        /// </summary>
        public int TraveltransactionlogAssociateId { get { return traveltransactionlogAssociateId; } set { traveltransactionlogAssociateId = value; } }

        public short Tablenumber { get { return tablenumber; } set { tablenumber = value; } }

        /// <summary>
        /// RecordId and AppointmentId are stored independently; this class does not check that they
        /// refer to the same record.
        /// </summary>
        public int RecordId { get { return recordId; } set { recordId = value; } }

        public short? Flags { get { return flags; } set { flags = value; } }

        public int? ApplicationId { get { return applicationId; } set { applicationId = value; } }

        /// <summary>
        /// AppointmentId and AppointmentAssociateId are non-nullable ints, so a tuple always
        /// carries both, with 0 in a default.
        /// </summary>
        public int AppointmentId { get { return appointmentId; } set { appointmentId = value; } }

        public int AppointmentAssociateId { get { return appointmentAssociateId; } set { appointmentAssociateId = value; } }


        /// <summary>Constructors</summary>
        public TraveltransactionlogBuggedGroupAppointmentsTuple() { }

		/// <summary>
		/// GetDefault sets all 11 fields, including the nullable Flags and ApplicationId, to 0, so
		/// no field of a default tuple is null.
		/// </summary>
		public static TraveltransactionlogBuggedGroupAppointmentsTuple GetDefault()
        {
            return new TraveltransactionlogBuggedGroupAppointmentsTuple {
				traveltransactionlogId = 0,
				ttime = 0,
				prevRecordId = 0,
				type = 0,
				traveltransactionlogAssociateId = 0,
				tablenumber = 0,
				recordId = 0,
				flags = 0,
				applicationId = 0,
				appointmentId = 0,
				appointmentAssociateId = 0
            };
        }
        #endregion Constructors
	}
}
