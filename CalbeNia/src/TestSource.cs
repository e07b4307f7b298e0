/*
 * Sample journal source that declares three columns and writes two records through a
 * JournalManager. One record has status 42 and the other has no status. Every value array must
 * follow the declared column order: integer, string, then binary.
 */
using System;
using CalbeNia.Journalling;

namespace CalbeNia
{
    public class TestSource : JournalSource
    {
        public override string SourceId
        {
            get { return "test_source"; }
        }

        public TestSource()
        {
            // This order fixes the position of each value in the record arrays built below.
            this.Extend(
                JournalRecordColumnDescriptor.Build("queue_id", JournalRecordColumnType.Integer),
                JournalRecordColumnDescriptor.Build("subject", JournalRecordColumnType.String),       
                JournalRecordColumnDescriptor.Build("entry_id", JournalRecordColumnType.Binary)
            );
        }

        /// <summary>
        /// The record with a status is added first, then the one without.
        /// </summary>
        public void Pump(JournalManager journal)
        {
            journal.AddRecord(CreateRecord());
            journal.AddRecord(CreateStatelessRecord());
        }

        /// <summary>
        /// A test record has no model of its own: it reads back as a reader over its values.
        /// </summary>
        public override object Deserialize(JournalRecord record)
        {
            return new JournalRecordReader(record);
        }

        private JournalRecord CreateRecord()
        {
            // The int 0 fills queue_id, the string fills subject and the bytes fill entry_id.
            return JournalRecord.Build(this, JournalRecordStatus.Build(42), new object[] { 0, "Test onderwerk", new byte[] { 1, 2, 3, 4 } });
        }

        private JournalRecord CreateStatelessRecord()
        {
            return JournalRecord.Build(this, new object[] { 0, "Test onderwerk", new byte[] { 1, 2, 3, 4 } });
        }
    }
}
