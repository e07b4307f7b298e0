/*
 * Exercises JournalManager over a temporary .db3 file that each test instance creates in its
 * constructor and deletes in Dispose. Records are added through a TestSource or a
 * JournalRecordBindedSource. They are found with JournalQuery expressions built from field
 * comparisons joined by |, & and &&, with placeholders filled by name or taken from a lambda. One
 * test reopens the file with a second manager to check that stored text reads back unchanged.
 */
using System;
using System.IO;
using System.Linq;
using CalbeNia;
using CalbeNia.Journalling;
using CalbeNia.Journalling.Binding;
using Xunit;

namespace LorvoNo.Connector.Tests
{
    public class JournalTests : IDisposable
    {
        /// <summary>
        /// Properties marked JournalRecordBinded become journal fields; JournalRecordId receives
        /// the record id on deserialization.
        /// </summary>
        public class Contact : IJournalRecordBindable
        {
            public long JournalRecordId { get; set; }
            [JournalRecordBinded] public string Name { get; set; }
            [JournalRecordBinded] public int Visits { get; set; }
            [JournalRecordBinded] public DateTime Seen { get; set; }
        }

        /// <summary>
        /// A Guid name gives each test instance its own file.
        /// </summary>
        private string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3");
        private JournalManager journal;

        public JournalTests()
        {
            journal = new JournalManager(file);
            journal.Initialize();
        }

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void QueryFindsRecordsByFieldValues()
        {
            var source = new TestSource();
            journal.RegisterSource(source);
            // Pump adds the source's own records; the later counts show two of them, both outside
            // the Other record.
            source.Pump(journal);
            // The values follow the source's field order: queue_id, subject, then a byte payload.
            var other = JournalRecord.Build(source, new object[] { 7L, "Other", new byte[] { 9 } });
            journal.AddRecord(other);

            var found = journal.FindRecords(new JournalQuery(source, JournalQuery.Field("subject") == "Other"));
            Assert.Equal(other.RecordId, found.Single().RecordId);
            Assert.Equal(new byte[] { 9 }, found[0].Values[2]);

            // No source is given; Other, with queue_id 7, is expected as the record found, and no
            // record has the subject None.
            Assert.Equal(other.RecordId, journal.FindRecord(new JournalQuery(JournalQuery.Field("queue_id") > 3 | JournalQuery.Field("subject") == "None")).RecordId);

            var named = new JournalQuery(source, JournalQuery.Field("subject") == JournalQuery.PlaceHolder<string>("subject") && JournalQuery.Field("queue_id") != 7);
            // The placeholder is filled by name before the query runs.
            named.Parameters["subject"] = "Test onderwerk";
            Assert.Equal(2, journal.FindRecords(named).Count);

            // Null entries leave those fields as stored, so queue_id is still 7 after the update.
            other.Values = new object[] { null, "Changed", null };
            journal.UpdateRecord(other);
            var changed = journal.FindRecord(new JournalQuery(source, JournalQuery.Field("subject") == "Changed"));
            Assert.Equal(7L, changed.Values[0]);

            journal.DeleteRecord(other);
            // The deleted record is no longer found by id, and the two pumped records remain.
            Assert.Null(journal.FindRecord(new JournalQuery(source, JournalQuery.Field("id") == other.RecordId)));
            Assert.Equal(2, journal.ReadRecords().Count);
        }

        [Fact]
        public void TextThatLooksLikeANumberReadsBackUnchangedAfterReopening()
        {
            // Leading zeros, a decimal, a number too big for a long and a long digit string must
            // all stay text.
            var values = new[] { "007", "12.50", "109876543210987654321", "4057414954494e4740" };
            var source = new TestSource();
            journal.RegisterSource(source);
            foreach (var value in values)
                journal.AddRecord(JournalRecord.Build(source, new object[] { 1L, value, new byte[] { 1 } }));

            // A second manager on the same file reads back what the first wrote, in the order it
            // was added.
            var reopened = new JournalManager(file);
            reopened.Initialize();
            reopened.RegisterSource(new TestSource());
            Assert.Equal(values, reopened.ReadRecords().Select(r => r.Values[1]));
        }

        [Fact]
        public void BoundModelsAreFoundByTypedFieldsAndReadBack()
        {
            var source = new JournalRecordBindedSource<Contact>("contacts");
            journal.RegisterSource(source);
            var seen = new DateTime(2020, 5, 1);
            journal.AddRecord(source.Serialize(new Contact { Name = "Ann", Visits = 3, Seen = seen }).ToRecord());
            journal.AddRecord(source.Serialize(new Contact { Name = "Bob", Visits = 1, Seen = seen }).ToRecord());

            var since = seen.AddDays(-1);
            // The placeholder takes since from the lambda, one day before seen, so Seen > since
            // holds for both records and Visits >= 2 leaves only Ann.
            var record = journal.FindRecord(new JournalQuery(source,
                JournalQuery.Field<Contact>(c => c.Visits) >= 2 & JournalQuery.Field<Contact>(c => c.Seen) > JournalQuery.PlaceHolder(() => since)));
            var contact = source.DeserializeModel(record);

            Assert.Equal("Ann", contact.Name);
            Assert.Equal(3, contact.Visits);
            Assert.Equal(seen, contact.Seen);
            // Deserializing also fills JournalRecordId with the found record's id.
            Assert.Equal(record.RecordId, contact.JournalRecordId);
        }
    }
}
