/*
 * Stores journal records in one SQLite file and turns JournalQuery trees into SQL. Initialize
 * opens the connection and creates any missing tables, so it must run before any other call.
 * RegisterSource must run for a source before its records are written or read, because it sets the
 * table name that the other methods look up. A record's row in journal_records and its row in the
 * source table share one id: AddRecord takes it from the first insert, and Select joins the two
 * rows on it. Every call that touches the connection holds syncRoot, so calls from several threads
 * run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace CalbeNia.Journalling.Providers.SQLite
{
    /// <summary>
    /// Keeps the journal in one SQLite file: journal_sources names the registered sources,
    /// journal_records holds every record's id, source and status columns, and each source has a
    /// table journal_source_&lt;n&gt; with the record's id and its own columns.
    /// </summary>
    public class SQLiteJournalProvider : IJournalProvider
    {
        private const string SourcesTable = "journal_sources";
        private const string RecordsTable = "journal_records";

        private JournalManager manager;
        private string filename;
        private SQLiteConnection connection;
        private SQLiteQueryHelper helper;
        /// <summary>
        /// The status columns from Initialize; they fix the layout of journal_records and the
        /// trailing values of each record read back.
        /// </summary>
        private JournalRecordColumnDescriptorCollection statusColumns = new JournalRecordColumnDescriptorCollection();
        /// <summary>
        /// Sources registered in this run, keyed by their row id in journal_sources; ReadRecords
        /// and queries without a source search only these.
        /// </summary>
        private Dictionary<long, IJournalSource> sources = new Dictionary<long, IJournalSource>();
        private object syncRoot = new object();

        public SQLiteJournalProvider(JournalManager manager, string filename)
        {
            this.manager = manager;
            this.filename = filename;
        }

        public void Initialize(JournalRecordDescriptor statusRecordDescriptor)
        {
            lock (syncRoot)
            {
                // A null descriptor leaves no status columns, so UpdateRecordStatus then does
                // nothing.
                if (statusRecordDescriptor != null)
                    statusColumns.AddRange(statusRecordDescriptor.Columns);

                connection = new SQLiteConnection("Data Source=" + filename);
                connection.Open();
                helper = new SQLiteQueryHelper(connection);

                if (!helper.TableExists(SourcesTable))
                {
                    helper.InitializeTable(SourcesTable, "id INTEGER PRIMARY KEY AUTOINCREMENT", "source_id TEXT");
                    helper.CreateIndex(SourcesTable, "source_id", true);
                }

                // Tables are created only when missing, so status columns given to a later
                // Initialize do not change an existing journal_records table.
                if (!helper.TableExists(RecordsTable))
                {
                    var definitions = new List<string> { "id INTEGER PRIMARY KEY AUTOINCREMENT", "source INTEGER" };
                    helper.GenerateTableDefinitions(definitions, statusColumns);
                    helper.InitializeTable(RecordsTable, definitions.ToArray());
                }
            }
        }

        public void RegisterSource(IJournalSource source)
        {
            lock (syncRoot)
            {
                // Looking the source up by its SourceId gives the same source the same row id, and
                // so the same table, each time it registers.
                var id = Command("SELECT id FROM " + SourcesTable + " WHERE source_id = ?", source.SourceId).ExecuteScalar();

                if (id == null)
                {
                    Command("INSERT INTO " + SourcesTable + " (source_id) VALUES (?)", source.SourceId).ExecuteNonQuery();
                    id = helper.GetLastInsertId();
                }

                // For example, a source stored as row 3 uses the table journal_source_3.
                var sourceId = Convert.ToInt64(id);
                var table = "journal_source_" + sourceId;

                // An existing table is reused as it stands; its columns are defined only when it
                // is created.
                if (!helper.TableExists(table))
                {
                    var definitions = new List<string> { "id INTEGER PRIMARY KEY" };
                    helper.GenerateTableDefinitions(definitions, source.RecordDescriptor.Columns);
                    helper.InitializeTable(table, definitions.ToArray());
                }

                // These values are set on the source itself. TableOf reads ProviderDescriptor
                // back, so any call for a source that skipped this step throws.
                source.ProviderSourceId = sourceId;
                source.ProviderDescriptor = table;
                sources[sourceId] = source;
            }
        }

        public void AddRecord(JournalRecord record)
        {
            lock (syncRoot)
            {
                // Both inserts run in one transaction, so a failure before Commit leaves neither
                // row behind.
                using (var transaction = connection.BeginTransaction())
                {
                    var insert = new SQLiteCommand(connection);
                    insert.CommandText = "INSERT INTO " + RecordsTable + " " + SQLiteQueryBuilder.GetFieldDefinitions(statusColumns, "source") +
                        " VALUES " + SQLiteQueryBuilder.GetFieldMarkers(statusColumns, 1);
                    // The source id is bound before the status values, to match the extra leading
                    // field "source" passed to GetFieldDefinitions.
                    insert.Parameters.AddWithValue("source", record.Source.ProviderSourceId);
                    // A record without a status writes DBNull into every status column.
                    AddValues(insert, statusColumns, record.Status == null ? new object[0] : record.Status.Values);
                    insert.ExecuteNonQuery();

                    // The new journal_records id becomes the record's id and, below, the primary
                    // key of its row in the source table.
                    record.RecordId = helper.GetLastInsertId();

                    var columns = record.Source.RecordDescriptor.Columns;
                    var sourceInsert = new SQLiteCommand(connection);
                    sourceInsert.CommandText = "INSERT INTO " + TableOf(record.Source) + " " + SQLiteQueryBuilder.GetFieldDefinitions(columns, "id") +
                        " VALUES " + SQLiteQueryBuilder.GetFieldMarkers(columns, 1);
                    sourceInsert.Parameters.AddWithValue("id", record.RecordId);
                    AddValues(sourceInsert, columns, record.Values);
                    sourceInsert.ExecuteNonQuery();

                    transaction.Commit();
                }
            }
        }

        public void UpdateRecord(JournalRecord record)
        {
            lock (syncRoot)
            {
                // Only the columns that the record gives a value for are written.
                var columns = new JournalRecordColumnDescriptorCollection();
                var values = new List<object>();
                var all = record.Source.RecordDescriptor.Columns;

                // For example, columns a, b and c with values 5, null and "x" produce a SET for a
                // and c only. A null value leaves the stored value as it was, and values beyond
                // the column count are ignored.
                for (var i = 0; i < all.Count && i < record.Values.Length; i++)
                {
                    if (record.Values[i] != null)
                    {
                        columns.Add(all[i]);
                        values.Add(record.Values[i]);
                    }
                }

                if (columns.Count > 0)
                {
                    var update = new SQLiteCommand(connection);
                    update.CommandText = "UPDATE " + TableOf(record.Source) + " SET " + SQLiteQueryBuilder.GetUpdateFieldMarkers(columns) + " WHERE id = ?";
                    AddValues(update, columns, values.ToArray());
                    // The id is bound last, to match the WHERE marker that follows the SET
                    // markers.
                    update.Parameters.AddWithValue("id", record.RecordId);
                    update.ExecuteNonQuery();
                }

                if (record.Status != null)
                {
                    // This is called while syncRoot is held; the lock is re-entrant on the same
                    // thread, so it does not block.
                    UpdateRecordStatus(record.RecordId, record.Status);
                }
            }
        }

        public void UpdateRecordStatus(long recordId, JournalRecordStatus status)
        {
            // Returns before taking the lock, and does nothing, when no status columns were
            // configured.
            if (statusColumns.Count == 0)
                return;

            lock (syncRoot)
            {
                var update = new SQLiteCommand(connection);
                update.CommandText = "UPDATE " + RecordsTable + " SET " + SQLiteQueryBuilder.GetUpdateFieldMarkers(statusColumns) + " WHERE id = ?";
                // Status values pair with statusColumns by position; missing or null values become
                // DBNull.
                AddValues(update, statusColumns, status.Values);
                update.Parameters.AddWithValue("id", recordId);
                update.ExecuteNonQuery();
            }
        }

        public void DeleteRecord(JournalRecord record)
        {
            lock (syncRoot)
            {
                using (var transaction = connection.BeginTransaction())
                {
                    // The source row is deleted first, then the journal_records row, both in one
                    // transaction.
                    Command("DELETE FROM " + TableOf(record.Source) + " WHERE id = ?", record.RecordId).ExecuteNonQuery();
                    Command("DELETE FROM " + RecordsTable + " WHERE id = ?", record.RecordId).ExecuteNonQuery();
                    transaction.Commit();
                }
            }
        }

        public List<JournalRecord> ReadRecords()
        {
            lock (syncRoot)
            {
                var records = new List<JournalRecord>();

                foreach (var source in sources.Values)
                {
                    // Passing no expression selects every row of the source.
                    records.AddRange(Select(source, null));
                }

                // Records come back in the order they were first added, whatever their source.
                return records.OrderBy(record => record.RecordId).ToList();
            }
        }

        public JournalRecord FindRecord(JournalQuery query)
        {
            // Results are sorted by id, so this returns the matching record with the lowest id, or
            // null.
            return FindRecords(query).FirstOrDefault();
        }

        public List<JournalRecord> FindRecords(JournalQuery query)
        {
            lock (syncRoot)
            {
                var records = new List<JournalRecord>();
                // A query without a source searches every source registered in this run.
                var searched = query.Source != null ? new[] { query.Source } : sources.Values.ToArray();

                foreach (var source in searched)
                {
                    // A source that lacks one of the query's fields holds no match.
                    if (GetFieldNames(query.Expression).All(name => ColumnOf(source, name) != null))
                    {
                        records.AddRange(Select(source, query.Expression));
                    }
                }

                return records.OrderBy(record => record.RecordId).ToList();
            }
        }

        private List<JournalRecord> Select(IJournalSource source, JournalQueryExpression where)
        {
            var columns = source.RecordDescriptor.Columns;
            var select = new SQLiteCommand(connection);
            var sql = new StringBuilder("SELECT t.id");

            foreach (var column in columns)
                sql.Append(", t." + column.Name);
            foreach (var column in statusColumns)
                sql.Append(", r." + column.Name);

            // Columns come back as t.id, then the source columns, then the status columns. With 2
            // source columns and 1 status column, the ordinals are 0, 1 to 2, and 3. The inner
            // join returns only rows present in both tables.
            sql.Append(" FROM " + TableOf(source) + " t JOIN " + RecordsTable + " r ON r.id = t.id");

            // == and != build query nodes on an expression, so null is tested by reference.
            if (!ReferenceEquals(where, null))
                sql.Append(" WHERE " + Translate(source, where, select));

            select.CommandText = sql.ToString();

            var records = new List<JournalRecord>();

            using (var reader = select.ExecuteReader())
            {
                while (reader.Read())
                {
                    var values = new object[columns.Count];
                    // ReadValue turns DBNull into null; source values start at ordinal 1, right
                    // after the id.
                    for (var i = 0; i < values.Length; i++)
                        values[i] = ReadValue(reader, 1 + i);

                    var status = new object[statusColumns.Count];
                    for (var i = 0; i < status.Length; i++)
                        status[i] = ReadValue(reader, 1 + values.Length + i);

                    var record = JournalRecord.Build(source, JournalRecordStatus.Build(status), values);
                    record.RecordId = reader.GetInt64(0);
                    records.Add(record);
                }
            }

            return records;
        }

        /// <summary>
        /// Turns a query tree into a WHERE clause; every value becomes a "?" parameter, bound in
        /// the order the tree is read.
        /// </summary>
        private string Translate(IJournalSource source, JournalQueryExpression expression, SQLiteCommand command)
        {
            switch (expression.Operator)
            {
                case JournalQueryExpression.QueryOperator.Field:
                    return ColumnOf(source, expression.Field.FieldName);

                case JournalQueryExpression.QueryOperator.Parameter:
                    // Parameters are unnamed, so their binding order must match the order of the
                    // "?" markers in the text; translating Left before Right keeps the two in
                    // step.
                    command.Parameters.AddWithValue(null, ToDatabaseValue(expression.Parameter.Value));
                    return "?";
            }

            // A comparison with null tests for a missing value.
            if (IsNull(expression.Right) && (expression.Operator == JournalQueryExpression.QueryOperator.Equal || expression.Operator == JournalQueryExpression.QueryOperator.NotEqual))
            {
                // Only a null on the right is rewritten, and that side adds no parameter: Name ==
                // null on a source column gives (t.Name IS NULL).
                return "(" + Translate(source, expression.Left, command) +
                    (expression.Operator == JournalQueryExpression.QueryOperator.Equal ? " IS NULL)" : " IS NOT NULL)");
            }

            var left = Translate(source, expression.Left, command);
            var right = Translate(source, expression.Right, command);

            // For example, Level > 3 AND Name == null, on source columns, gives ((t.Level > ?) AND
            // (t.Name IS NULL)), with 3 as the only bound value.
            return "(" + left + " " + TranslateOperator(expression.Operator) + " " + right + ")";
        }

        private static bool IsNull(JournalQueryExpression expression)
        {
            return expression.Operator == JournalQueryExpression.QueryOperator.Parameter && expression.Parameter.Value == null;
        }

        private static string TranslateOperator(JournalQueryExpression.QueryOperator queryOperator)
        {
            switch (queryOperator)
            {
                case JournalQueryExpression.QueryOperator.Equal: return "=";
                case JournalQueryExpression.QueryOperator.NotEqual: return "<>";
                case JournalQueryExpression.QueryOperator.Larger: return ">";
                case JournalQueryExpression.QueryOperator.LargerOrEqual: return ">=";
                case JournalQueryExpression.QueryOperator.Smaller: return "<";
                case JournalQueryExpression.QueryOperator.SmallerOrEqual: return "<=";
                case JournalQueryExpression.QueryOperator.And: return "AND";
                case JournalQueryExpression.QueryOperator.Or: return "OR";
                // Field and Parameter return earlier in Translate; any other operator without a
                // mapping here throws.
                default: throw new NotSupportedException("Unsupported journal query operator: " + queryOperator);
            }
        }

        private static IEnumerable<string> GetFieldNames(JournalQueryExpression expression)
        {
            // Collects field names from the whole tree, depth first, so that FindRecords can skip
            // a source that lacks any of them.
            if (expression.Operator == JournalQueryExpression.QueryOperator.Field)
                yield return expression.Field.FieldName;

            if (expression.HasLeft)
                foreach (var name in GetFieldNames(expression.Left))
                    yield return name;

            if (expression.HasRight)
                foreach (var name in GetFieldNames(expression.Right))
                    yield return name;
        }

        /// <summary>
        /// The qualified column for a field name: the record id, a column of the source or a
        /// status column; null when there is none.
        /// </summary>
        private string ColumnOf(IJournalSource source, string name)
        {
            // The id is matched first, then source columns, which win over status columns of the
            // same name.
            if (name == "id")
                return "t.id";
            if (source.RecordDescriptor.Columns.Any(column => column.Name == name))
                return "t." + name;
            if (statusColumns.Any(column => column.Name == name))
                return "r." + name;
            return null;
        }

        private static object ToDatabaseValue(object value)
        {
            // Query values and stored values are converted the same way so that they compare
            // alike: a DateTime becomes its Ticks, and an enum or bool becomes a long, e.g. true
            // becomes 1.
            if (value is DateTime)
                return ((DateTime)value).Ticks;
            if (value is Enum || value is bool)
                return Convert.ToInt64(value);
            return value;
        }

        private static object ReadValue(SQLiteDataReader reader, int ordinal)
        {
            return reader.IsDBNull(ordinal) ? null : reader.GetValue(ordinal);
        }

        private static void AddValues(SQLiteCommand command, JournalRecordColumnDescriptorCollection columns, object[] values)
        {
            // Parameters already on the command, such as the source or id, are skipped; the loop
            // then fills the next columns.Count parameters in column order.
            var first = command.Parameters.Count;
            SQLiteQueryBuilder.BuildInsertParameters(command, columns);

            for (var i = 0; i < columns.Count; i++)
            {
                command.Parameters[first + i].Value = i < values.Length && values[i] != null ? ToDatabaseValue(values[i]) : DBNull.Value;
            }
        }

        private SQLiteCommand Command(string sql, params object[] values)
        {
            var command = new SQLiteCommand(sql, connection);
            // Each value becomes an unnamed parameter, bound to the next "?" in order.
            foreach (var value in values)
                command.Parameters.AddWithValue(null, value);
            return command;
        }

        private string TableOf(IJournalSource source)
        {
            if (source.ProviderDescriptor == null)
                throw new InvalidOperationException("Journal source is not registered: " + source.SourceId);
            // The descriptor holds the table name that RegisterSource set.
            return (string)source.ProviderDescriptor;
        }
    }
}
