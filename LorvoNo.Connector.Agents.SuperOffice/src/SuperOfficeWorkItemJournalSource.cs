using CalbeNia.Journalling;


namespace LorvoNo.Connector.Agents.SuperOffice
{
    /// <summary>
    /// Represents a source of journal records.
    /// Journal records are the serialized state of workitems.
    /// </summary>
    public class SuperOfficeWorkItemJournalSource : MessageWorkItemJournalSource
    {
        private DataAgent agent;



        /// <summary>
        /// Returns an identifier describing the recordsource.
        /// </summary>
        public override string SourceId { get { return "superoffice"; } }


        public DataAgent Agent { get { return agent; } }

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="agent"></param>
        public SuperOfficeWorkItemJournalSource(DataAgent agent)
        {
            this.agent = agent;
            // Registers the work item's own columns after the base columns so that records line up
            // with SuperOfficeWorkItem.Serialize.
            Extend(SuperOfficeWorkItem.GetSuperOfficeJournalDescriptors());
        }


        public override IMessageWorkItem CreateWorkItem()
        {
            // Returns an empty item that Deserialize then fills from the record.
            return new SuperOfficeWorkItem();
        }

    }
}
