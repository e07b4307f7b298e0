/*
 * Shared setup for the database tests and for message boxes shown by the code under test. Crm's
 * static constructor runs on the first call to Ready or Scalar, or the first read of
 * ManualArguments; the constants alone do not trigger it. That constructor makes sure the login
 * associate row exists and initialises the object server. Scalar opens a new ODBC connection for
 * each query. Dialogs starts a background thread on first use that closes message boxes and counts
 * the distinct ones through Shown.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LorvoNo.Synchronizer.Object.Server.Common;

namespace LorvoNo.Synchronizer.Tests
{
    /// <summary>The CRM database stand-in (stubs/CrmDatabase/start.sh) and the SuperOffice COM stand-in's login (stubs/SuperOfficeCOM/SuperOffice.ini).</summary>
    static class Crm
    {
        /// <summary>
        /// The first three values form the ODBC connection string, Schema is the table prefix, and
        /// Login is the associate name the COM login uses.
        /// </summary>
        public const string Dsn = "LorvoNoCRM", Uid = "crm", Pwd = "crm", Schema = "crm7", Login = "SYNC", LoginPassword = "sync";

        /// <summary>
        /// Database switches only, with no login name or password.
        /// </summary>
        public static readonly string[] ManualArguments = { "/DSN:" + Dsn, "/UID:" + Uid, "/PWD:" + Pwd, "/SCHEMA:" + Schema };

        static Crm()
        {
            // Inserts the Login associate only when no row has that name, using the next id after
            // the highest (1 on an empty table), so repeated runs reuse the row.
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM crm7.associate WHERE name = ?", Login)) == 0)
                Scalar("INSERT INTO crm7.associate (associate_id, name, deleted) VALUES ((SELECT COALESCE(MAX(associate_id), 0) + 1 FROM crm7.associate), ?, 0)", Login);
            ObjectServerInitializer.Initialize(false, "LorvoNo Synchronizer Tests");
        }

        /// <summary>Seen first: the associate the stand-in logs in exists and the object server is up.</summary>
        public static void Ready() { }

        public static object Scalar(string sql, params object[] values)
        {
            using (var connection = new OdbcConnection("DSN=" + Dsn + ";UID=" + Uid + ";PWD=" + Pwd))
            using (var command = new OdbcCommand(sql, connection))
            {
                connection.Open();
                foreach (var value in values)
                    command.Parameters.AddWithValue("@p" + command.Parameters.Count, value);
                return command.ExecuteScalar();
            }
        }
    }

    /// <summary>Closes the message boxes the code shows, and counts them.</summary>
    static class Dialogs
    {
        /// <summary>
        /// Every message box form found so far. Because it is a set, a box seen on two polls counts
        /// once.
        /// </summary>
        static readonly HashSet<Form> seen = new HashSet<Form>();

        static Dialogs()
        {
            // Every 200 ms, message boxes among the open forms are recorded and then closed
            // through BeginInvoke on their own UI thread. ToList copies the forms first, so
            // closing them does not change the collection being enumerated.
            new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(200);
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().FullName.Contains("MessageBox")).ToList())
                    {
                        lock (seen) seen.Add(form);
                        form.BeginInvoke(new Action(form.Close));
                    }
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The number of distinct boxes seen so far. Tests read it before an action and then wait
        /// for it to grow.
        /// </summary>
        public static int Shown { get { lock (seen) return seen.Count; } }
    }
}
