namespace CalbeNia.Journalling
{
    public interface IJournalFormatter
    {
        /// <summary>
        /// Describes the columns this formatter produces.
        /// </summary>
        JournalRecordDescriptor GetRecordDescriptor();

        /// <summary>
        /// Serializes the transaction to a serialized, DB-compatible format.
        /// </summary>
        void Serialize();
    }
}
