/*
 * Journal source registered under the id "exchange". It adds the Exchange columns to the base
 * descriptors and supplies empty ExchangeMessageWorkItem instances. Its agent is what
 * ExchangeMessageWorkItem.Deserialize uses to find user stores and the connection.
 */
using CalbeNia.Journalling;

namespace LorvoNo.Connector.Agents.Exchange
{
    public class ExchangeMessageWorkItemJournalSource : MessageWorkItemJournalSource
    {
        private DataAgent agent;

        public override string SourceId
        {
            get 
            {
                return "exchange";
            }
        }

        public DataAgent Agent
        {
            get
            {
                return agent;
            }
        }

        public ExchangeMessageWorkItemJournalSource(DataAgent agent)
        {
            this.agent = agent;
            // Must run in the constructor so records written by ExchangeMessageWorkItem.Serialize
            // have matching column descriptors.
            Extend(ExchangeMessageWorkItem.GetExchangeJournalDescriptors());
        }

        public override IMessageWorkItem CreateWorkItem()
        {
            return new ExchangeMessageWorkItem();
        }
    }
}
