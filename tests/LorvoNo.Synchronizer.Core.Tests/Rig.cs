/*
 * Builds one test environment per instance: a fresh associate, a mailbox and a service account
 * added through ExchangeStandIn, MAPI profile and address-book files, and a StartupContext with
 * its database connection, all under a temporary folder unique to the instance. The static
 * constructor runs first and creates every table the dictionary service names that the schema
 * lacks. A test then picks a mode with Ews, Mapi or Google, each of which writes settings and
 * links the mailbox through Link, and calls Start to initialize the shared SynchronizerManager.
 * Other helpers insert and log CRM data, run raw ODBC queries and poll with Until. RunProgram runs
 * the built program in a child mono process whose message boxes a compiled host answers.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using LorvoNo.Connector;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Synchronizer.Configuration;
using LorvoNo.Synchronizer.Object.Server.Common;
using LorvoNo.Synchronizer.Object.Server.Common.Common;
using Microsoft.Exchange.WebServices.StandIn;
using Xunit;

namespace LorvoNo.Synchronizer.Core.Tests
{
    /// <summary>
    /// The CRM database stand-in with the synchronizer's tables, a fresh associate linked (syncusers)
    /// to a mailbox under its own server rank, and the EWS and MAPI stand-ins with that mailbox.
    /// Behind the registration check: the test builds the StartupContext itself.
    /// </summary>
    public class Rig
    {
        /// <summary>
        /// Connection values shared by ManualArguments and the ODBC connection string in Scalar, so
        /// both reach the same database and schema.
        /// </summary>
        public const string Dsn = "LorvoNoCRM", Uid = "crm", Pwd = "crm", Schema = "crm7", Url = "https://127.0.0.1/EWS/Exchange.asmx", Password = "pw";
        /// <summary>
        /// The same values in program-argument form, for example "/DSN:LorvoNoCRM", which the
        /// constructor and the service test pass on.
        /// </summary>
        public static readonly string[] ManualArguments = { "/DSN:" + Dsn, "/UID:" + Uid, "/PWD:" + Pwd, "/SCHEMA:" + Schema };
        /// <summary>
        /// Four folders up from the test output directory to bin/Debug, where RunProgram finds the
        /// program and the configuration files it copies.
        /// </summary>
        public static readonly string Bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../bin/Debug"));

        /// <summary>
        /// A new GUID per rig, so every folder and file the constructor derives from Root belongs
        /// to this rig alone.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "synchronizer-core-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Falls in 3000 to 62999, and the server rank, the mailbox and service addresses, the MAPI
        /// account and the associate name are all built from it.
        /// </summary>
        public readonly int Rank = 3000 + new Random().Next(60000);
        public readonly string Mailbox, Admin, MapiAccount;
        public readonly int AssociateId;
        public readonly StartupContext Context;
        public readonly DataProvider Provider;

        static Rig()
        {
            // Runs once, before the first rig: after the object server starts, each table the
            // dictionary lists is looked up in information_schema and created only when the count
            // is zero.
            ObjectServerInitializer.Initialize(false, "LorvoNo Synchronizer Core Tests");
            var dictionary = ObjectServerHelper.GetInstance().GetDictionaryService();
            dictionary.Login(Dsn, Uid, Pwd, Schema);
            foreach (string table in dictionary.GetTables())
                if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = ? AND table_name = ?", Schema, table)) == 0)
                    dictionary.CreateTable(table, true);
        }

        /// <param name="mode">More program arguments, as /GC.</param>
        public Rig(params string[] mode)
        {
            Mailbox = "user" + Rank + "@core.test";
            Admin = "svc" + Rank + "@core.test";
            // The MAPI stand-in's account (address book entry) of the mailbox, kept in hex as UserConfig reads it.
            MapiAccount = "AB" + Rank.ToString("D6");
            // These variables and the configuration path are set before any user is added or any
            // settings are written, so they point into this rig's Root.
            Environment.SetEnvironmentVariable("EWS_STANDIN_STORE", Path.Combine(Root, "ews"));
            Environment.SetEnvironmentVariable("LORVONO_EXCHANGE_NATIVE_STORE", Path.Combine(Root, "mapi"));
            ConfigurationPathHelper.ConfigurationName = Path.Combine(Root, "config");
            Directory.CreateDirectory(Root);
            Logger.LogFilePath = Root;
            ExchangeStandIn.AddUser(Admin, Password, "Service", true);
            ExchangeStandIn.AddUser(Mailbox, Password, "Ann Berg");
            Directory.CreateDirectory(Path.Combine(Root, "mapi"));
            // One profile line named Sync, which Mapi() sets as the mail profile, followed by the
            // same password and the account above; gal.txt maps the display name that Link uses by
            // default to this account and the mailbox address.
            File.WriteAllText(Path.Combine(Root, "mapi", "profiles.txt"), "Sync|" + Password + "|" + MapiAccount + "|Exchange\n");
            File.WriteAllText(Path.Combine(Root, "mapi", "gal.txt"), "Ann Berg|" + MapiAccount + "|" + Mailbox + "\n");

            // The rank goes last as "/S" plus the number, for example "/S4711", after any extra
            // mode arguments.
            Context = StartupContext.ParseArguments(ManualArguments.Concat(mode).Concat(new[] { "/S" + Rank }).ToArray());
            // With one licence only the rig's own associate is started, even when more users are
            // linked under the rank.
            Context.LicensedUsers = 1;
            Provider = Context.CreateDatabaseConnection();
            // The person created here is logged under associate 0, because AssociateId is assigned
            // only once the call returns.
            AssociateId = AddAssociate("Ann", false);

            // User 0 holds the system-wide settings; a value of 1 here is what a user without a
            // setting of his own reads.
            var system = new UserConfig(new UserPreferenceProvider(Provider, 0, true), 0);
            system.OptionsSettings.DatabaseMutationInterval = 1;
            system.OptionsSettings.ExchangePullIntervalInSeconds = 1;
        }

        /// <summary>Links the associate to its mailbox: the syncusers row under this rig's rank.</summary>
        public void Link(string account, int associateId = 0, int rank = 0, string name = "Ann Berg")
        {
            // A zero argument means this rig's associate or rank, so neither can be set to 0
            // explicitly; every Ls marker starts at -1.
            Provider.Catalog.Syncusers.Insert(new Syncusers
            {
                AssociateId = associateId == 0 ? AssociateId : associateId, Rank = rank == 0 ? Rank : rank, UserstoreId = account, UserstoreName = name, OptCalendar = 1, OptTask = 1, OptContact = 1,
                LsSoAppInsert = -1, LsSoAppUpdate = -1, LsSoAppMoved = -1, LsSoAppDelete = -1, LsSoTaskInsert = -1, LsSoTaskUpdate = -1, LsSoTaskMoved = -1, LsSoTaskDelete = -1,
                LsSoContacts = -1, LsSoPerson = -1, LsSoSelContacts = -1, LsSoSelPerson = -1
            });
        }

        /// <summary>EWS mode: the system-wide EWS settings name the stand-in's URL and its service account.</summary>
        public Rig Ews()
        {
            // Only the system-wide EWS settings (user 0) are written, so each linked user reaches
            // the URL and service account through that fallback.
            var ews = new UserConfig(new UserPreferenceProvider(Provider, 0, true), 0).TechnicalEwsSettings;
            ews.Url = Url;
            ews.UserName = Admin;
            ews.Password = Password;
            ews.UseDelegation = true;
            // Linked by SMTP address, while Mapi() links by the address-book account.
            Link(Mailbox);
            // Returning the rig allows chains such as new Rig().Ews().Start().
            return this;
        }

        /// <summary>MAPI mode: no EWS URL, the mail profile of the MAPI stand-in.</summary>
        public Rig Mapi()
        {
            var system = new UserConfig(new UserPreferenceProvider(Provider, 0, true), 0);
            // MailProfile matches the profile name written to profiles.txt in the constructor.
            system.TechnicalEwsSettings.Url = string.Empty;
            system.TechnicalSettings.MailProfile = "Sync";
            system.TechnicalSettings.Password = Password;
            // Linked by the account, not the SMTP address, matching the second field of gal.txt.
            Link(MapiAccount);
            return this;
        }

        /// <summary>
        /// Google domain edition (/GC without /GP): the mailbox is a Google stand-in account, linked by its
        /// address as the Administrator links it; the service account that signs in as it is named in
        /// appSettings (google.appSettings.config, which App.config takes in), with a PKCS#12 key made here
        /// by openssl under the password GoogleAuthenticator opens it with.
        /// </summary>
        public Rig Google()
        {
            Environment.SetEnvironmentVariable("GOOGLE_STANDIN_STORE", Path.Combine(Root, "google"));
            // The first command makes a self-signed certificate with its key in Root; the second
            // packs both into service.p12, which appSettings names.
            foreach (string command in new[] { "req -x509 -newkey rsa:2048 -nodes -subj /CN=sync -days 2 -keyout key.pem -out cert.pem",
                "pkcs12 -export -in cert.pem -inkey key.pem -passout pass:notasecret -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 -out service.p12" })
                using (Process openssl = Process.Start(new ProcessStartInfo("openssl", command) { UseShellExecute = false, RedirectStandardError = true, WorkingDirectory = Root }))
                {
                    // Standard error is read to its end before waiting, so a full pipe cannot
                    // block openssl while the test waits for it to exit.
                    openssl.StandardError.ReadToEnd();
                    openssl.WaitForExit();
                }
            // The file sits in the shared base directory, so each Google() call replaces it for
            // the whole test process.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "google.appSettings.config"), "<appSettings><add key=\"ServiceAccountEmail\" value=\"sync@core.test\" />" +
                "<add key=\"ServicePrivateKey\" value=\"" + Path.Combine(Root, "service.p12") + "\" /><add key=\"googleSyncInterval\" value=\"15000\" /></appSettings>");
            // Without the refresh, ConfigurationManager would keep serving the appSettings section
            // it had already cached.
            ConfigurationManager.RefreshSection("appSettings");
            Link(Mailbox, name: Mailbox);
            return this;
        }

        public SynchronizerManager Start(bool service = false)
        {
            // The manager is a single shared instance, so a test stops it before starting another
            // rig.
            SynchronizerManager.Instance.Initialize(Provider, Context, service);
            return SynchronizerManager.Instance;
        }

        /// <summary>A CRM appointment (type 1) or task (type 2) of the associate, logged as SuperOffice logs it.</summary>
        public Appointment AddAppointment(short type, string location, DateTime start, int contactId = 0, int personId = 0, int taskIdx = 0)
        {
            var appointment = Appointment.GetDefault();
            appointment.AssociateId = AssociateId;
            appointment.Type = type;
            appointment.Status = 1;
            appointment.Location = location;
            // Times are Unix seconds; a start at 10:00 UTC gives an EndDate 3600 seconds later.
            appointment.DoBy = Unix(start);
            appointment.EndDate = Unix(start.AddHours(1));
            appointment.ContactId = contactId;
            appointment.PersonId = personId;
            appointment.TaskIdx = taskIdx;
            // The row is inserted first, then logged under the rig's associate.
            Assert.True(Provider.Catalog.Appointment.Insert(appointment));
            Provider.Log.Insert(appointment, AssociateId);
            return appointment;
        }

        /// <summary>An associate (a user of the CRM) with its person.</summary>
        public int AddAssociate(string firstName, bool deleted)
        {
            int person = AddPerson(0, firstName, "Berg" + Rank);
            // The next id is one above the current maximum, or 1 when the table is empty.
            int id = Convert.ToInt32(Scalar("SELECT COALESCE(MAX(associate_id), 0) + 1 FROM crm7.associate"));
            // The name is the upper-cased first name followed by the rank, for example ANN4711;
            // deleted is stored as 1 or 0.
            Scalar("INSERT INTO crm7.associate (associate_id, name, person_id, type, deleted) VALUES (?, ?, ?, 1, ?)", id, firstName.ToUpperInvariant() + Rank, person, deleted ? 1 : 0);
            return id;
        }

        /// <summary>A company with one person; returns the person.</summary>
        public Person AddContact(string company, string firstName, string lastName)
        {
            var contact = Contact.GetDefault();
            contact.Name = company;
            Assert.True(Provider.Catalog.Contact.Insert(contact));
            Provider.Log.Insert(contact, AssociateId);
            // The person is tied to the ContactId the contact holds after Insert, then read back
            // as a full Person.
            return Provider.Catalog.Person.SelectOne(AddPerson(contact.ContactId, firstName, lastName));
        }

        private int AddPerson(int contactId, string firstName, string lastName)
        {
            var person = Person.GetDefault();
            person.ContactId = contactId;
            person.Firstname = firstName;
            person.Lastname = lastName;
            // The insert is asserted, and the change is logged like the others, under AssociateId.
            Assert.True(Provider.Catalog.Person.Insert(person));
            Provider.Log.Insert(person, AssociateId);
            return person.PersonId;
        }

        public void Change(Appointment appointment, string location)
        {
            appointment.Location = location;
            // The update is written and then logged, the same order AddAppointment uses for an
            // insert.
            Assert.True(Provider.Catalog.Appointment.Update(appointment));
            Provider.Log.Update(appointment, AssociateId);
        }

        public void Delete(Appointment appointment)
        {
            // The delete result is not asserted, unlike the insert and update helpers.
            Provider.Catalog.Appointment.Delete(appointment.AppointmentId);
            Provider.Log.Delete(appointment, AssociateId);
        }

        public int Count(string from, params object[] values)
        {
            // The text is appended after "crm7.", so it may carry a WHERE clause with ? markers,
            // for example Count("associate WHERE deleted = ?", 1).
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM crm7." + from, values));
        }

        public static int Unix(DateTime time)
        {
            // Unspecified times count as local before conversion; 1970-01-01 00:01 UTC gives 60,
            // and fractions of a second are dropped.
            return (int)(time.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static object Scalar(string sql, params object[] values)
        {
            // ODBC binds parameters by their position among the ? markers, so the @p names only
            // keep the parameters apart and the values must come in order.
            using (var connection = new OdbcConnection("DSN=" + Dsn + ";UID=" + Uid + ";PWD=" + Pwd))
            using (var command = new OdbcCommand(sql, connection))
            {
                connection.Open();
                foreach (var value in values)
                    command.Parameters.AddWithValue("@p" + command.Parameters.Count, value);
                // Returns the first column of the first row, or null when the query yields no
                // rows.
                return command.ExecuteScalar();
            }
        }

        public static T Until<T>(Func<T> value, int seconds = 30, [CallerLineNumber] int line = 0) where T : class
        {
            T result = null;
            // The value is read before each 250 ms sleep, so with 30 seconds it is tried up to 120
            // times and returned as soon as it is not null.
            for (var waited = 0; waited < seconds * 1000 && (result = value()) == null; waited += 250)
                Thread.Sleep(250);
            Assert.True(result != null, "waited in vain, line " + line);
            return result;
        }

        /// <summary>
        /// The CallerLineNumber value puts the caller's position in the failure message, showing
        /// which wait ran out.
        /// </summary>
        public static void Until(Func<bool> condition, int seconds = 30, [CallerLineNumber] int line = 0)
        {
            for (var waited = 0; waited < seconds * 1000 && !condition(); waited += 250)
                Thread.Sleep(250);
            // The condition is checked once more after the loop, so one that turns true at the
            // deadline still passes.
            Assert.True(condition(), "waited in vain, line " + line);
        }

        /// <summary>
        /// Runs the program (bin/Debug) in a child process as start.sh does, behind a host that
        /// answers each message box (Yes to the Exchange-mode question) and prints its text.
        /// Returns the texts.
        /// </summary>
        public static List<string> RunProgram(params string[] arguments)
        {
            // The host is compiled once per test process, since the folder is named after the
            // process id and later calls reuse the file.
            string folder = Path.Combine(Path.GetTempPath(), "synchronizer-host-" + Process.GetCurrentProcess().Id);
            string host = Path.Combine(folder, "host.exe");
            if (!File.Exists(host))
            {
                Directory.CreateDirectory(folder);
                var parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Windows.Forms.dll" }, host) { GenerateExecutable = true };
                var result = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(parameters, HostSource);
                Assert.False(result.Errors.HasErrors, string.Join("\n", result.Errors.Cast<CompilerError>()));
            }
            // The program's configuration is copied as host.exe.config because the host is the
            // process's entry assembly, and its configuration file is the one that gets read.
            File.Copy(Path.Combine(Bin, "LorvoNo Synchronizer.exe.config"), host + ".config", true);
            File.Copy(Path.Combine(Bin, "LorvoNo.Licensing.Client.endpoint.config"), Path.Combine(folder, "LorvoNo.Licensing.Client.endpoint.config"), true);

            var info = new ProcessStartInfo("mono", "\"" + host + "\" \"" + Path.Combine(Bin, "LorvoNo Synchronizer.exe") + "\" " + string.Join(" ", arguments))
            { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Bin };
            // MONO_PATH lets the host resolve the program's assemblies from Bin; MONO_IOMAP set to
            // all makes file paths case-insensitive.
            info.EnvironmentVariables["MONO_PATH"] = Bin;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var texts = new List<string>();
            using (Process child = Process.Start(info))
            {
                // Output arrives on another thread, hence the lock; only lines with the DIALOG
                // prefix are kept, minus its eight characters.
                child.OutputDataReceived += (sender, e) => { if (e.Data != null && e.Data.StartsWith("DIALOG: ")) lock (texts) texts.Add(e.Data.Substring(8)); };
                child.BeginOutputReadLine();
                // The child is killed after 60 seconds, and the second wait lets the redirected
                // output finish before the texts are copied.
                if (!child.WaitForExit(60000))
                    child.Kill();
                child.WaitForExit();
            }
            lock (texts)
                return texts.ToList();
        }

        /// <summary>
        /// A background thread checks the open forms every 300 ms and answers each form that has a
        /// msgbox_text field once, as the seen set keeps track of them; BeginInvoke sets the result
        /// on the form's own thread, and Environment.Exit ends the child even when threads of the
        /// program are still running.
        /// </summary>
        private const string HostSource = @"
using System; using System.Collections.Generic; using System.Linq;
using System.Runtime.CompilerServices; using System.Reflection; using System.Threading; using System.Windows.Forms;
static class Host
{
    [STAThread]
    static void Main(string[] args)
    {
        var seen = new HashSet<Form>();
        new Thread(() =>
        {
            while (true)
            {
                Thread.Sleep(300);
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    FieldInfo field = form.GetType().GetField(""msgbox_text"", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (field == null || !seen.Add(form)) continue;
                    string text = (string)field.GetValue(form);
                    Console.WriteLine(""DIALOG: "" + text.Replace(""\r"", "" "").Replace(""\n"", "" ""));
                    Form f = form;
                    f.BeginInvoke(new Action(() => f.DialogResult = text.Contains(""Exchange mode"") ? DialogResult.Yes : DialogResult.OK));
                }
            }
        }) { IsBackground = true }.Start();
        Assembly.LoadFrom(args[0]).EntryPoint.Invoke(null, new object[] { args.Skip(1).ToArray() });
        Environment.Exit(0);
    }
}";
    }
}
