using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc;
using DataColumn = CalbeNia.DAL.DataDictionary.DataColumn;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL
{
    /// <summary>
    /// The SuperOffice CRM database: the factories of its tables over one ODBC data source, the
    /// table numbers, what the database model offers and the travel transaction log.
    /// </summary>
    public class DataProvider
    {
        private OdbcFactoryProvider catalog;
        private DataProviderTableMapping tableMapping;
        private DataProviderModelMapping modelMapping;
        private DataProviderLog log;
        private bool isSeven;

        /// <summary>
        /// Reported when a command fails, before it is retried or the error is thrown.
        /// </summary>
        public event DataProviderConnectionErrorDelegate ConnectionError;

        /// <summary>
        /// Binds strings as ANSI instead of Unicode; set it before <see cref="OpenODBC"/>.
        /// </summary>
        public bool DisableUnicode { get; set; }

        /// <summary>
        /// True when the database holds its model in databasemodel (SuperOffice 7 and later).
        /// </summary>
        public bool IsSeven
        {
            get { return isSeven; }
        }

        public OdbcFactoryProvider Catalog
        {
            get { return catalog; }
        }

        public DataProviderTableMapping TableMapping
        {
            get { return tableMapping; }
        }

        public DataProviderModelMapping ModelMapping
        {
            get { return modelMapping; }
        }

        public DataProviderLog Log
        {
            get { return log; }
        }

        /// <summary>
        /// Connects to the data source; the tables are in the schema <paramref name="prefix"/>.
        /// Throws when the data source can't be reached or refuses the login.
        /// </summary>
        public void OpenODBC(string dsn, string uid, string pwd, string prefix)
        {
            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            builder.Dsn = dsn;
            builder["UID"] = uid;
            builder["PWD"] = pwd;

            OdbcFactoryProvider provider;
            using (StreamReader reader = new StreamReader(new MemoryStream(Resources.DataCatalog)))
                provider = new OdbcFactoryProvider(reader);

            provider.Open(builder.ConnectionString, new OdbcFactorySettings
            {
                Schema = prefix,
                UseUnicode = !DisableUnicode,
                TypeConverter = new SevenDateTimeTypeConverter(),
                TransformQueryParameter = TransformQueryParameter,
                ErrorHandler = HandleConnectionError
            });

            catalog = provider;
            tableMapping = new DataProviderTableMapping(provider);
            modelMapping = new DataProviderModelMapping(provider);
            log = new DataProviderLog(this);
            try
            {
                isSeven = provider.Databasemodel.SelectAll().Any();
            }
            catch (OdbcException)
            {
                isSeven = false;
            }
        }

        /// <summary>
        /// Binds booleans as 1/0, dates as unix time and null as NULL.
        /// </summary>
        private static void TransformQueryParameter(DataColumn column, ref object value)
        {
            if (value == null)
                value = DBNull.Value;
            else if (value is bool)
                value = (bool)value ? 1 : 0;
            else if (value is DateTime)
                value = SevenDateTimeTypeConverter.ToUnixTime((DateTime)value);
        }

        /// <summary>
        /// Retries a command whose connection was lost (closed, or an SQLSTATE 08 error), after
        /// opening it again; any other error is thrown to the caller.
        /// </summary>
        private bool HandleConnectionError(OdbcCommandEx command, Exception ex, bool retryable)
        {
            DataProviderConnectionErrorDelegate handler = ConnectionError;
            if (handler != null)
                handler(command, ex);

            OdbcConnection connection = command.Connection;
            OdbcException odbcException = ex as OdbcException;
            bool lost = connection != null && (connection.State != ConnectionState.Open ||
                (odbcException != null && odbcException.Errors.Count > 0 && odbcException.Errors[0].SQLState.StartsWith("08")));
            if (retryable && lost)
            {
                try
                {
                    connection.Close();
                    connection.Open();
                    return true;
                }
                catch (OdbcException)
                {
                    return true;
                }
            }

            ExceptionDispatchInfo.Capture(ex).Throw();
            return false;
        }
    }

    /// <summary>
    /// The numbers of the tables, by table name or by the business type of its rows.
    /// </summary>
    public class DataProviderTableMapping
    {
        /// <summary>
        /// One table.
        /// </summary>
        public class Entry
        {
            public string Table { get; set; }

            public int TableNumber { get; set; }
        }

        private OdbcFactoryProvider provider;

        public DataProviderTableMapping(OdbcFactoryProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// Gets the table; null when the database has no number for it.
        /// </summary>
        public Entry this[string table]
        {
            get
            {
                int number = provider.GetTableNumber(null, table);
                return number == 0 ? null : new Entry { Table = table, TableNumber = number };
            }
        }

        /// <summary>
        /// Gets the table whose factory serves the given type (or a base of it); null when none.
        /// </summary>
        public Entry this[Type type]
        {
            get
            {
                for (; type != null; type = type.BaseType)
                    foreach (IFactory factory in provider.GetFactories())
                        if (factory.EntityType == type)
                            return this[factory.Table];
                return null;
            }
        }
    }

    /// <summary>
    /// What the database model offers.
    /// </summary>
    public class DataProviderModelMapping
    {
        /// <summary>
        /// True when contacts are marked deleted (contact.deleted) instead of removed.
        /// </summary>
        public bool HasSoftDelete { get; private set; }

        public DataProviderModelMapping(OdbcFactoryProvider provider)
        {
            var contact = provider.DataCatalog.GetTable("contact");
            HasSoftDelete = !contact.ModelColumnsNotAvailableIndexes.Contains(contact.GetColumn("deleted").Index);
        }
    }

    /// <summary>
    /// Writes the traveltransactionlog row of a change, as SuperOffice does for its own changes, so
    /// that the change tracking of every client sees it.
    /// </summary>
    public class DataProviderLog
    {
        public const short InsertType = 4352;
        public const short UpdateType = 4608;
        public const short DeleteType = 4864;

        private DataProvider provider;

        public DataProviderLog(DataProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// Logs the insert of the row; returns the id of the log row, 0 when none was written.
        /// </summary>
        public int Insert(ITransferObject entity, int associateId = 0)
        {
            return Write(entity, associateId, InsertType);
        }

        public int Update(ITransferObject entity, int associateId = 0)
        {
            return Write(entity, associateId, UpdateType);
        }

        public int Delete(ITransferObject entity, int associateId = 0)
        {
            return Write(entity, associateId, DeleteType);
        }

        private int Write(ITransferObject entity, int associateId, short type)
        {
            DataProviderTableMapping.Entry table = provider.TableMapping[entity.GetType()];
            if (table == null)
                return 0;

            Traveltransactionlog row = Traveltransactionlog.GetDefault();
            row.Ttime = SevenDateTimeTypeConverter.ToUnixTime(DateTime.UtcNow);
            row.Type = type;
            row.AssociateId = associateId;
            row.Tablenumber = (short)table.TableNumber;
            row.RecordId = ((IPrimaryKeyAccessor)entity).GetID();

            return provider.Catalog.Traveltransactionlog.Insert(row) ? row.TraveltransactionlogId : 0;
        }
    }
}
