using System;
using System.Data.Odbc;
using CalbeNia.DAL.DataDictionary;
using CalbeNia.DAL.Interface;

namespace CalbeNia.DAL.Odbc
{
    /// <summary>
    /// Called when a command fails. Returns true to run the command again (only when retryable),
    /// false to give up with an empty result; it may also throw.
    /// </summary>
    public delegate bool OdbcConnectionErrorHandlerDelegate(OdbcCommandEx command, Exception ex, bool retryable);

    /// <summary>
    /// Changes a parameter value before it is bound.
    /// </summary>
    public delegate void TransformQueryParameterDelegate(DataColumn column, ref object value);

    /// <summary>
    /// Changes the type of a parameter after it is built.
    /// </summary>
    public delegate void TransformQueryParameterDataTypeDelegate(DataColumn column, OdbcParameter parameter);

    /// <summary>
    /// Rewrites the text of a query after the built-in expansion.
    /// </summary>
    public delegate void QueryBuilderDelegate(DataTable table, DataQuery query, ref string sql);

    /// <summary>
    /// What the factories of one provider share: the pool, the catalog and how queries are built.
    /// </summary>
    public class OdbcFactorySettings
    {
        public OdbcConnectionPool Pool { get; set; }

        public DataCatalog Catalog { get; set; }

        public IFactoryTypeConverter TypeConverter { get; set; }

        public TransformQueryParameterDelegate TransformQueryParameter { get; set; }

        public TransformQueryParameterDataTypeDelegate TransformQueryParameterDataType { get; set; }

        public OdbcConnectionErrorHandlerDelegate ErrorHandler { get; set; }

        public QueryBuilderDelegate QueryBuilder { get; set; }

        /// <summary>Replaces @SCHEMA@ in the templates.</summary>
        public string Schema { get; set; }

        /// <summary>Null leaves string parameters as the catalog declares them.</summary>
        public bool? UseUnicode { get; set; }

        /// <summary>Chooses between the versions of a query; null takes the common ones.</summary>
        public string Version { get; set; }
    }

    /// <summary>
    /// A factory that a provider initializes with its settings.
    /// </summary>
    public interface IOdbcFactory
    {
        void InitializeFactory(OdbcFactorySettings settings);
    }
}
