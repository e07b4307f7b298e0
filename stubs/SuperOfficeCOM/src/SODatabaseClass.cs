// Stand-in for the SuperOffice database COM object behind 005's IDatabase. No SuperOffice client is installed here: the
// settings that the client keeps (data source, prefix, database login, version, serial) come from SuperOffice.ini beside
// this assembly, and a login is checked against the ini's [Logins] and the associate table of the CRM database stand-in.
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace SuperOffice.COM.SuperOfficeDB
{
    public class SODatabaseClass : IDatabase, SOTravelInterface, SOSettings, SOPreference
    {
        readonly Dictionary<string, Dictionary<string, string>> ini = ReadIni(Path.Combine(Path.GetDirectoryName(typeof(SODatabaseClass).Assembly.Location), "SuperOffice.ini"));
        int associateId;

        string Setting(string section, string key)
        {
            Dictionary<string, string> values;
            string value;
            return ini.TryGetValue(section, out values) && values.TryGetValue(key, out value) ? value : null;
        }

        string Database(string key) { return Setting("Database", key); }

        void LoggedIn()
        {
            if (associateId == 0) throw new COMException("Not logged in.");
        }

        public string Username { get { LoggedIn(); return Database("UID"); } }

        public string Password { get { LoggedIn(); return Database("PWD"); } }

        public bool Login(string Username, string Password)
        {
            associateId = 0;
            string expected = Setting("Logins", Username ?? "");
            if (expected == null || expected != (Password ?? "")) return false;
            using (OdbcConnection connection = Open())
            using (OdbcCommand command = new OdbcCommand("SELECT associate_id FROM " + Database("Prefix") + ".associate WHERE UPPER(name) = ? AND (deleted IS NULL OR deleted = 0)", connection))
            {
                command.Parameters.AddWithValue("@name", Username.ToUpperInvariant());
                object id = command.ExecuteScalar();
                associateId = id == null || id is DBNull ? 0 : Convert.ToInt32(id);
            }
            return associateId != 0;
        }

        OdbcConnection Open()
        {
            OdbcConnection connection = new OdbcConnection("DSN=" + Database("DSN") + ";UID=" + Database("UID") + ";PWD=" + Database("PWD"));
            connection.Open();
            return connection;
        }

        public SOAssociate GetAssociate(int AssociateId)
        {
            LoggedIn();
            using (OdbcConnection connection = Open())
            using (OdbcCommand command = new OdbcCommand("SELECT name FROM " + Database("Prefix") + ".associate WHERE associate_id = ?", connection))
            {
                command.Parameters.AddWithValue("@id", AssociateId);
                string name = command.ExecuteScalar() as string;
                return name == null ? null : new Associate { Name = name, Rights = (Setting("Rights", name) ?? "").Split(',') };
            }
        }

        class Associate : SOAssociate
        {
            public string Name { get; set; }
            public string[] Rights;
            public bool HasFunctionRight(string right) { return Array.Exists(Rights, r => string.Equals(r.Trim(), right, StringComparison.OrdinalIgnoreCase)); }
        }

        public SOTravelInterface TravelInterface { get { LoggedIn(); return this; } }

        // The central database: never a travelling copy.
        bool SOTravelInterface.IsTravelling { get { return false; } }

        bool SOTravelInterface.TransactionLogEnabled { get { return Database("TravelTransactionLog") == "1"; } }

        public int UserAssociateId { get { LoggedIn(); return associateId; } }

        public int OwnerContactId { get { LoggedIn(); return int.Parse(Database("OwnerContactId") ?? "0"); } }

        public SOSettings Settings { get { LoggedIn(); return this; } }

        string SOSettings.SerialNumber { get { return Database("Serial"); } }

        // No SuperOffice licence is held here.
        int SOSettings.LicensedUsers { get { return 0; } }

        int SOSettings.LicensedSites { get { return 0; } }

        public SOPreference Preferences { get { LoggedIn(); return this; } }

        public string ActualDSN { get { LoggedIn(); return Database("DSN"); } }

        public string ActualPrefix { get { LoggedIn(); return Database("Prefix"); } }

        public float Version { get { return float.Parse(Database("Version") ?? "0", CultureInfo.InvariantCulture); } }

        public string GetADOConnectionString()
        {
            LoggedIn();
            return "Provider=MSDASQL;DSN=" + Database("DSN") + ";UID=" + Database("UID") + ";PWD=" + Database("PWD");
        }

        static Dictionary<string, Dictionary<string, string>> ReadIni(string file)
        {
            var result = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> section = null;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    result[line.Substring(1, line.Length - 2)] = section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                else if (section != null && eq > 0 && !line.StartsWith(";"))
                    section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return result;
        }
    }
}
