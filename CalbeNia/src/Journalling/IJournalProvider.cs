using System.Collections.Generic;
using System.Linq;
using CalbeNia.Aspect;

namespace CalbeNia.Journalling
{
    /// <summary>
    /// Provides methods to create persistent logs and queries on these logs.
    /// </summary>
    public interface IJournalProvider
    {
        /// <summary>
        /// Initializes this provider with a descriptor for the records.
        /// </summary>
        /// <param name="statusRecordDescriptor">Descriptor for the repository-defined records (i.e. queue</param>
        void Initialize(JournalRecordDescriptor statusRecordDescriptor);

        /// <summary>
        /// Registers the given source with this provider.
        /// </summary>
        /// <param name="source">Source to register.</param>
        void RegisterSource(IJournalSource source);

        /// <summary>
        /// Adds a record to the log.
        /// </summary>
        /// <param name="record">Record to add.</param>
        void AddRecord(JournalRecord record);

        /// <summary>
        /// Updates a record by storing all non-null columns (and the record status).
        /// </summary>
        /// <param name="record">Record to update.</param>
        void UpdateRecord(JournalRecord record);

        /// <summary>
        /// Updates a record's status in the journal entry.
        /// </summary>
        /// <param name="recordId">Record to update.</param>
        /// <param name="status">Status to update.</param>
        void UpdateRecordStatus(long recordId, JournalRecordStatus status);

        /// <summary>
        /// Deletes a record.
        /// </summary>
        /// <param name="record">Record to delete.</param>
        void DeleteRecord(JournalRecord record);

        /// <summary>
        /// Reads all records from the log.
        /// </summary>
        /// <returns>A list of all records in the log.</returns>
        List<JournalRecord> ReadRecords();

        /// <summary>
        /// Searches the log for a record, using a query.
        /// </summary>
        /// <param name="query">The query to use for filtering results.</param>
        /// <returns>A matching record.</returns>
        JournalRecord FindRecord(JournalQuery query);

        /// <summary>
        /// Searches the log for records, using a query.
        /// </summary>
        /// <param name="query">The query to use for filtering results.</param>
        /// <returns>A list of matching records.</returns>
        List<JournalRecord> FindRecords(JournalQuery query);
    }
}
