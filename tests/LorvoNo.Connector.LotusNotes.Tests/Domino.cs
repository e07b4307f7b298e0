/*
 * Sets up a shared test fixture for Lotus Notes synchronization. It creates two users and starts a
 * Domino server process under mono, on a free port with a temporary store. It writes the server
 * into the CRM database's technical settings and joins a CrmAgent to a LotusNotesDataAgent in an
 * Engine. Tests post CrmMessage objects through CrmAgent.Post, which blocks on the work item's
 * Done event. They then read results from CrmAgent.Received or from the store's XML files through
 * Calendar(). Dispose kills the server, stops the engine, clears the server settings and link
 * rows, and deletes the store.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Alnerix.Common.Utils;
using CalbeNia.Journalling;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DictionarySDK;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Connector.Queue;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using Xunit;
using UserConfig = LorvoNo.Synchronizer.Administrator.Configuration.Entities.UserConfig;

namespace LorvoNo.Connector.Lotus.Notes.Tests
{
    /// <summary>
    /// xUnit builds one Domino for all test classes in the "Domino" collection and disposes it
    /// after the last one.
    /// </summary>
    [CollectionDefinition("Domino")]
    public class DominoCollection : ICollectionFixture<Domino> { }

    /// <summary>
    /// The Domino stand-in (stubs/DominoServer) on a free port with a store of its own, the CRM database stand-in for
    /// the settings, and an engine joining a CRM-side agent to the real LotusNotesDataAgent as the Synchronizer does.
    /// </summary>
    public class Domino : IDisposable
    {
        /// <summary>
        /// Admin's password "secret" is also stored, Base64-encoded, in the authentication
        /// settings; the other user is the one synchronized.
        /// </summary>
        public const string Anna = "CN=Anna Berg/O=Acme", Admin = "CN=Admin/O=Acme";
        /// <summary>
        /// One port for the Domino server and one for the connector address the server is told
        /// about.
        /// </summary>
        public readonly int Port = FreePort(), ConnectorPort = FreePort();
        /// <summary>
        /// A unique store folder per fixture, deleted in Dispose.
        /// </summary>
        public readonly string Store = Path.Combine(Path.GetTempPath(), "domino-" + Guid.NewGuid().ToString("N"));
        public readonly string Address, ConnectorAddress;
        public readonly DataProvider Crm = new DataProvider();
        /// <summary>
        /// System holds the system-wide technical settings; User is the synchronized user.
        /// </summary>
        public readonly UserConfig System, User;
        public readonly Engine Engine = new Engine();
        public readonly LotusNotesDataAgent Notes = new LotusNotesDataAgent();
        public readonly CrmAgent CrmSide = new CrmAgent();
        private readonly Process server;

        public Domino()
        {
            Address = "http://127.0.0.1:" + Port + "/servlet/std";
            ConnectorAddress = "http://127.0.0.1:" + ConnectorPort;
            // Users are created before the server starts; Run fails the test on a nonzero exit
            // code.
            Run("adduser", "--name", Admin, "--password", "secret");
            Run("adduser", "--name", Anna, "--password", "pw", "--email", "anna@acme.test", "--mailfile", "mail/aberg.nsf", "--server", "MAIL/ACME");
            // Serve returns only once the port accepts TCP connections.
            server = Serve(Port, Store, "Basic");

            Crm.OpenODBC("LorvoNoCRM", "crm", "crm", "crm7");
            var dictionary = new DictionaryManager();
            dictionary.Login("LorvoNoCRM", "crm", "crm", "crm7");
            // Creates only the default dictionary tables missing from schema crm7, counted through
            // information_schema; existing tables are left as they are.
            foreach (var table in DictionarySetDefault.GetDefault().Tables.Where(t => Convert.ToInt32(Sql("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = 'crm7' AND table_name = ?", t.Name)) == 0))
                dictionary.CreateTable(table, "", true);

            // The Administrator's Technical Settings: one Domino server with Basic authentication. The server lists are
            // system-wide whatever the owner; the connector address is kept under an owner of the test's own.
            System = new UserConfig(new UserPreferenceProvider(Crm, NewOwner(), false), 0);
            System.TechnicalSettings.SOConnectorAddress = ConnectorAddress;
            // Cleared first so that entries left by an earlier run do not remain beside this one.
            ClearServers();
            var settings = System.TechnicalSettings;
            // The four lists each get one entry starting with the same "1|" prefix.
            settings.LotesNotesServerAddresses.Add("1|" + Address);
            settings.LotesNotesServerNames.Add("1|MAIL/ACME");
            settings.LotesNotesServerOptions.Add("1|/servlet/dts:1:0:0:0");
            // User name and password are Base64-encoded from UTF-8 through Base64.
            settings.LotesNotesServerAuthentication.Add("1|1:" + Base64(Admin) + ":" + Base64("secret"));

            // A user linked to Anna's mail file on MAIL/ACME.
            User = new UserConfig(new UserPreferenceProvider(Crm, NewOwner(), true), 0);
            // The Syncusers row is only set on the configuration here; it is not inserted into the
            // database.
            User.User = new Syncusers { UserstoreId = Anna, UserstoreName = "mail/aberg.nsf", Emailaddress = "MAIL/ACME", OptCalendar = 1, OptTask = 1 };

            // The same order the Google rig uses: register both agents, connect them, register the
            // users, finish setup, then initialize and start.
            Engine.RegisterAgent(CrmSide);
            Engine.RegisterAgent(Notes);
            new Connection(CrmSide, Notes);
            Notes.RegisterSystemWideUser(System);
            Assert.True(Notes.RegisterUser(User));
            Notes.SetupFinished();
            Engine.Initialize();
            Engine.Start();
        }

        public void Dispose()
        {
            // The server is killed before the engine stops.
            server.Kill();
            Engine.Stop();
            ClearServers();
            // Removes the link rows that Link wrote for this user.
            Sql("DELETE FROM crm7.syncsoapp WHERE associate_id = ?", User.Id);
            Directory.Delete(Store, true);
        }

        private void ClearServers()
        {
            var settings = System.TechnicalSettings;
            // Empties all four server lists, so the settings hold no Domino server after Dispose.
            foreach (var list in new[] { settings.LotesNotesServerAddresses, settings.LotesNotesServerNames, settings.LotesNotesServerOptions, settings.LotesNotesServerAuthentication })
                foreach (var item in list)
                    list.Delete(item);
        }

        public static object Sql(string sql, params object[] values)
        {
            // Each call opens and disposes its own connection.
            using (var connection = new System.Data.Odbc.OdbcConnection("DSN=LorvoNoCRM;UID=crm;PWD=crm"))
            using (var command = new System.Data.Odbc.OdbcCommand(sql, connection))
            {
                connection.Open();
                foreach (var value in values)
                    command.Parameters.AddWithValue("@p" + command.Parameters.Count, value);
                // ExecuteScalar gives the first column of the first row, or null when there is
                // none; for example, the result of COUNT(*) or null after a DELETE.
                return command.ExecuteScalar();
            }
        }

        public static int NewOwner()
        {
            // Gives a value from 300000000 to 399999999 inclusive, used both as an owner id and as
            // a link row id.
            return 300000000 + new Random().Next(100000000);
        }

        public static string Base64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static int FreePort()
        {
            // Port 0 lets the operating system choose a free loopback port, which is read back and
            // released before it is returned.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string Exe()
        {
            // Walks up from the test's base directory through each parent until it finds
            // bin/Debug/DominoServer.exe, and throws if no ancestor has it.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "bin", "Debug", "DominoServer.exe")))
                    return Path.Combine(dir.FullName, "bin", "Debug", "DominoServer.exe");
            throw new FileNotFoundException("DominoServer.exe");
        }

        private static ProcessStartInfo Info(string verb, string store, string[] args)
        {
            // Every argument is wrapped in double quotes; for example, Run("adduser", "--name",
            // "X") gives "\"<exe>\" adduser --store \"<store>\" \"--name\" \"X\"".
            var line = "\"" + Exe() + "\" " + verb + " --store \"" + store + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\""));
            // Runs the server executable under mono with both output streams redirected.
            return new ProcessStartInfo("mono", line) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        }

        /// <summary>Runs a command of the stand-in on this store and gives what it printed.</summary>
        public string Run(string verb, params string[] args)
        {
            return RunAt(Store, verb, args);
        }

        public static string RunAt(string store, string verb, params string[] args)
        {
            using (var process = Process.Start(Info(verb, store, args)))
            {
                // All of stdout is read before WaitForExit, and stderr becomes the assertion
                // message on failure.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, process.StandardError.ReadToEnd());
                return output.Trim();
            }
        }

        /// <summary>Starts the stand-in's servlets and waits until they listen.</summary>
        public Process Serve(int port, string store, string authentication)
        {
            // The connector address is passed with a trailing slash.
            var process = Process.Start(Info("serve", store, new[] { "--port", port.ToString(), "--authentication", authentication, "--connectorurl", ConnectorAddress + "/" }));
            // Reading both streams asynchronously keeps the long-running child from blocking on
            // full pipe buffers; the lines themselves are discarded.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Polls until a TCP connect to the port succeeds, for at most about 20 seconds.
            Until(() =>
            {
                try { using (new TcpClient("127.0.0.1", port)) return true; }
                catch (SocketException) { return false; }
            });
            return process;
        }

        /// <summary>The entries of Anna's Domino calendar.</summary>
        public SonoCalendar[] Calendar()
        {
            // Reads the synchronized user's calendar folder in the store, one XML file per entry,
            // and gives an empty array if the folder does not exist yet.
            var folder = Path.Combine(Store, "mail", "cn_anna_berg_o_acme");
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml").Select(f => XmlSerializerHelper.DeserializeObject<SonoCalendar>(File.ReadAllText(f))).ToArray() : new SonoCalendar[0];
        }

        public static void Until(Func<bool> condition)
        {
            // Checks up to 200 times, 100 ms apart (about 20 s), then asserts one final check.
            for (var i = 0; i < 200 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        /// <summary>A link row as the CRM side keeps it for an appointment it synchronizes.</summary>
        public void Link(int appointmentId, string externalId)
        {
            // The link row's own id also comes from NewOwner, and recurring is always 0.
            Sql("INSERT INTO crm7.syncsoapp (syncsoapp_id, associate_id, appointment_id, external_id, recurring) VALUES (?, ?, ?, ?, 0)", NewOwner(), User.Id, appointmentId, externalId);
        }
    }

    /// <summary>
    /// The CRM side: posts appointments and to-dos as the SuperOffice agent builds them, and keeps what reaches it as
    /// "action type subject".
    /// </summary>
    public class CrmAgent : IDataAgent
    {
        /// <summary>
        /// Items are strings of the form "action type subject", for example "Added appointment
        /// Lunch".
        /// </summary>
        public BlockingCollection<string> Received = new BlockingCollection<string>();
        public Engine Engine;
        public Connection Connection;

        public long AgentId { get; set; }
        public string Name { get { return "crm"; } }
        public string Description { get { return "crm"; } }
        public IMessageCatalog Catalog { get { return null; } }
        public IJournalSource JournalSource { get { return null; } }
        public event MessageInitializeDelegate MessageInitialize { add { } remove { } }

        public void Initialize() { }
        public void Synchronize() { }
        public void StartHousekeeping(DateTime utcLastRun) { }
        public void Start() { }
        public void Stop() { }
        public void RegisterEngine(Engine engine) { Engine = engine; }
        public void RegisterConnection(Connection connection) { Connection = connection; }

        /// <summary>The hash of the last message, by which the CRM side tells a change from a repeat.</summary>
        public string LastHash;

        public MessageProcessingResult PostMessage(IMessage message, MessageAction action)
        {
            var calendar = (ICalendarMessage)message;
            // LastHash is overwritten on every message, so it always reflects the most recent one.
            LastHash = calendar.MessageHash.Value.GetValue<MessageHasher>().ComputeHashString();
            // The type is "task" for ITaskMessage and "appointment" for any other calendar
            // message.
            Received.Add(action + " " + (message is ITaskMessage ? "task" : "appointment") + " " + calendar.Subject.Value.String);
            return MessageProcessingResult.Success;
        }

        public string Next()
        {
            string received;
            // Fails the test if nothing arrives within 20 seconds.
            Assert.True(Received.TryTake(out received, 20000), "nothing reached the CRM side");
            return received;
        }

        /// <summary>Posts a change and waits until the Lotus Notes agent has handled it.</summary>
        public MessageProcessingResult Post(CrmMessage message, MessageAction action)
        {
            var item = new CrmWorkItem(this, message, action);
            Engine.PostMessageWorkItem(item);
            // Waits up to 30 seconds; Result is read only after Processed has set Done.
            Assert.True(item.Done.Wait(30000));
            return item.Result;
        }
    }

    /// <summary>An appointment or to-do with the fields the SuperOffice agent gives: Id, SourceUser (the user's
    /// configuration), Subject, Start, End and a settable ExternalId from its link table.</summary>
    public class CrmMessage : MessageContext
    {
        public readonly Type Type;
        public IDataValue ExternalId;

        public CrmMessage(Type type, int id, UserConfig user, string subject, DateTime start, IMessageId externalId = null)
        {
            Type = type;
            // A given externalId is wrapped in a DataValue typed as IMessageId; null leaves
            // ExternalId unset.
            ExternalId = externalId == null ? null : new DataValue(typeof(IMessageId), externalId);
            RegisterFieldSource("Id", () => id);
            RegisterFieldSource("SourceUser", () => user);
            RegisterFieldSource("Subject", () => subject);
            RegisterFieldSource("Start", () => start);
            // End is always one hour after Start.
            RegisterFieldSource("End", () => start.AddHours(1));
            // The getter and setter let the agent read the link and write a new ExternalId back
            // into this object.
            RegisterFieldSource<string>("ExternalId", (out IDataValue value) => value = ExternalId, value => ExternalId = value);
        }

        /// <summary>
        /// Wraps whatever a field source returns in a DataValue through SetValueStrong.
        /// </summary>
        protected override IDataValue FieldGet<TField>(FieldGetter<TField> fieldGetter)
        {
            var value = new DataValue(string.Empty);
            value.SetValueStrong(fieldGetter());
            return value;
        }
    }

    /// <summary>
    /// Each work item is its own queue key and equals only itself, so two posts are never treated
    /// as one queue item.
    /// </summary>
    public class CrmWorkItem : MessageWorkItem, IMessageQueueKey
    {
        private readonly CrmMessage message;
        public MessageProcessingResult Result;
        public ManualResetEventSlim Done = new ManualResetEventSlim();

        public CrmWorkItem(CrmAgent agent, CrmMessage message, MessageAction action)
        {
            source = agent;
            connection = agent.Connection;
            // messageType is the base class field that OpenMessage and ToStringIdentifier read.
            messageType = message.Type;
            this.message = message;
            this.action = action;
        }

        public override IMessageQueueKey Key { get { return this; } }
        public override object UserRef { get { return null; } }
        public IDataAgent Agent { get { return source; } }

        public override IMessageHandle OpenMessage()
        {
            // Builds a message proxy of the CrmMessage's type over its registered field sources.
            return new MessageHandle((IMessage)MessageDescriptors.GetDescriptor(messageType).MessageProxy.CreateInstance(message));
        }

        public override void Processed(IMessageHandle handle, MessageProcessingResult result)
        {
            // Result is stored before Done is set, so Post never reads it too early.
            Result = result;
            Done.Set();
        }

        public override bool IsMessageStillValid() { return true; }
        public override string ToStringIdentifier() { return "crm " + messageType.Name; }
        public bool Equals(IMessageQueueKey other) { return ReferenceEquals(this, other); }
        public bool EqualsFindItem(IMessageQueueKey other) { return ReferenceEquals(this, other); }
    }
}
