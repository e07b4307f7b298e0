/*
 * Carries one optional recurrence rule id from SyncsoappRecurrenceRuleTupleTransferObject, with
 * GetDefault giving a present 0.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class SyncsoappRecurrenceRuleTuple : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SyncsoappRecurrenceRuleTupleTransferObject
    {
        /// <summary>
        /// int? here, while Recurrencerule.RecurrenceRuleId is int. A null must be handled before
        /// the value is used as that key.
        /// </summary>
        public Nullable<int> RecurrenceRuleId
        {
            get
            {
                return this.recurrenceRuleId;
            }
            set
            {
                this.recurrenceRuleId = value;
            }
        }
    
        public static SyncsoappRecurrenceRuleTuple GetDefault()
        {
            return new SyncsoappRecurrenceRuleTuple
            {
                recurrenceRuleId = new Nullable<int>(0), 
            };
        }
    }
}
