/*
 * Wraps a SuperOffice database COM object that has accepted a login, and reads facts from it: the
 * ODBC DSN and schema prefix, the database name and server, the ADO connection string, the travel
 * state, licence counts, the serial number, the owner contact and one function right of the
 * logged-in associate. The static members need no login. The version checks each create a fresh
 * database object and read its Version, and GetApplicationUserAssociateId asks a running client
 * instead. CreateSupport is the only caller of the private constructor and returns null when Login
 * fails, so every instance reads from a database that accepted a login. Most getters also return
 * whether the value they read is set.
 */
using System;
using System.Data.Odbc;
using System.Diagnostics;
using LorvoNo.Synchronizer.Object.Server.Common.SuperOffice;
using SuperOffice.COM.Application;
using SuperOffice.COM.SuperOfficeDB;

namespace LorvoNo.Connector.Agents.SuperOffice.DatabaseSupport
{
    /// <summary>
    /// Which SuperOffice login interface a login is made for.
    /// </summary>
    public enum SuperOfficeDbGui
    {
        User,
        Admin
    }

    /// <summary>
    /// The SuperOffice database object after a login: where the CRM database is, its state and its registration.
    /// Runs on the object server's worker thread.
    /// </summary>
    public class SuperOfficeDbSupport
    {
        private readonly IDatabase database;

        private SuperOfficeDbSupport(IDatabase database)
        {
            this.database = database;
        }

        /// <summary>
        /// Reset to false at the start of each CreateSupport call.
        /// </summary>
        public static bool UserCancelled { get; private set; }

        private static IDatabase CreateDatabase()
        {
            return new SODatabaseClass();
        }

        // The version is a float: compared with a tolerance.
        public static bool IsSeven()
        {
            // No login is made; each call creates a new COM object only to read Version. Example:
            // a reported 7.0 passes, 6.5 does not.
            return CreateDatabase().Version >= 6.99f;
        }

        public static bool Is81()
        {
            // Example: a reported 8.1 passes, 8.0 does not.
            return CreateDatabase().Version >= 8.09f;
        }

        /// <summary>
        /// The associate logged in to the running SuperOffice client (the personal edition synchronizes for that user).
        /// </summary>
        public static bool GetApplicationUserAssociateId(bool isSeven, out int systemAssociateId, out string userName, out string password)
        {
            systemAssociateId = 0;
            userName = password = null;
            try
            {
                // Any exception from here on is caught below and turns into false.
                SODatabase application = new SOApplicationClass().Database;
                systemAssociateId = application.UserAssociateId;
                userName = application.Username;
                password = application.Password;
                // An associate id of 0 counts as nobody logged in, even when a name and password
                // were read.
                return systemAssociateId != 0;
            }
            catch (Exception e)
            {
                Trace.WriteLine("No running SuperOffice client: " + e.Message);
                return false;
            }
        }

        public static SuperOfficeDbSupport CreateSupport(string userName, string password, bool useDirectLogin, SuperOfficeDbGui gui, SuperOfficeDbService service)
        {
            UserCancelled = false;
            IDatabase database = CreateDatabase();
            // A failed login gives null rather than an exception, and only the database object
            // that accepted the login is kept.
            return database.Login(userName, password) ? new SuperOfficeDbSupport(database) : null;
        }

        /// <summary>
        /// On SuperOffice 7 the database login is the client's stored credentials, read by the compiled seven helper when
        /// that client is installed; otherwise it is the login the database object reports.
        /// </summary>
        public bool GetConnectionInformation(Lazy<object> sevenHelper, bool isSeven, out string dsn, out string prefix, out string uid, out string pwd, out string dbname, out string dbserver)
        {
            dsn = database.ActualDSN;
            prefix = database.ActualPrefix;
            uid = database.Username;
            pwd = database.Password;
            dbname = dbserver = null;
            // sevenHelper.Value is forced only when isSeven is true, so the helper is not built
            // otherwise. Its runtime type supplies the static members called by name below.
            Type helper = isSeven && sevenHelper.Value != null ? sevenHelper.Value.GetType() : null;
            // The helper's own IsSeven must also return true. Only then does uid become the
            // helper's SafeCredentials text and the password become empty.
            if (helper != null && (bool)helper.GetMethod("IsSeven").Invoke(null, null))
            {
                helper.GetMethod("LoadSevenUser").Invoke(null, null);
                uid = (string)helper.GetField("SafeCredentials").GetValue(null);
                pwd = "";
            }
            // Opens a real ODBC connection only to learn the database name and server, so a
            // connection that fails to open throws out of this method.
            using (OdbcConnection connection = new OdbcConnection(new OdbcConnectionStringBuilder { Dsn = dsn, ["Uid"] = uid, ["Pwd"] = pwd }.ConnectionString))
            {
                connection.Open();
                dbname = connection.Database;
                dbserver = connection.DataSource;
            }
            // The result depends on the DSN alone.
            return !String.IsNullOrEmpty(dsn);
        }

        public bool GetSuperOfficeConnectionString(out string connectionString)
        {
            connectionString = database.GetADOConnectionString();
            return !String.IsNullOrEmpty(connectionString);
        }

        public bool IsTravelling()
        {
            return database.TravelInterface.IsTravelling;
        }

        public bool IsTravelTransactionLogEnabled()
        {
            return database.TravelInterface.TransactionLogEnabled;
        }

        public bool GetSuperOfficeRegistration(out int users, out int sites)
        {
            users = database.Settings.LicensedUsers;
            sites = database.Settings.LicensedSites;
            // Either count being positive is enough: 0 users and 3 sites still gives true.
            return users > 0 || sites > 0;
        }

        public bool GetSuperOfficeSerial(out string serial)
        {
            serial = database.Settings.SerialNumber;
            return !String.IsNullOrEmpty(serial);
        }

        public bool GetSuperOfficeOwnerContact(out int contactId)
        {
            contactId = database.OwnerContactId;
            return contactId != 0;
        }

        public bool GetAllowDictionarySDK()
        {
            SOAssociate associate = database.GetAssociate(database.UserAssociateId);
            // A missing associate record gives false rather than an exception.
            return associate != null && associate.HasFunctionRight("allowDictionarySDK");
        }
    }
}
