using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CalbeNia.Journalling;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Exchange.WebServices.StandIn;
using ExchangeDataAgent = LorvoNo.Connector.Agents.Exchange.DataAgent;

namespace LorvoNo.Connector.Agents.Exchange.Tests
{
    /// <summary>
    /// The Exchange agent joined to an engine as the synchronizer core joins it, with a CRM-side
    /// agent that keeps what it is sent, over a fresh stand-in store with an admin and Ann.
    /// </summary>
    public class Harness : IDisposable
    {
        public const string Url = "https://127.0.0.1/EWS/Exchange.asmx", Admin = "svc@test.local", Ann = "ann@test.local", Password = "pw";
        /// <summary>
        /// A new folder per harness, named with a GUID, holds the store and the configuration and
        /// is deleted by Dispose.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "exchange-agent-" + Guid.NewGuid().ToString("N"));
        public readonly Engine Engine = new Engine();
        /// <summary>
        /// The ten-minute pull period keeps pull notices out of most tests; a test that wants them
        /// lowers it before Start.
        /// </summary>
        public readonly ExchangeDataAgent Agent = new ExchangeDataAgent { EwsMode = true, PullTimerPeriod = TimeSpan.FromMinutes(10) };
        public readonly CrmAgent Crm = new CrmAgent();
        public UserConfig User;

        public Harness()
        {
            // The store and configuration paths are pointed into Root before the users are added
            // and the agents registered.
            Environment.SetEnvironmentVariable("EWS_STANDIN_STORE", Path.Combine(Root, "ews"));
            ConfigurationPathHelper.ConfigurationName = Path.Combine(Root, "config");
            ExchangeStandIn.AddUser(Admin, Password, "Service", true);
            ExchangeStandIn.AddUser(Ann, Password, "Ann Berg");
            Engine.RegisterAgent(Agent);
            Engine.RegisterAgent(Crm);
            // The Connection object is not kept; it is built only to join the Exchange agent to
            // the CRM agent.
            new Connection(Agent, Crm);
        }

        /// <summary>Logs on, registers Ann's mailbox and starts the engine.</summary>
        public Harness Start(string url = Url, params string[] preferences)
        {
            Agent.Login(url, Admin, Password, "", false, false, 0, null);
            Engine.Initialize();
            // User is set inside the call so that Message can read its Id; registration must
            // succeed or the test fails here.
            Assert(Agent.RegisterUser(User = NewUser(Ann, preferences)));
            Engine.Start();
            return this;
        }

        public static UserConfig NewUser(string account, params string[] preferences)
        {
            var config = new UserConfig(new Preferences(preferences), 1);
            config.User = new Syncusers { UserstoreId = account, OptCalendar = 1, OptTask = 1, OptContact = 1 };
            return config;
        }

        /// <summary>
        /// This wrapper takes the name Assert, so the rest of the class writes Xunit.Assert in
        /// full.
        /// </summary>
        private static void Assert(bool condition) { Xunit.Assert.True(condition); }

        /// <summary>Ann's own view of her mailbox.</summary>
        public ExchangeService Mailbox()
        {
            // A new service is created per call with UTC as its time zone, so item times come back
            // in UTC.
            return new ExchangeService(TimeZoneInfo.Utc) { Url = new Uri(Url), Credentials = new WebCredentials(Ann, Password) };
        }

        public List<T> Items<T>(WellKnownFolderName folder) where T : Item
        {
            // Only the first 100 items of the folder are read, and OfType drops items of other
            // types.
            return Mailbox().FindItems(folder, new ItemView(100)).Items.OfType<T>().ToList();
        }

        /// <summary>Runs a synchronization and waits until the agent is idle again.</summary>
        public void Synchronize()
        {
            Agent.Synchronize();
            Until(() => Agent.SynchronizationIdle());
        }

        public static void Until(Func<bool> condition, int milliseconds = 10000)
        {
            // Polls every 50 ms until the condition holds or the time runs out, then checks once
            // more so that a timeout fails the test; the default 10000 ms allows 200 polls.
            for (var waited = 0; waited < milliseconds && !condition(); waited += 50)
                Thread.Sleep(50);
            Xunit.Assert.True(condition());
        }

        /// <summary>A CRM message of the given kind over the given field values.</summary>
        public TMessage Message<TMessage>(params object[] fieldsAndValues) where TMessage : class, IMessage
        {
            // Every message starts with SourceUser set to the registered user's id and ExternalId
            // null; the name/value pairs then override these, so ("ExternalId", id) replaces the
            // null.
            var values = new Dictionary<string, object> { { "SourceUser", (long)User.Id }, { "ExternalId", null } };
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
                values[(string)fieldsAndValues[i]] = fieldsAndValues[i + 1];
            return (TMessage)MessageDescriptors.GetDescriptor(typeof(TMessage)).MessageProxy.CreateInstance(new CrmContext(values));
        }

        public void Dispose()
        {
            Engine.Stop();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }

