/*
 * Shared setup and helpers for the administrator tests. The static constructor runs once per
 * process. It creates and seeds the test schema when that schema is missing, starts Windows Forms
 * on the test thread, initializes the object server, and waits until its ObjectServerWorker window
 * answers. Tests then run through Ui on that worker thread, query the database through Run's ODBC
 * commands, and reach private members with Call and controls with Find. Dialogs watches for modal
 * forms from a background thread, answers them, and collects message texts for Take.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Synchronizer.Administrator.Presentation;
using LorvoNo.Synchronizer.Configuration;
using LorvoNo.Synchronizer.Object.Server.Common;
using LorvoNo.Synchronizer.Object.Server.Common.Common;

namespace LorvoNo.Synchronizer.Administrator.Tests
{
    /// <summary>
    /// A schema of its own in the CRM database stand-in (stubs/CrmDatabase), loaded from its schema.sql, with two
    /// users who have e-mail addresses; the synchronizer's tables are made by the program's own path.
    /// </summary>
    static class Admin
    {
        /// <summary>
        /// These values build both the ODBC connection string in Run and the command-line arguments
        /// the program parses.
        /// </summary>
        public const string Dsn = "LorvoNoCRM", Uid = "crm", Pwd = "crm", Schema = "admtest";
        public static readonly string[] Arguments = { "/DSN:" + Dsn, "/UID:" + Uid, "/PWD:" + Pwd, "/SCHEMA:" + Schema };
        public static readonly string Root = FindRoot();
        /// <summary>
        /// The tables the sync-table modes create and drop; tests check each one by name.
        /// </summary>
        public static readonly string[] SyncTables = { "syncselection", "syncsoapp", "syncsocontact", "syncsotask", "syncusers" };

        static Admin()
        {
            // The schema is built only once, and later runs reuse it with its rows.
            // Convert.ToInt32 accepts whatever integer type the driver returns for COUNT(*).
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM information_schema.schemata WHERE schema_name = ?", Schema)) == 0)
            {
                // Setting search_path first makes the unqualified names in schema.sql land in the
                // new schema.
                Execute("CREATE SCHEMA " + Schema + "; SET search_path TO " + Schema + ";\n" + File.ReadAllText(Path.Combine(Root, "stubs/CrmDatabase/schema.sql")));
                // One id serves as the person, associate and email key and links them: Ann gets 1,
                // Bob gets 2.
                int id = 1;
                foreach (var user in new[] { "Ann|Lee|ann@lorvono.test", "Bob|Stone|bob@lorvono.test" })
                {
                    var p = user.Split('|');
                    Execute("INSERT INTO " + Schema + ".person (person_id, contact_id, firstname, lastname) VALUES (?, 0, ?, ?)", id, p[0], p[1]);
                    // The associate name is the first name upper-cased, for example ANN.
                    Execute("INSERT INTO " + Schema + ".associate (associate_id, name, person_id, type, deleted, group_idx) VALUES (?, ?, ?, 1, 0, 0)", id, p[0].ToUpper(), id);
                    Execute("INSERT INTO " + Schema + ".email (email_id, person_id, email_address, rank) VALUES (?, ?, ?, 1)", id, id, p[2]);
                    id++;
                }
            }
            // Under Mono two threads must not start Windows Forms at once: this one starts first, then the object
            // server's window thread, which is waited for.
            using (var form = new Form()) { var handle = form.Handle; }
            // Drawing text once starts the drawing and font code on this thread as well, before
            // the object server's thread can.
            using (var image = new System.Drawing.Bitmap(8, 8))
            using (var graphics = System.Drawing.Graphics.FromImage(image))
                graphics.DrawString("x", Control.DefaultFont, System.Drawing.Brushes.Black, 0, 0);
            ObjectServerInitializer.Initialize(false, "LorvoNo Administrator Tests");
            Form worker = null;
            // Polls up to 200 times, every 50 ms, for about 10 seconds in all, until the worker
            // window exists with its handle created.
            for (int i = 0; i < 200 && worker == null; i++)
            {
                Thread.Sleep(50);
                worker = OpenForms().FirstOrDefault(f => f.GetType().Name == "ObjectServerWorker" && f.IsHandleCreated);
            }
            // Invoke returns only after the worker's message loop has run the empty action, so the
            // loop is known to be running. If no window was found, the constructor goes on without
            // waiting.
            if (worker != null) worker.Invoke(new Action(() => { }));
        }

        /// <summary>
        /// Application.OpenForms is read from other threads here. If it changes during the copy, an
        /// empty list comes back, and the caller looks again on its next pass.
        /// </summary>
        public static List<Form> OpenForms()
        {
            try
            {
                return Application.OpenForms.Cast<Form>().ToList();
            }
            catch (InvalidOperationException)
            {
                return new List<Form>();
            }
        }

        /// <summary>
        /// Does nothing; calling it only makes sure the static constructor has run.
        /// </summary>
        public static void Ready() { }

        /// <summary>
        /// Runs a test's windows on the object server's window thread: under Mono, Windows Forms on a second thread
        /// with a message loop of its own races the first one.
        /// </summary>
        public static void Ui(Action action)
        {
            // Messages left from earlier work are dropped. This call also starts the Dialogs
            // watcher before the action can open a dialog.
            Dialogs.Take();
            ObjectServerWorker.ExecuteAction<object>(() => { action(); return null; });
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "LorvoNo.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        public static StartupContext Startup(params string[] more)
        {
            // Extra arguments follow the four standard ones; an empty string is passed on as an
            // argument too.
            return StartupContext.ParseArguments(Arguments.Concat(more).ToArray());
        }

        /// <summary>The context of the main window, set up behind the registration check as registered.</summary>
        public static SynchronizerContext Registered(StartupContext sc)
        {
            // The tables must exist before LoadConfiguration. Registered and the licence counts
            // are set directly, so no registration check runs.
            EnsureSyncTables();
            var context = new SynchronizerContext { Provider = sc.CreateDatabaseConnection(), StartupContext = sc, Registered = true, LicensedUsers = 10, LicensedSites = 1 };
            context.LoadConfiguration();
            return context;
        }

        public static bool TableExists(string name)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = ? AND table_name = ?", Schema, name)) > 0;
        }

        /// <summary>Creates the missing synchronizer tables through 006 in the object server.</summary>
        public static void EnsureSyncTables()
        {
            // Logs in with the same credentials and schema. It then creates only those tables the
            // dictionary lists that are not in the schema yet.
            var dictionary = ObjectServerHelper.GetInstance().GetDictionaryService();
            dictionary.Login(Dsn, Uid, Pwd, Schema);
            foreach (string table in dictionary.GetTables().Where(t => !TableExists(t)))
                dictionary.CreateTable(table, true);
        }

        public static object Scalar(string sql, params object[] values)
        {
            return Run(sql, values, c => c.ExecuteScalar());
        }

        public static void Execute(string sql, params object[] values)
        {
            Run(sql, values, c => c.ExecuteNonQuery());
        }

        static object Run(string sql, object[] values, Func<OdbcCommand, object> work)
        {
            using (var connection = new OdbcConnection("DSN=" + Dsn + ";UID=" + Uid + ";PWD=" + Pwd))
            using (var command = new OdbcCommand(sql, connection))
            {
                connection.Open();
                foreach (var value in values)
                    command.Parameters.AddWithValue("@p" + command.Parameters.Count, value);
                return work(command);
            }
        }

        /// <summary>Calls a private member of the program, as its button or mode would.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            // A Type target means a static call with no instance. DeclaredOnly limits each lookup
            // to one type, so the loop walks up the base types to find private methods declared
            // there. The first type that declares the name wins.
            var type = target as Type ?? target.GetType();
            for (; type != null; type = type.BaseType)
            {
                var found = type.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (found != null) return found.Invoke(target is Type ? null : target, args);
            }
            throw new MissingMethodException(method);
        }

        /// <summary>
        /// Searches depth first, in control order, and lazily; the children of a match are searched
        /// as well.
        /// </summary>
        public static IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T) yield return (T)child;
                foreach (var inner in Find<T>(child)) yield return inner;
            }
        }
    }

    /// <summary>
    /// Answers the dialogs the code shows: message boxes are closed and their texts kept, an input box gets
    /// <see cref="Answer"/> (or keeps its text) and OK, other dialogs are handed to <see cref="Handle"/>, else closed.
    /// </summary>
    static class Dialogs
    {
        /// <summary>
        /// Guarded by a lock, because the watcher adds messages from the form's thread and tests
        /// take them from their own.
        /// </summary>
        static readonly List<string> messages = new List<string>();
        /// <summary>
        /// The text put into an input box; null leaves the box's text as it is.
        /// </summary>
        public static string Answer;
        /// <summary>
        /// Tried before the input-box rule. Returning false lets the other rules handle the form.
        /// </summary>
        public static Func<Form, bool> Handle;

        static Dialogs()
        {
            // Makes Admin's setup, which starts Windows Forms, run before this watcher thread
            // does.
            Admin.Ready();
            new Thread(() =>
            {
                // Each modal form is answered once; done keeps it from being queued again while it
                // stays open.
                var done = new HashSet<Form>();
                while (true)
                {
                    Thread.Sleep(150);
                    foreach (Form form in Admin.OpenForms().Where(f => f.Modal && !done.Contains(f)))
                    {
                        done.Add(form);
                        // BeginInvoke queues the answer on the form's own thread, where its
                        // controls may be touched.
                        form.BeginInvoke(new Action(() =>
                        {
                            // A form with a private msgbox_text field is treated as a message box:
                            // its text is kept and the form is closed.
                            var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                            if (text != null)
                            {
                                lock (messages) messages.Add((string)text.GetValue(form));
                                form.Close();
                            }
                            else if (Handle != null && Handled(form)) { }
                            else if (form.AcceptButton != null && Admin.Find<TextBox>(form).Count() == 1)
                            {
                                if (Answer != null) Admin.Find<TextBox>(form).First().Text = Answer;
                                // Setting DialogResult closes the modal form, as if OK had been
                                // pressed.
                                form.DialogResult = DialogResult.OK;
                            }
                            else form.Close();
                        }));
                    }
                }
            }) { IsBackground = true }.Start();
        }

        static bool Handled(Form form)
        {
            try
            {
                // If Handle takes the form but leaves it shown without a result, it is closed
                // here. An exception from Handle is kept among the messages as text and the form
                // is closed, so the test sees it through Take.
                if (!Handle(form)) return false;
                if (form.Visible && form.DialogResult == DialogResult.None) form.Close();
                return true;
            }
            catch (Exception ex)
            {
                lock (messages) messages.Add(ex.ToString());
                form.Close();
                return true;
            }
        }

        /// <summary>The messages shown since the last call.</summary>
        public static List<string> Take()
        {
            lock (messages)
            {
                // The copy and the clear happen under one lock, so no message is lost between
                // them.
                var result = messages.ToList();
                messages.Clear();
                return result;
            }
        }
    }
}
