/*
 * Base for a journal source: a SourceId, a record descriptor that starts with no columns, and two
 * slots for provider data. Subclasses grow the descriptor with Extend, which appends columns in
 * call order, or replace it with Initialize, and they supply Deserialize.
 */
namespace CalbeNia.Journalling
{
    public abstract class JournalSource : IJournalSource
    {
        public abstract string SourceId { get; }

        /// <summary>
        /// Kept for the provider; nothing in this class reads ProviderSourceId or
        /// ProviderDescriptor.
        /// </summary>
        public object ProviderSourceId
        {
            get { return providerSourceId; }
            set { providerSourceId = value; }
        }

        public object ProviderDescriptor
        {
            get { return providerDescriptor; }
            set { providerDescriptor = value; }
        }

        public JournalRecordDescriptor RecordDescriptor
        {
            get { return recordDescriptor; }
            set { recordDescriptor = value; }
        }

        protected JournalRecordDescriptor recordDescriptor;

        protected object providerSourceId;
        protected object providerDescriptor;

        public JournalSource()
        {
            this.Initialize(JournalRecordDescriptor.Build(new JournalRecordColumnDescriptor[0]));
        }

        protected void Initialize(JournalRecordDescriptor recordDescriptor)
        {
            this.recordDescriptor = recordDescriptor;
        }

        /// <summary>
        /// Appends to the current descriptor's column list, so new columns take the positions after
        /// any added earlier.
        /// </summary>
        protected void Extend(params JournalRecordColumnDescriptor[] columns)
        {
            foreach (JournalRecordColumnDescriptor column in columns)
            {
                recordDescriptor.Columns.Add(column);
            }
        }

        public abstract object Deserialize(JournalRecord record);
    }
}
