using System;
using System.Data.Odbc;
using System.Text.RegularExpressions;
using System.Data;
using CalbeNia.DAL.DataDictionary;
using DataTable = CalbeNia.DAL.DataDictionary.DataTable;
using DataColumn = CalbeNia.DAL.DataDictionary.DataColumn;

namespace CalbeNia.DAL.Odbc
{
    /// <summary>
    /// Odbc factory initializer
    /// </summary>
    public class OdbcFactoryInitializer
    {
        #region Protected Fields

        /// <summary>
        /// Data table reference
        /// </summary>
        private DataTable table;
        
        /// <summary>
        /// Factory settings (instance user-defined, like schema, version etc.)
        /// </summary>
        private OdbcFactorySettings settings;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OdbcFactoryInitializer"/> class.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="settings">The settings.</param>
        public OdbcFactoryInitializer(DataTable table, OdbcFactorySettings settings)
        {
            this.settings = settings;
            this.table = table;

            if (table == null)
                throw new Exception("Unknown table");
        } 

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the query.
        /// </summary>
        /// <param name="queryName">Name of the query.</param>
        /// <returns></returns>
        public OdbcCommandEx GetCommand(string queryName)
        {
            // The query is chosen by name and by the settings version. A missing query gives a
            // null command, which OdbcCommandContext.Acquire then tries to use.
            DataQuery dataQuery = table.GetQuery(queryName, settings.Version);

            if (dataQuery == null)
                return null;

            return BuildCommand(dataQuery);
        }      

        /// <summary>
        /// Gets the query text.
        /// </summary>
        /// <param name="queryName">Name of the query.</param>
        /// <returns></returns>
        public string GetCommandText(string queryName)
        {
            DataQuery dataQuery = table.GetQuery(queryName, settings.Version);

            if (dataQuery == null)
                return null;

            return BuildCommandText(dataQuery);
        }

        #endregion

        #region Protected Methods
        
        /// <summary>
        /// Builds a command.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        protected OdbcCommandEx BuildCommand(DataQuery query)
        {
            OdbcCommand command = new OdbcCommand();

            command.CommandType = CommandType.Text;
            command.CommandText = BuildCommandText(query);
            // Timeout in seconds, so 600 is ten minutes for each statement.
            command.CommandTimeout = 600;

            OdbcCommandEx commandEx = new OdbcCommandEx(settings.ErrorHandler, command);

            BuildCommandParameters(commandEx, query);
            
            return commandEx;
        }

        /// <summary>
        /// Expands the query so it can not use unavailable columns or resolved values.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        protected string BuildCommandText(DataQuery query)
        {
            // Every @SCHEMA@ marker is replaced by the configured schema name as plain text.
            string sql = query.QueryTemplate.Replace("@SCHEMA@", settings.Schema);

            // The pattern !!n:a:b: becomes b when model column n is unavailable and a otherwise.
            // For example, with column 3 unavailable, !!3:Col3:NULL: becomes NULL.
            sql = Regex.Replace(sql, @"!!(\d+):([^:]+):([^:]+):", delegate(Match m)
            {
                return table.ModelColumnsNotAvailableIndexes.Contains(int.Parse(m.Groups[1].Value)) ? m.Groups[3].Value : m.Groups[2].Value;
            });

            // Removing a column leaves empty list items. This collapses ", ," into a single comma.
            sql = Regex.Replace(sql, @",\s*,", ",");
            // Drops a trailing comma before SET, WHERE, FROM or a parenthesis. For example, "a, b,
            // FROM" becomes "a, b FROM".
            sql = Regex.Replace(sql, @",\s*(SET|WHERE|FROM|[\(\)])", " $1");

            // The hook runs after the built-in rewrites and can replace the text completely.
            if (settings.QueryBuilder != null)
                settings.QueryBuilder(table, query, ref sql);
            
            return sql;
        }

        /// <summary>
        /// Builds the command parameters.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="query">The query.</param>
        protected void BuildCommandParameters(OdbcCommandEx command, DataQuery query)
        {
            command.ParametersEnabled = new bool[query.Parameters.Count];
            command.ParameterColumns = new DataColumn[query.Parameters.Count];

            int index = 0;
            foreach (DataQueryParameter param in query.Parameters)
            {
                // Flags and columns are recorded for every parameter, excluded ones included, so
                // their arrays stay indexed by query position.
                command.ParametersEnabled[index] = !param.Excluded;
                command.ParameterColumns[index] = param.Column;
                index++;

                if (param.Excluded)
                    continue;

                OdbcParameter parameter = null;
                if (param.Column != null)
                {
                    // A column-bound parameter takes its type, nullability and source column name
                    // from the column definition.
                    parameter = new OdbcParameter(param.Name, (OdbcType)param.Column.TypeProvider,
                        0, ParameterDirection.Input, param.Column.Nullable, 0, 0, param.Column.Name, DataRowVersion.Current, null);
                }
                else
                {
                    parameter = new OdbcParameter(param.Name, (OdbcType)param.TypeProvider, 0);
                }

                if (parameter != null)
                {
                    // Unicode mapping is applied only when configured; a null setting leaves the
                    // types as declared.
                    if (settings.UseUnicode.HasValue)
                        TranslateUnicodeStrings(parameter, settings.UseUnicode.Value);

                    // The custom type hook runs after the Unicode mapping, so its result wins.
                    if (settings.TransformQueryParameterDataType != null)
                        settings.TransformQueryParameterDataType(param.Column, parameter);

                    command.Parameters.Add(parameter);
                }
            }
        }

        /// <summary>
        /// Translates some unicode strings in case factory doesn't use them.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="useUnicode">if set to <c>true</c> use unicode.</param>
        private void TranslateUnicodeStrings(OdbcParameter parameter, bool useUnicode)
        {
            switch (parameter.DbType)
            {
                case DbType.AnsiString:
                    // Changes types only in the direction that disagrees with useUnicode; matching
                    // types are left alone.
                    parameter.DbType = useUnicode ? DbType.String : parameter.DbType;
                    break;

                case DbType.AnsiStringFixedLength:
                    parameter.DbType = useUnicode ? DbType.StringFixedLength : parameter.DbType;
                    break;

                case DbType.String:
                    parameter.DbType = !useUnicode ? DbType.AnsiString : parameter.DbType;
                    break;

                case DbType.StringFixedLength:
                    parameter.DbType = !useUnicode ? DbType.AnsiStringFixedLength : parameter.DbType;
                    break;
            }
        }
        #endregion
    }
}
