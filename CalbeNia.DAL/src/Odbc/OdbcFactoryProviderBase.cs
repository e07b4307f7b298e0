using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using CalbeNia.DAL.DataDictionary;
using CalbeNia.DAL.Interface;

namespace CalbeNia.DAL.Odbc
{
    /// <summary>
    /// Holds the factories of one database, the data dictionary they read their queries from and
    /// the connection pool they share.
    /// </summary>
    /// <remarks>
    /// The derived provider creates its factories, hands them to <see cref="PreInitializeFactories"/>
    /// and loads the dictionary with <see cref="Initialize(string)"/>; <see cref="Open"/> then connects
    /// and initializes every factory.
    /// </remarks>
    public abstract class OdbcFactoryProviderBase : IFactoryProviderCommon
    {
        private List<IFactory> factories = new List<IFactory>();
        private DataCatalog catalog;
        private OdbcFactorySettings settings;
        private OdbcConnectionPool pool;
        private Dictionary<string, int> tableNumbers = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The data dictionary.
        /// </summary>
        public DataCatalog DataCatalog
        {
            get { return catalog; }
        }

        /// <summary>
        /// The shared connection pool; null before <see cref="Open"/>.
        /// </summary>
        public IConnectionPool ConnectionPool
        {
            get { return pool; }
        }

        /// <summary>
        /// Gets the factories of this provider.
        /// </summary>
        public abstract IEnumerable<IFactory> GetFactories();

        /// <summary>
        /// Registers the factories that <see cref="Open"/> initializes.
        /// </summary>
        protected void PreInitializeFactories(params IFactory[] list)
        {
            factories.AddRange(list);
        }

        /// <summary>
        /// Loads the data dictionary from a file.
        /// </summary>
        protected void Initialize(string filename)
        {
            catalog = DataCatalog.Load(filename);
        }

        /// <summary>
        /// Loads the data dictionary from a stream.
        /// </summary>
        protected void Initialize(StreamReader stream)
        {
            catalog = DataCatalog.Load(stream);
        }

        /// <summary>
        /// Connects with the given connection string and initializes the factories. The columns of
        /// each table are read from the database first: those the model has and the database lacks
        /// drop out of the queries. Throws when the database can't be reached.
        /// </summary>
        public void Open(string connectionString, OdbcFactorySettings settings)
        {
            using (OdbcConnection connection = new OdbcConnection(connectionString))
            {
                connection.Open();
                foreach (IFactory factory in factories)
                {
                    DataTable table = catalog.GetTable(factory.Table);
                    HashSet<string> columns = table == null ? null : ReadColumns(connection, settings.Schema, table.Name);
                    if (columns != null)
                        table.SetAvailableColumns(columns);
                }
            }

            pool = new OdbcConnectionPool(() =>
            {
                OdbcConnection connection = new OdbcConnection(connectionString);
                connection.Open();
                return connection;
            });

            this.settings = settings;
            settings.Pool = pool;
            settings.Catalog = catalog;

            foreach (IFactory factory in factories)
                ((IOdbcFactory)factory).InitializeFactory(settings);
        }

        /// <summary>
        /// Reads the column names of a table; null when the table is missing (it may be created
        /// later, with all its columns).
        /// </summary>
        private static HashSet<string> ReadColumns(OdbcConnection connection, string schema, string table)
        {
            HashSet<string> columns = new HashSet<string>();
            try
            {
                using (OdbcCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT * FROM " + (string.IsNullOrEmpty(schema) ? "" : schema + ".") + table + " WHERE 1 = 0";
                    using (OdbcDataReader reader = command.ExecuteReader())
                        for (int i = 0; i < reader.FieldCount; i++)
                            columns.Add(reader.GetName(i).ToLowerInvariant());
                }
            }
            catch (OdbcException)
            {
                return null;
            }
            return columns;
        }

        /// <summary>
        /// Gets the number of the table from its SelectPhysicalTableId query; 0 when it has none.
        /// </summary>
        public int GetTableNumber(IConnectionContext connection, string table)
        {
            lock (tableNumbers)
            {
                int number;
                if (tableNumbers.TryGetValue(table, out number))
                    return number;
            }

            DataTable dataTable = catalog.GetTable(table);
            if (dataTable == null || dataTable.GetQuery("SelectPhysicalTableId", settings.Version) == null)
                return 0;

            bool release = connection == null;
            if (release)
                connection = pool.AcquireShared();
            if (connection == null)
                return 0;

            try
            {
                OdbcCommandEx command = new OdbcFactoryInitializer(dataTable, settings).GetCommand("SelectPhysicalTableId");
                command.Connection = ((OdbcConnectionContext)connection).Connection;
                object value = command.ExecuteScalar();
                int result = value == null || value is DBNull ? 0 : Convert.ToInt32(value);

                if (result != 0)
                    lock (tableNumbers)
                        tableNumbers[table] = result;

                return result;
            }
            finally
            {
                if (release)
                    ((OdbcConnectionContext)connection).Release();
            }
        }
    }
}
