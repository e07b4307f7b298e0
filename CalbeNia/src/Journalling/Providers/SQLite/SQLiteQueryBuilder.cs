/*
 * Builds the SQL text pieces and parameter types that the SQLite journal provider uses. Every list
 * helper puts the caller's prefix fields first and the descriptor's columns after them, in
 * collection order. The column list, the "?" marker list and the "name = ?" assignment list
 * therefore line up position by position. For example, prefix fields "id" and "status" with
 * columns queue_id and subject give "(id, status, queue_id, subject)" and "(?, ?, ?, ?)".
 * Parameters bound to these statements must be supplied in that same order.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data;

namespace CalbeNia.Journalling.Providers.SQLite
{
    public static class SQLiteQueryBuilder
    {
        public static string GetFieldDefinitionsDirect(JournalRecordColumnDescriptorCollection columns, params string[] prefixField)
        {
            var clause = new StringBuilder();
            var count = 0;

            foreach (var prefix in prefixField)
            {
                // One counter is shared by both loops, so a separator goes before every item
                // except the very first. This holds even when there are no prefix fields.
                if(count++ > 0)
                    clause.Append(", ");

                clause.Append(prefix);
            }

            foreach (var column in columns)
            {
                if (count++ > 0)
                    clause.Append(", ");

                clause.Append(column.Name);
            }

            return clause.ToString();
        }

        public static string GetFieldDefinitions(JournalRecordColumnDescriptorCollection columns, params string[] prefixField)
        {
            // The parenthesised form fits an INSERT column list. The direct form suits a SELECT
            // field list.
            return "(" + GetFieldDefinitionsDirect(columns, prefixField) + ")";
        }

        /// <summary>
        /// prefixCount must equal the number of prefix fields given to GetFieldDefinitions, or the
        /// "?" markers will not match the column list.
        /// </summary>
        public static string GetFieldMarkers(JournalRecordColumnDescriptorCollection columns, int prefixCount)
        {
            var clause = new StringBuilder();

            clause.Append("(");

            var column = 0;

            for (var i = 0; i < prefixCount; i++)
            {
                if(column++ > 0)
                    clause.Append(", ");

                clause.Append("?");
            }

            for (int i = 0; i < columns.Count; i++)
            {
                if(column++ > 0)
                    clause.Append(", ");

                clause.Append("?");
            }

            clause.Append(")");

            return clause.ToString();
        }

        /// <summary>
        /// Produces an unparenthesised "a = ?, b = ?" list for an UPDATE SET clause, in the same
        /// prefix-then-columns order.
        /// </summary>
        public static string GetUpdateFieldMarkers(JournalRecordColumnDescriptorCollection columns, params string[] prefixFields)
        {
            var clause = new StringBuilder();
            var count = 0;

            foreach (var prefix in prefixFields)
            {
                if (count++ > 0)
                    clause.Append(", ");

                clause.Append(prefix + " = ?");
            }

            foreach (var column in columns)
            {
                if (count++ > 0)
                    clause.Append(", ");

                clause.Append(column.Name + " = ?");
            }

            return clause.ToString();
        }

        /// <summary>
        /// Adds one typed, valueless parameter per descriptor column, named after the column.
        /// Prefix fields get no parameter here.
        /// </summary>
        public static void BuildInsertParameters(SQLiteCommand command, JournalRecordColumnDescriptorCollection columns)
        {
            foreach (var column in columns)
                command.Parameters.Add(column.Name, TranslateColumnType(column.Type));
        }

        /// <summary>
        /// Integer columns widen to 64-bit. An enum value outside the three known cases falls back
        /// to Object.
        /// </summary>
        public static DbType TranslateColumnType(JournalRecordColumnType type)
        {
            switch (type)
            {
                case JournalRecordColumnType.Binary:
                    return DbType.Binary;

                case JournalRecordColumnType.Integer:
                    return DbType.Int64;

                case JournalRecordColumnType.String:
                    return DbType.String;

                default:
                    return DbType.Object;
            }
        }

        /// <summary>
        /// Both int and long map to Int64, so a boxed int value binds like a long. Any unlisted
        /// type becomes Object.
        /// </summary>
        public static DbType TranslateColumnType(Type type)
        {
            if (type.Equals(typeof(int)))
                return DbType.Int64;

            if (type.Equals(typeof(long)))
                return DbType.Int64;

            if (type.Equals(typeof(string)))
                return DbType.String;

            if (type.Equals(typeof(byte[])))
                return DbType.Binary;

            return DbType.Object;
        }
    }
}
