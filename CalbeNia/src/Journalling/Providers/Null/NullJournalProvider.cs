/*
 * Implements IJournalProvider with no storage: writes and registration do nothing, and reads
 * return empty results, so a JournalManager without a file still has a provider to call.
 */
using System.Collections.Generic;

namespace CalbeNia.Journalling.Providers.Null
{
    /// <summary>
    /// A journal that keeps nothing: writes are dropped and reads find no record.
    /// </summary>
    public class NullJournalProvider : IJournalProvider
    {
        public void Initialize(JournalRecordDescriptor statusRecordDescriptor)
        {
        }

        public void RegisterSource(IJournalSource source)
        {
        }

        public void AddRecord(JournalRecord record)
        {
        }

        public void UpdateRecord(JournalRecord record)
        {
        }

        public void UpdateRecordStatus(long recordId, JournalRecordStatus status)
        {
        }

        public void DeleteRecord(JournalRecord record)
        {
        }

        public List<JournalRecord> ReadRecords()
        {
            // A new empty list is returned on each call, so a caller that adds to it changes
            // nothing here.
            return new List<JournalRecord>();
        }

        public JournalRecord FindRecord(JournalQuery query)
        {
            // No record is ever found.
            return null;
        }

        public List<JournalRecord> FindRecords(JournalQuery query)
        {
            return new List<JournalRecord>();
        }
    }
}
