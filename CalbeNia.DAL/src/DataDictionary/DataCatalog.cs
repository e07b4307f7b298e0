using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Text;

namespace CalbeNia.DAL.DataDictionary
{
    /// <summary>
    /// The data dictionary: tables with their columns and named query templates.
    /// </summary>
    /// <remarks>
    /// Loaded from a plain text file:
    /// <code>
    /// # comment
    /// table appointment
    ///   appointment_id Int, contact_id Int null
    /// query SelectOne appointment_id
    ///   SELECT appointment_id, contact_id FROM @SCHEMA@.appointment WHERE appointment_id = ?
    /// query SelectCount@7 @associateId:Int
    ///   SELECT ...
    /// </code>
    /// Before the first query of a table the lines hold its columns, separated by commas: the name,
    /// the <see cref="OdbcType"/> and "null" when it is nullable. A table named again later gets
    /// more queries. A query line holds the name, an optional "@version", and
    /// its parameters in the order of the ? markers: a column name of the table, "@name:OdbcType",
    /// or "*n" for the columns of the table from the n-th (0 when n is left out) to the last.
    /// The lines after it, up to the next query or table, are its template.
    /// </remarks>
    public class DataCatalog
    {
        private List<DataTable> tables = new List<DataTable>();

        public List<DataTable> Tables
        {
            get { return tables; }
        }

        /// <summary>
        /// Gets the table with the given name (case-insensitive), or null.
        /// </summary>
        public DataTable GetTable(string name)
        {
            return tables.Find(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public static DataCatalog Load(string filename)
        {
            using (StreamReader reader = new StreamReader(filename))
                return Load(reader);
        }

        public static DataCatalog Load(TextReader reader)
        {
            DataCatalog catalog = new DataCatalog();
            DataTable table = null;
            DataQuery query = null;
            StringBuilder text = null;
            string line;
            int number = 0;

            while ((line = reader.ReadLine()) != null)
            {
                number++;
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#"))
                    continue;

                string[] words = trimmed.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

                if (words[0] == "table" || words[0] == "query")
                {
                    if (query != null)
                        query.QueryTemplate = text.ToString();
                    query = null;
                }

                if (words[0] == "table")
                {
                    table = catalog.GetTable(words[1]);
                    if (table == null)
                        catalog.tables.Add(table = new DataTable(words[1]));
                }
                else if (table == null)
                    throw new FormatException("Line " + number + ": table expected");
                else if (words[0] == "query")
                {
                    query = new DataQuery();
                    string[] name = words[1].Split('@');
                    query.Name = name[0];
                    query.Version = name.Length > 1 ? name[1] : null;
                    for (int i = 2; i < words.Length; i++)
                    {
                        if (words[i].StartsWith("*"))
                        {
                            int first = words[i].Length > 1 ? int.Parse(words[i].Substring(1)) : 0;
                            for (int c = first; c < table.Columns.Count; c++)
                                query.Parameters.Add(ParseParameter(table, table.Columns[c].Name, number));
                        }
                        else
                            query.Parameters.Add(ParseParameter(table, words[i], number));
                    }
                    table.Queries.Add(query);
                    text = new StringBuilder();
                }
                else if (query != null)
                {
                    if (text.Length > 0)
                        text.Append('\n');
                    text.Append(trimmed);
                }
                else
                {
                    foreach (string spec in trimmed.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        words = spec.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        DataColumn column = new DataColumn();
                        column.Table = table;
                        column.Index = table.Columns.Count;
                        column.Name = words[0];
                        column.TypeProvider = (int)ParseType(words.Length > 1 ? words[1] : null, number);
                        column.Nullable = words.Length > 2 && words[2] == "null";
                        table.Columns.Add(column);
                    }
                }
            }

            if (query != null)
                query.QueryTemplate = text.ToString();

            return catalog;
        }

        private static DataQueryParameter ParseParameter(DataTable table, string word, int number)
        {
            DataQueryParameter parameter = new DataQueryParameter();

            if (word.StartsWith("@"))
            {
                string[] parts = word.Split(':');
                parameter.Name = parts[0];
                parameter.TypeProvider = (int)ParseType(parts.Length > 1 ? parts[1] : null, number);
                return parameter;
            }

            parameter.Column = table.GetColumn(word);
            if (parameter.Column == null)
                throw new FormatException("Line " + number + ": unknown column " + word + " in " + table.Name);
            parameter.Name = "@" + word;
            parameter.TypeProvider = parameter.Column.TypeProvider;
            return parameter;
        }

        private static OdbcType ParseType(string name, int number)
        {
            OdbcType type;
            if (name == null || !Enum.TryParse(name, out type))
                throw new FormatException("Line " + number + ": unknown type " + name);
            return type;
        }
    }
}
