/*
 * Holds one non-nullable UserCount over the inherited field, with GetDefault returning an instance
 * whose count is 0.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>Business model for SyncusersUserCountTuple</summary>
    public class SyncusersUserCountTuple : SyncusersUserCountTupleTransferObject
    {
        #region Constructors

        /// <summary>
        /// UserCount is a plain int, so unlike most values in these models it can never be null.
        /// </summary>
        public int UserCount { get { return userCount; } set { userCount = value; } }


        /// <summary>Constructors</summary>
        public SyncusersUserCountTuple() { }

		public static SyncusersUserCountTuple GetDefault()
        {
            return new SyncusersUserCountTuple {
				userCount = 0
            };
        }
        #endregion Constructors
	}
}
