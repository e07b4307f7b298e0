/*
 * Gives the tests shared access to the CRM database over ODBC. The constructor runs once for each
 * test class that takes CrmDatabase as a fixture, and creates each default synchronizer table that
 * information_schema does not list yet. The static helpers open a DataProvider or a raw connection
 * and run single-value queries.
 */
using System;
using System.Data.Odbc;
using System.Linq;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DictionarySDK;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Tests
{
    /// <summary>
    /// The CRM database stand-in (stubs/CrmDatabase/start.sh), with the synchronizer's tables made
    /// by 006 when they are missing.
    /// </summary>
    public class CrmDatabase
    {
        public const string Dsn = "LorvoNoCRM", User = "crm", Password = "crm", Schema = "crm7";

        public CrmDatabase()
        {
            var manager = new DictionaryManager();
            manager.Login(Dsn, User, Password, Schema);
            // An empty prefix gives the tables their plain names, unlike the t_ prefix in
            // SyncTableTests.
            foreach (var table in DictionarySetDefault.GetDefault().Tables.Where(t => !TableExists(t.Name)))
                manager.CreateTable(table, "", true);
        }

        public static DataProvider Open()
        {
            var provider = new DataProvider();
            provider.OpenODBC(Dsn, User, Password, Schema);
            return provider;
        }

        public static OdbcConnection Connect()
        {
            var connection = new OdbcConnection("DSN=" + Dsn + ";UID=" + User + ";PWD=" + Password);
            connection.Open();
            return connection;
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (var connection = Connect())
            using (var command = new OdbcCommand(sql, connection))
            {
                // ODBC binds ? markers by position, so the @p0, @p1 names only matter in that
                // values are added in marker order.
                foreach (var value in values)
                    command.Parameters.AddWithValue("@p" + command.Parameters.Count, value);
                return command.ExecuteScalar();
            }
        }

        public static bool TableExists(string name)
        {
            // Each check opens and closes its own connection through Scalar.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = ? AND table_name = ?", Schema, name)) > 0;
        }

        /// <summary>An associate id no other run uses, so that rows made by a test are its own.</summary>
        public static int NewAssociateId()
        {
            // Milliseconds modulo 10^9, plus 100000, plus 0..999 stays below 1000100999, under
            // int.MaxValue; for example 123456789 ms and 7 give 123556796.
            return 100000 + (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond % 1000000000) + new Random().Next(1000);
        }
    }
}
