/*
 * Holds a single nullable RecurrenceRuleId over the inherited field, with GetDefault returning an
 * instance whose id is 0 instead of null.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>Business model for SyncsotaskRecurrenceRuleTuple</summary>
    public class SyncsotaskRecurrenceRuleTuple : SyncsotaskRecurrenceRuleTupleTransferObject
    {
        #region Constructors

        public int? RecurrenceRuleId { get { return recurrenceRuleId; } set { recurrenceRuleId = value; } }


        /// <summary>Constructors</summary>
        public SyncsotaskRecurrenceRuleTuple() { }

		/// <summary>
		/// Use GetDefault when a non-null id is needed; the plain constructor does not assign the
		/// field itself.
		/// </summary>
		public static SyncsotaskRecurrenceRuleTuple GetDefault()
        {
            return new SyncsotaskRecurrenceRuleTuple {
				recurrenceRuleId = 0
            };
        }
        #endregion Constructors
	}
}
