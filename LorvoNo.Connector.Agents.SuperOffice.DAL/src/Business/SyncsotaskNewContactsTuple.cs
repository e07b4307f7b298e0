/*
 * Exposes the inherited contactId and personId fields as nullable properties and offers
 * GetDefault, which sets both to 0 rather than leaving them null.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>Business model for SyncsotaskNewContactsTuple</summary>
    public class SyncsotaskNewContactsTuple : SyncsotaskNewContactsTupleTransferObject
    {
        #region Constructors

        public int? ContactId { get { return contactId; } set { contactId = value; } }

        public int? PersonId { get { return personId; } set { personId = value; } }


        /// <summary>Constructors</summary>
        public SyncsotaskNewContactsTuple() { }

		/// <summary>
		/// Because both values start at 0, a default tuple cannot be told apart from one holding
		/// real zero ids by checking HasValue.
		/// </summary>
		public static SyncsotaskNewContactsTuple GetDefault()
        {
            return new SyncsotaskNewContactsTuple {
				contactId = 0,
				personId = 0
            };
        }
        #endregion Constructors
	}
}
