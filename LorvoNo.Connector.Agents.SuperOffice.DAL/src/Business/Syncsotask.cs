/*
 * Wraps the fields inherited from SyncsotaskTransferObject in public read-write properties and
 * adds GetDefault, a factory that fills each of the 15 fields with 0 or an empty string. Each
 * property reads and writes its base field directly with no checks, so a value set through a
 * property or through the field is the same storage.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>Business model for SYNCSOTASK</summary>
    public class Syncsotask : SyncsotaskTransferObject
    {
        #region Constructors

        /// <summary>
        /// SyncsotaskId is the only non-nullable number in this class; every other numeric property
        /// is int? and can hold null.
        /// </summary>
        public int SyncsotaskId { get { return syncsotaskId; } set { syncsotaskId = value; } }

        public int? AssociateId { get { return associateId; } set { associateId = value; } }

        public int? SoAssociateId { get { return soAssociateId; } set { soAssociateId = value; } }

        public int? AppointmentId { get { return appointmentId; } set { appointmentId = value; } }

        public int? ContactId { get { return contactId; } set { contactId = value; } }

        public int? PersonId { get { return personId; } set { personId = value; } }

        public int? DoBy { get { return doBy; } set { doBy = value; } }

        public string ExternalId { get { return externalId; } set { externalId = value; } }

        public string ExternalInstanceId { get { return externalInstanceId; } set { externalInstanceId = value; } }

        /// <summary>
        /// The Hi and Lo halves are stored and exposed as two separate int? values; nothing here
        /// combines them, so a caller that needs one value must join them itself.
        /// </summary>
        public int? LastModificationTimeHi { get { return lastModificationTimeHi; } set { lastModificationTimeHi = value; } }

        public int? LastModificationTimeLo { get { return lastModificationTimeLo; } set { lastModificationTimeLo = value; } }

        public int? Recurring { get { return recurring; } set { recurring = value; } }

        public int? Updateddate { get { return updateddate; } set { updateddate = value; } }

        public string ExternalHash { get { return externalHash; } set { externalHash = value; } }

        public string InternalHash { get { return internalHash; } set { internalHash = value; } }


        /// <summary>Constructors</summary>
        public Syncsotask() { }

		/// <summary>
		/// Unlike the empty constructor, which assigns nothing itself, GetDefault returns nullable
		/// fields as 0, not null, and strings as empty; for example
		/// GetDefault().AppointmentId.HasValue is true with value 0.
		/// </summary>
		public static Syncsotask GetDefault()
        {
            return new Syncsotask {
				syncsotaskId = 0,
				associateId = 0,
				soAssociateId = 0,
				appointmentId = 0,
				contactId = 0,
				personId = 0,
				doBy = 0,
				externalId = string.Empty,
				externalInstanceId = string.Empty,
				lastModificationTimeHi = 0,
				lastModificationTimeLo = 0,
				recurring = 0,
				updateddate = 0,
				externalHash = string.Empty,
				internalHash = string.Empty
            };
        }
        #endregion Constructors
	}
}
