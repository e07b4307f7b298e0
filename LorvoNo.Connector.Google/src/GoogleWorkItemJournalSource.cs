/*
 * Registers the Google work item's journal columns under the source id "google". It creates empty
 * GoogleMessageWorkItem instances for the journal to fill through Deserialize. It also exposes the
 * agent that Deserialize attaches to each item.
 */
using CalbeNia.Journalling;
using Google.Apis.Authentication.OAuth2;
namespace LorvoNo.Connector.Google
{
    public class GoogleWorkItemJournalSource : MessageWorkItemJournalSource
    {
        private GoogleDataAgent agent;

        public override string SourceId
        {
            get { return "google"; }
        }

        public GoogleDataAgent Agent
        {
            get { return agent; }
        }

        public GoogleWorkItemJournalSource(GoogleDataAgent agent)
        {
            this.agent = agent;

            // Adds the five Google columns, which must stay in the order that Serialize writes
            // them.
            Extend(GoogleMessageWorkItem.GetExchangeJournalDescriptors());
        }

        public override LorvoNo.Connector.IMessageWorkItem CreateWorkItem()
        {
            return new GoogleMessageWorkItem();
        }
    }
}
