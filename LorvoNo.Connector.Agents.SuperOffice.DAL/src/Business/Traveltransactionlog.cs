/*
 * Exposes the nine fields of TraveltransactionlogTransferObject as public properties and adds
 * GetDefault, which sets all nine to 0. Each property reads and writes its base field with no
 * checks. Only Flags and ApplicationId are nullable; the other seven are plain int or short.
 */
using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>Business model for TRAVELTRANSACTIONLOG</summary>
    public class Traveltransactionlog : TraveltransactionlogTransferObject
    {
        #region Constructors

        public int TraveltransactionlogId { get { return traveltransactionlogId; } set { traveltransactionlogId = value; } }

        /// <summary>
        /// Ttime is a plain int stored as given; this class does no time conversion.
        /// </summary>
        public int Ttime { get { return ttime; } set { ttime = value; } }

        public int PrevRecordId { get { return prevRecordId; } set { prevRecordId = value; } }

        public short Type { get { return type; } set { type = value; } }

        public int AssociateId { get { return associateId; } set { associateId = value; } }

        /// <summary>
        /// Tablenumber and RecordId are kept as separate values; nothing here checks that they
        /// match.
        /// </summary>
        public short Tablenumber { get { return tablenumber; } set { tablenumber = value; } }

        public int RecordId { get { return recordId; } set { recordId = value; } }

        /// <summary>
        /// Flags is a short? held as one value; no individual bits are read or set here.
        /// </summary>
        public short? Flags { get { return flags; } set { flags = value; } }

        public int? ApplicationId { get { return applicationId; } set { applicationId = value; } }


        /// <summary>Constructors</summary>
        public Traveltransactionlog() { }

		/// <summary>
		/// GetDefault sets Flags and ApplicationId to 0 rather than null, so a default entry
		/// reports HasValue true for both.
		/// </summary>
		public static Traveltransactionlog GetDefault()
        {
            return new Traveltransactionlog {
				traveltransactionlogId = 0,
				ttime = 0,
				prevRecordId = 0,
				type = 0,
				associateId = 0,
				tablenumber = 0,
				recordId = 0,
				flags = 0,
				applicationId = 0
            };
        }
        #endregion Constructors
	}
}
