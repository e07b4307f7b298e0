/*
 * Runs schema and utility statements against a single connection that the caller supplies and
 * keeps open. GenerateTableDefinitions turns column descriptors into "name TYPE" strings. Those
 * strings are then passed to InitializeTable to create a table, for example subject String becomes
 * "subject TEXT". The remaining methods create indexes, check whether a table exists, and read the
 * last inserted row id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;

namespace CalbeNia.Journalling.Providers.SQLite
{
    public class SQLiteQueryHelper
    {
        private SQLiteConnection connection;
        /// <summary>
        /// Created lazily on the first GetLastInsertId call, then reused.
        /// </summary>
        private SQLiteCommand lastInsertIdCommand;

        public SQLiteQueryHelper(SQLiteConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Appends to the caller's list, so definitions the caller added earlier stay in front. An
        /// unmatched type leaves the definition without a declared type.
        /// </summary>
        public void GenerateTableDefinitions(List<string> definitions, JournalRecordColumnDescriptorCollection columns)
        {
            foreach (var column in columns)
            {
                var type = string.Empty;

                switch (column.Type)
                {
                    case JournalRecordColumnType.Binary:
                        type = "id" + " " + "BINARY";
                        break;
                    case JournalRecordColumnType.Integer:
                        type = "INTEGER";
                        break;
                    case JournalRecordColumnType.String:
                        type = "TEXT";
                        break;
                }

                definitions.Add(column.Name + " " + type);
            }
        }

        /// <summary>
        /// last_insert_rowid is tracked per connection, so this must run on the same connection
        /// right after the insert it reports.
        /// </summary>
        public long GetLastInsertId()
        {
            if (lastInsertIdCommand == null)
                lastInsertIdCommand = new SQLiteCommand("SELECT last_insert_rowid()", this.connection);

            return (long)lastInsertIdCommand.ExecuteScalar();
        }

        /// <summary>
        /// For name "journal" and definitions "id INTEGER", "subject TEXT", this runs "CREATE TABLE
        /// journal (id INTEGER, subject TEXT);". It either returns true or throws, for example when
        /// the table already exists.
        /// </summary>
        public bool InitializeTable(string name, params string[] definitions)
        {
            var builder = new StringBuilder();

            builder.Append("CREATE TABLE " + name + " (");

            var count = 0;

            foreach (var def in definitions)
            {
                if (count++ > 0)
                    builder.Append(", ");

                builder.Append(def);
            }

            builder.Append(");");

            var command = new SQLiteCommand(this.connection);

            command.CommandText = builder.ToString();

            command.ExecuteNonQuery();

            return true;
        }

        public bool CreateIndex(string table, string column, bool unique)
        {
            var command = new SQLiteCommand(this.connection);

            // The index name is derived as idx_<table>_<column>, for example idx_journal_queue_id.
            // Running it twice for the same pair fails.
            command.CommandText = "CREATE " + (unique ? "UNIQUE " : "") + "INDEX idx_" + table + "_" + column + " ON " + table + " (" + column + ");";

            command.ExecuteNonQuery();

            return true;
        }

        public bool TableExists(string tableName)
        {
            var command = new SQLiteCommand(this.connection);

            command.CommandText = "SELECT 1 FROM sqlite_master WHERE type = 'table' AND name = ?;";
            command.Parameters.AddWithValue("name", tableName);

            // ExecuteScalar yields null when no row matches, so the null check must come before
            // the cast.
            var result = command.ExecuteScalar();

            return result != null && (long)result == 1;
        }
    }
}
