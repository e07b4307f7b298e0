/*
 * Fronts journal storage by holding a provider and the list of registered sources, and forwards
 * record reads, writes and queries to the provider. The parameterless constructor uses a null
 * provider and the filename constructor an SQLite-backed one; Provider can also be replaced later.
 * Set StatusRecordDescriptor before Initialize, since Initialize hands over its value at that
 * moment.
 */
using System.Collections.Generic;
using CalbeNia.Journalling.Binding;

namespace CalbeNia.Journalling
{
    public class JournalManager
    {
        private IJournalProvider provider;

        public JournalRecordDescriptor StatusRecordDescriptor
        {
            get { return statusRecordDescriptor; }
            set { statusRecordDescriptor = value; }
        }

        private JournalRecordDescriptor statusRecordDescriptor;

        public IJournalProvider Provider
        {
            get { return provider; }
            set { provider = value; }
        }

        public List<IJournalSource> Sources
        {
            get { return sources; }
        }

        /// <summary>
        /// Holds sources in registration order; Sources returns this list itself, so changes made
        /// through it bypass the provider.
        /// </summary>
        private List<IJournalSource> sources = new List<IJournalSource>();

        public JournalManager()
        {
            provider = new Providers.Null.NullJournalProvider();
        }

        public JournalManager(string filename)
        {
            // The provider is given this manager along with the file name.
            provider = new Providers.SQLite.SQLiteJournalProvider(this, filename);
        }

        public void Initialize()
        {
            provider.Initialize(statusRecordDescriptor);
        }

        /// <summary>
        /// The provider registers the source first; if that throws, the source is not added to
        /// Sources.
        /// </summary>
        public void RegisterSource(IJournalSource journalSource)
        {
            provider.RegisterSource(journalSource);
            sources.Add(journalSource);
        }

        public void AddRecord(JournalRecord record)
        {
            provider.AddRecord(record);
        }

        public void UpdateRecord(JournalRecord record)
        {
            provider.UpdateRecord(record);
        }

        public void UpdateRecordStatus(long recordId, JournalRecordStatus status)
        {
            provider.UpdateRecordStatus(recordId, status);
        }

        public void DeleteRecord(JournalRecord record)
        {
            provider.DeleteRecord(record);
        }

        public List<JournalRecord> ReadRecords()
        {
            return provider.ReadRecords();
        }

        public IEnumerable<JournalRecord> ReadRecords(IJournalSource source)
        {
            yield break;
        }

        public JournalRecord FindRecord(JournalQuery query)
        {
            return provider.FindRecord(query);
        }
        public List<JournalRecord> FindRecords(JournalQuery query)
        {
            return provider.FindRecords(query);

        }
    }
}