    /// <summary>Field values of a CRM message; a field that is written keeps the value.</summary>
    public class CrmContext : MessageContext
    {
        public CrmContext(Dictionary<string, object> values)
        {
            // Each field's getter and setter share one dictionary entry, so a value the agent
            // writes, such as ExternalId, is what later reads and the test see.
            foreach (var name in values.Keys.ToList())
            {
                var key = name;
                RegisterFieldSource<object>(key, (out IDataValue value) => { value = Wrap(values[key]); }, value => values[key] = value);
            }
        }

        private static IDataValue Wrap(object value)
        {
            // A null or an IDataValue is returned as it is.
            if (value == null || value is IDataValue) return (IDataValue)value;
            if (value is IMessageId) return new DataValue(typeof(IMessageId), value);
            if (value is DateTime) return new DataValue((DateTime)value);
            if (value is bool) return new DataValue((bool)value);
            // int and long both become long, so Id 42 is stored as 42L; any other type falls
            // through to its string form.
            if (value is int || value is long) return new DataValue(Convert.ToInt64(value));
            return new DataValue(value.ToString());
        }

        protected override IDataValue FieldGet<TField>(FieldGetter<TField> fieldGetter)
        {
            return Wrap(fieldGetter());
        }
    }

    /// <summary>The user's preferences, kept in memory ("section/key=value").</summary>
    public class Preferences : IUserPreferenceProvider
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public Preferences(string[] preferences)
        {
            foreach (var preference in preferences)
                values[preference.Split('=')[0]] = preference.Substring(preference.IndexOf('=') + 1);
        }

        public int OwnerId { get { return 0; } }
        public LorvoNo.Connector.Agents.SuperOffice.DAL.DataProvider Provider { get { return null; } }
        public IUserPreference GetPreference(string section, string key) { return GetPreference(section, key, ""); }
        /// <summary>
        /// Keys are built as section + "/" + key, the form the constructor stores.
        /// </summary>
        public IUserPreference GetPreference(string section, string key, string defaultValue) { return new Preference(values, section + "/" + key, defaultValue); }
        public void DeletePreferences(string section) { }

        private class Preference : IUserPreference
        {
            private readonly Dictionary<string, string> values;
            private readonly string key, defaultValue;
            public Preference(Dictionary<string, string> values, string key, string defaultValue) { this.values = values; this.key = key; this.defaultValue = defaultValue; }
            /// <summary>
            /// A missing key gives the default, and a set writes into the dictionary shared with
            /// the provider.
            /// </summary>
            public string String { get { string v; return values.TryGetValue(key, out v) ? v : defaultValue; } set { values[key] = value; } }
            /// <summary>
            /// Reads true only for "1" or for "true" in any case; set stores "1" or "0".
            /// </summary>
            public bool Bool { get { return String == "1" || String.Equals("true", StringComparison.OrdinalIgnoreCase); } set { String = value ? "1" : "0"; } }
            /// <summary>
            /// A value that is not an integer reads as 0, not as the default.
            /// </summary>
            public int Int { get { int v; return int.TryParse(String, out v) ? v : 0; } set { String = value.ToString(); } }
        }
    }

    /// <summary>The CRM side of the connection: keeps each message it is sent, read at once.</summary>
    public class CrmAgent : IDataAgent
    {
        public class Received
        {
            public MessageAction Action;
            public Type Type;
            public Dictionary<string, string> Fields = new Dictionary<string, string>();
            public string this[string field] { get { string v; return Fields.TryGetValue(field, out v) ? v : null; } }
        }

        /// <summary>
        /// A blocking collection lets Next wait for a message that is added later, from any thread.
        /// </summary>
        public readonly BlockingCollection<Received> Messages = new BlockingCollection<Received>();
        /// <summary>
        /// Only these fields are copied into Received, and all others are dropped.
        /// </summary>
        private static readonly string[] Names = { "Subject", "Start", "End", "Completed", "FirstName", "LastName", "CompanyName", "Location", "Id" };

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
        public void RegisterEngine(Engine engine) { }
        public void RegisterConnection(Connection connection) { }

        public MessageProcessingResult PostMessage(IMessage message, MessageAction action)
        {
            // Type is the first of the three message interfaces that the message implements, or
            // null if it implements none.
            var received = new Received { Action = action, Type = new[] { typeof(IAppointmentMessage), typeof(ITaskMessage), typeof(IContactMessage) }.FirstOrDefault(t => t.IsInstanceOfType(message)) };
            foreach (var name in Names)
            {
                // The property is looked up by name on every interface of the runtime type, and
                // the first match wins.
                var property = message.GetType().GetInterfaces().Select(i => i.GetProperty(name)).FirstOrDefault(p => p != null);
                var field = property == null ? null : (IField)property.GetValue(message, null);
                // Only available fields are recorded, as strings, so an unset field reads as null
                // through the indexer.
                if (Field.IsAvailable(field))
                    received.Fields[name] = field.Value.String;
            }
            Messages.Add(received);
            return MessageProcessingResult.Success;
        }

        /// <summary>The next message, or null when none comes within the time.</summary>
        public Received Next(int milliseconds = 5000)
        {
            Received received;
            // Waits up to the given time and returns null on timeout.
            return Messages.TryTake(out received, milliseconds) ? received : null;
        }
    }
}
