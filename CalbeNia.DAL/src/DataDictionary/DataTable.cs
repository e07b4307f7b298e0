using System;
using System.Collections.Generic;

namespace CalbeNia.DAL.DataDictionary
{
    /// <summary>
    /// A table of the data dictionary, with its columns in model order and its named queries.
    /// </summary>
    public class DataTable
    {
        private string name;
        private List<DataColumn> columns = new List<DataColumn>();
        private List<DataQuery> queries = new List<DataQuery>();
        private HashSet<int> modelColumnsNotAvailableIndexes = new HashSet<int>();

        public DataTable(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public List<DataColumn> Columns
        {
            get { return columns; }
        }

        public List<DataQuery> Queries
        {
            get { return queries; }
        }

        /// <summary>
        /// Indexes of the model columns that the database lacks. The queries leave them out
        /// (<c>!!n:a:b:</c> markers) and their parameters are excluded.
        /// </summary>
        public HashSet<int> ModelColumnsNotAvailableIndexes
        {
            get { return modelColumnsNotAvailableIndexes; }
        }

        public DataColumn GetColumn(string columnName)
        {
            return columns.Find(c => string.Equals(c.Name, columnName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gets the query of the given name written for the given version, else the one written for
        /// every version; null when there is none.
        /// </summary>
        public DataQuery GetQuery(string queryName, string version)
        {
            DataQuery common = null;
            foreach (DataQuery query in queries)
            {
                if (query.Name != queryName)
                    continue;
                if (query.Version == null)
                    common = query;
                else if (query.Version == version)
                    return query;
            }
            return common;
        }

        /// <summary>
        /// Marks the model columns that are missing from the given set of database column names.
        /// </summary>
        public void SetAvailableColumns(ICollection<string> databaseColumns)
        {
            modelColumnsNotAvailableIndexes.Clear();
            foreach (DataColumn column in columns)
                if (!databaseColumns.Contains(column.Name.ToLowerInvariant()))
                    modelColumnsNotAvailableIndexes.Add(column.Index);
        }
    }

    /// <summary>
    /// A column of a data dictionary table.
    /// </summary>
    public class DataColumn
    {
        public DataTable Table { get; set; }

        /// <summary>Position in the model (the transfer object's value order).</summary>
        public int Index { get; set; }

        public string Name { get; set; }

        /// <summary>The provider type, an <see cref="System.Data.Odbc.OdbcType"/> value.</summary>
        public int TypeProvider { get; set; }

        public bool Nullable { get; set; }
    }

    /// <summary>
    /// A named query template of a table.
    /// </summary>
    public class DataQuery
    {
        private List<DataQueryParameter> parameters = new List<DataQueryParameter>();

        public string Name { get; set; }

        /// <summary>The version it is written for; null for every version.</summary>
        public string Version { get; set; }

        public string QueryTemplate { get; set; }

        public List<DataQueryParameter> Parameters
        {
            get { return parameters; }
        }
    }

    /// <summary>
    /// A positional parameter of a query, bound to a table column or typed on its own.
    /// </summary>
    public class DataQueryParameter
    {
        public string Name { get; set; }

        /// <summary>The column the parameter carries, or null.</summary>
        public DataColumn Column { get; set; }

        public int TypeProvider { get; set; }

        /// <summary>
        /// True when the parameter's column is missing from the database.
        /// </summary>
        public bool Excluded
        {
            get { return Column != null && Column.Table.ModelColumnsNotAvailableIndexes.Contains(Column.Index); }
        }
    }
}
