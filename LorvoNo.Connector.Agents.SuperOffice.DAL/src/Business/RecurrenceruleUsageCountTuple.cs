/*
 * Wraps one integer, UsageCount, from RecurrenceruleUsageCountTupleTransferObject, with GetDefault
 * returning 0.
 */
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class RecurrenceruleUsageCountTuple : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.RecurrenceruleUsageCountTupleTransferObject
    {
        /// <summary>
        /// A plain int, stored and returned unchanged; negative values are not rejected.
        /// </summary>
        public int UsageCount
        {
            get
            {
                return this.usageCount;
            }
            set
            {
                this.usageCount = value;
            }
        }
    
        public static RecurrenceruleUsageCountTuple GetDefault()
        {
            return new RecurrenceruleUsageCountTuple
            {
                usageCount = default(int), 
            };
        }
    }
}
