namespace LorvoNo.Connector.Agents.SuperOffice.Backend.SynchronizerState
{
    /// <summary>
    /// SynchronizerState keeps track of what is new or what was added or edited within a synchronization object.
    /// </summary>
    public abstract class SynchronizerState: ISynchronizerState
    {
        /// <summary>
        /// Shared synchronization fields that link a local record to its external counterpart.
        /// </summary>
        int? associateId;
        public int? AssociateId
        {
            get { return associateId; }
            set { associateId = value; }
        }

        string externalId;
        public string ExternalId
        {
            get { return externalId; }
            set { externalId = value; }
        }

        string externalInstanceId;
        public string ExternalInstanceId
        {
            get { return externalInstanceId; }
            set { externalInstanceId = value; }
        }

        /// <summary>
        /// MessageHash holds a hash of the message content for the record.
        /// </summary>
        string messageHash;
        public string MessageHash
        {
            get { return messageHash; }
            set { messageHash = value; }
        }



    }
}
