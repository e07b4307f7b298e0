/*
 * A journal source with the id "lotusnotes" that keeps the LotusNotesDataAgent given at
 * construction and creates LotusNotesMessageWorkItem instances. Its constructor extends the base
 * with that work item's exchange journal descriptors.
 */
using CalbeNia.Journalling;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;


namespace LorvoNo.Connector.Lotus.Notes
{    
    public class LotusNotesWorkItemJournalSource : MessageWorkItemJournalSource
    {
        private LotusNotesDataAgent agent;
        public override string SourceId
        {
            get
            {
                return "lotusnotes";
            }
        }

        public LotusNotesDataAgent Agent { 
            get {
                return agent;
        } }

        public LotusNotesWorkItemJournalSource(LotusNotesDataAgent agent)
        {

            this.agent = agent;
            Extend(LotusNotesMessageWorkItem.GetExchangeJournalDescriptors());
        }

        public override IMessageWorkItem CreateWorkItem()
        {
            return new LotusNotesMessageWorkItem();
        }
    }
}
