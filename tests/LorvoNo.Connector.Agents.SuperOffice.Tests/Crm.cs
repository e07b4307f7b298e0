/*
 * Builds a test fixture around one agent. It creates any of the schema's default tables that are
 * missing, opens a data provider over ODBC, and registers a fresh user plus a system-wide user
 * with the agent. It then wires the agent to an in-process sink through an engine and a
 * connection. Tests drive it from both ends: they write rows and read what the sink collected with
 * Next and NothingMore, or they build messages with Incoming and Post and check tables with
 * Scalar. The constructor must finish before any helper is used, and Dispose stops the engine.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using LorvoNo.Connector.Agents.SuperOffice.Backend;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DictionarySDK;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using Xunit;

namespace LorvoNo.Connector.Agents.SuperOffice.Tests
{
    /// <summary>
    /// The SuperOffice agent joined to an engine as the Synchronizer does it, over the CRM
    /// database stand-in (stubs/CrmDatabase), with a user of its own and a sink agent as the other
    /// side. Rows are written as SuperOffice writes them: the row, then its traveltransactionlog row.
    /// </summary>
    public class Crm : IDisposable
    {
        public const string Dsn = "LorvoNoCRM", User = "crm", Password = "crm", Schema = "crm7";

        public DataProvider Provider;
        public DataAgent Agent;
        public SinkAgent Sink = new SinkAgent();
        /// <summary>
        /// Created with the fixture so the constructor can attach a journal to its queue before
        /// Initialize.
        /// </summary>
        public Engine Engine = new Engine();
        public Connection Connection;
        public UserConfig Config;
        /// <summary>
        /// Milliseconds since year 1 modulo 1,000,000,000, plus 100000 and a random 0 to 999, so
        /// the largest possible value is 1,000,100,998 and still fits an int.
        /// </summary>
        public int UserId = 100000 + (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond % 1000000000) + new Random().Next(1000);

        /// <summary>With a journal the queue is kept there and the engine is not started.</summary>
        public Crm(Action<UserConfig> configure = null, string journal = null, int userId = 0)
        {
            // A nonzero userId replaces the generated one, so a test can work with a known user.
            if (userId != 0)
                UserId = userId;
            // The journal is set on the queue before the engine is initialised and started below.
            if (journal != null)
                Engine.Queue.Journal = new CalbeNia.Journalling.JournalManager(journal);
            var manager = new DictionaryManager();
            manager.Login(Dsn, User, Password, Schema);
            foreach (var table in DictionarySetDefault.GetDefault().Tables)
            {
                // A default table is created only when information_schema has no row for it in
                // this schema, so existing tables and their data survive repeated runs; the table
                // name travels as an ODBC parameter.
                if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = '" + Schema + "' AND table_name = ?", table.Name)) == 0)
                    manager.CreateTable(table, "", true);
            }

            Provider = new DataProvider();
            Provider.OpenODBC(Dsn, User, Password, Schema);
            // The user's settings are read through a preference provider bound to UserId, and the
            // configure callback adjusts them before the agent registers the user, which is why
            // tests set FollowUpSettings there.
            Config = new UserConfig(new UserPreferenceProvider(Provider, UserId, false), 0);
            if (configure != null)
                configure(Config);

            Agent = new DataAgent(Provider);
            Engine.RegisterAgent(Agent);
            Engine.RegisterAgent(Sink);
            Connection = new Connection(Agent, Sink);
            // A failed registration fails the fixture at once; the second registration is for user
            // id 0 with the system-wide flag.
            Assert.True(Agent.RegisterUser(Config));
            Agent.RegisterSystemWideUser(new UserConfig(new UserPreferenceProvider(Provider, 0, true), 0));
            // SetupFinished, Initialize and Start run after both registrations, in this order;
            // with a journal the engine is initialised but not started.
            Agent.SetupFinished();
            Engine.Initialize();
            if (journal == null)
                Engine.Start();
            // The first change detection of a user only moves its trackers to the end of the log.
            Agent.Synchronize();
        }

        /// <summary>The other side's id of an item it was sent (hex, as message ids are).</summary>
        public static string Ext(int id) { return "e0" + id.ToString("x8"); }

        /// <summary>
        /// Looks the user up in the agent on each read, so it shows the agent's current state for
        /// UserId.
        /// </summary>
        public UserState State { get { return Agent.FindUser(UserId); } }

        public Appointment WriteAppointment(DateTime start, short type = 1, int taskIdx = 0, int contactId = 0)
        {
            // Fills a default appointment for this user lasting one hour from start, with times as
            // Unix times, inserts it, then logs it as a change by UserId; the inserted object is
            // returned so tests can compare ids.
            var appointment = Appointment.GetDefault();
            appointment.AssociateId = UserId;
            appointment.DoBy = SuperOfficeTools.ToUnixTime(start);
            appointment.EndDate = SuperOfficeTools.ToUnixTime(start.AddHours(1));
            appointment.Type = type;
            appointment.Status = 1;
            appointment.TaskIdx = taskIdx;
            appointment.ContactId = contactId;
            Provider.Catalog.Appointment.Insert(appointment);
            Provider.Log.Insert(appointment, UserId);
            return appointment;
        }

        public Received Next()
        {
            Received received;
            // Blocks for at most 10 seconds; a missing message fails the test instead of hanging
            // it.
            Assert.True(Sink.Received.TryTake(out received, 10000), "no message arrived");
            return received;
        }

        public void NothingMore()
        {
            Received received;
            // Waits 1.5 seconds; a message arriving in that time fails the test and is printed
            // through Received.ToString.
            Assert.False(Sink.Received.TryTake(out received, 1500), "unexpected message: " + received);
        }

        /// <summary>An incoming message from the other side, handed on as the router does.</summary>
        public MessageProcessingResult Post<TMessage>(MessageAction action, IncomingContext context) where TMessage : class, IMessage
        {
            // The descriptor of TMessage creates a message proxy whose fields are read from the
            // context; posting with the sink as sender hands it to the agent as if it came from
            // the other side.
            var message = (IMessage)MessageDescriptors.GetDescriptor(typeof(TMessage)).MessageProxy.CreateInstance(context);
            return Connection.PostMessage(Sink, message, action);
        }

        public IncomingContext Incoming(string externalId, DateTime start, string body)
        {
            // The hash covers the body and then the start, so two contexts with the same body and
            // start carry the same hash, which is what lets a repeated Modified be skipped.
            var hasher = new MessageHasher();
            hasher.Add(body);
            hasher.Add(start);
            // Both parts of the message id are the external id; start and end are sent in UTC, one
            // hour apart.
            return new IncomingContext()
                .Set("Id", (IMessageId)new MessageId(externalId, externalId))
                .Set("SourceUser", UserId)
                .Set("MessageHash", hasher)
                .Set("IsRecurring", false)
                .Set("Start", start.ToUniversalTime())
                .Set("End", start.AddHours(1).ToUniversalTime())
                .Set("Body", body);
        }

        public object Scalar(string sql, params object[] values)
        {
            // A new ODBC connection is opened and closed for every call, apart from the provider's
            // own connection.
            using (var connection = new System.Data.Odbc.OdbcConnection("DSN=" + Dsn + ";UID=" + User + ";PWD=" + Password))
            using (var command = new System.Data.Odbc.OdbcCommand(sql.Replace("@", Schema + "."), connection))
            {
                connection.Open();
                // Values are bound in order as p0, p1 and so on; ODBC matches them to the ?
                // markers by position, so they must follow the markers' order in the SQL.
                foreach (var value in values)
                    command.Parameters.AddWithValue("p" + command.Parameters.Count, value);
                // ExecuteScalar returns the first column of the first row, or null when no row
                // matches, which tests use to check that a row is gone.
                return command.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            // Only the engine is stopped; rows written during the test stay in the database.
            Engine.Stop();
        }
    }

    /// <summary>What the other side was given: message kind, action and a few fields.</summary>
    public class Received
    {
        public string Kind;
        public MessageAction Action;
        /// <summary>
        /// Id and User are filled from calendar messages; contacts fill Id and Name only.
        /// </summary>
        public int Id;
        public int User;
        public DateTime? Start;
        public string Name;

        /// <summary>
        /// The action's numeric value indexes the name array, so the name shown depends on the
        /// enum's numeric values.
        /// </summary>
        public override string ToString() { return Kind + " " + new[] { "Added", "Removed", "Modified", "None" }[(int)Action] + " " + Id + " " + Start + " " + Name; }
    }

    /// <summary>The other side of the connection: keeps what it is sent.</summary>
    public class SinkAgent : IDataAgent
    {
        /// <summary>
        /// A blocking collection, so the test thread can wait for items added from elsewhere;
        /// filled by PostMessage and drained by Crm.Next and NothingMore.
        /// </summary>
        public BlockingCollection<Received> Received = new BlockingCollection<Received>();

        public long AgentId { get; set; }
        public string Name { get { return "sink"; } }
        public string Description { get { return "sink"; } }
        /// <summary>
        /// No catalog, no journal source and empty lifecycle members: the sink only receives.
        /// </summary>
        public IMessageCatalog Catalog { get { return null; } }
        public CalbeNia.Journalling.IJournalSource JournalSource { get { return null; } }
        public event MessageInitializeDelegate MessageInitialize { add { } remove { } }
        public void Initialize() { }
        public void Synchronize() { }
        public void StartHousekeeping(DateTime utcLastRun) { }
        public void Start() { }
        public void Stop() { }
        public void RegisterEngine(Engine engine) { }
        public void RegisterConnection(Connection connection) { }

        public MessageProcessingResult PostMessage(IMessage message, MessageAction action)
        {
            // A message that is neither calendar nor contact is still recorded, with only its
            // action set.
            var received = new Received { Action = action };
            var calendar = message as ICalendarMessage;
            var contact = message as IContactMessage;
            if (calendar != null)
            {
                // Task is checked here because a task message also passes the calendar cast above.
                received.Kind = message is ITaskMessage ? "task" : "appointment";
                received.Id = (int)calendar.Id.Value.Integer;
                received.User = (int)calendar.SourceUser.Value.Integer;
                // Start is read only when the field is available, otherwise Received.Start stays
                // null.
                if (Field.IsAvailable(calendar.Start))
                    received.Start = calendar.Start.Value.DateTime;
            }
            else if (contact != null)
            {
                received.Kind = "contact";
                received.Id = (int)contact.ContactId.Value.Integer;
                received.Name = contact.CompanyName.Value.String;
            }
            // As the other side does, an item it creates gets its id written back.
            if (calendar != null && action == MessageAction.Added)
                calendar.ExternalId.Value = new DataValue(typeof(IMessageId), new MessageId(Crm.Ext(received.Id), Crm.Ext(received.Id)));
            // The id is written back before the item is added, so it is in place before a waiting
            // test can take the item.
            Received.Add(received);
            // Every message is accepted, whatever its kind or action.
            return MessageProcessingResult.Success;
        }
    }

    /// <summary>A message of the other side, with the fields it is given.</summary>
    public class IncomingContext : MessageContext
    {
        /// <summary>
        /// Returns the context itself so field settings can be chained.
        /// </summary>
        public IncomingContext Set<T>(string name, T value)
        {
            RegisterFieldSource<T>(name, () => value);
            return this;
        }

        protected override IDataValue FieldGet<TField>(FieldGetter<TField> fieldGetter)
        {
            // Starts from an empty-string value and replaces it with the getter's result through
            // SetValueStrong.
            var value = new DataValue(string.Empty);
            value.SetValueStrong(fieldGetter());
            return value;
        }
    }
}
