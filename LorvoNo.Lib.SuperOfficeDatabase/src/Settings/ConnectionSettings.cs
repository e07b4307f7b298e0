/*
 * Describes the target database: its connection string, table prefix and the Major/Minor pair
 * handed to the connection provider and to database management.
 */
using SuperOffice.CD.DSL.V1.DatabaseModel;
using SuperOffice.CD.DSL.V1.StepModel;


namespace LorvoNo.Lib.SuperOfficeDatabase.Settings
{
    public class ConnectionSettings
    {
        public const string MAJOR_MSSQL = "MSSQL";
        public const string MAJOR_ORACLE = "ORACLE";
        public const string MAJOR_SYBASE = "SYBASE";
        /// <summary>
        /// Minor starts with this value when it is not set.
        /// </summary>
        public const string MINOR_DEFAULT = "";

        public string ConnectionString { get; set; }

        public string Prefix { get; set; }

        public string Major { get; set; }

        public string Minor { get; set; } = MINOR_DEFAULT;
    }
}
