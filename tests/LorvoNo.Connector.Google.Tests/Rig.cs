using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using CalbeNia.Journalling;
using DotNetOpenAuth.OAuth2;
using Google.Apis.Authentication.OAuth2;
using Google.Apis.Authentication.OAuth2.DotNetOpenAuth;
using Google.GData.Client;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Tests;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Connector.Queue;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using Xunit;

namespace LorvoNo.Connector.Google.Tests
{
    /// <summary>
    /// An engine with the Google agent and a CRM-side agent of the test's own, joined as the
    /// synchronizer joins them, for one user whose stored refresh token names a new stand-in account.
    /// </summary>
    public class Rig : IDisposable
    {
        public Engine Engine;
        public GoogleDataAgent Google;
        public CrmAgent Crm;
        public readonly string Account = "u" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com";
        public readonly UserConfig User;
        readonly DataProvider provider;
        readonly UserConfig systemWide;
        readonly string journal;

        /// <summary>The stand-in's store, one folder per account.</summary>
        public static readonly string Store = Path.Combine(Path.GetTempPath(), "google-standin-tests");

        static Rig()
        {
            Environment.SetEnvironmentVariable("GOOGLE_STANDIN_STORE", Store);
        }

        /// <param name="tracking">false: the system-wide direction is from the CRM only.</param>
        /// <param name="journal">The queue's journal file, when the queue is to be kept.</param>
        public Rig(bool tracking = true, string journal = null, bool start = true)
        {
            new CrmDatabase();
            this.journal = journal;
            provider = CrmDatabase.Open();
            int owner = CrmDatabase.NewAssociateId();
            provider.Catalog.Syncusers.Insert(new Syncusers { AssociateId = owner, UserstoreId = Account, UserstoreName = Account, OptCalendar = 1, OptTask = 1, OptContact = 1 });
            User = new UserConfig(new UserPreferenceProvider(provider, owner, false), 0) { User = provider.Catalog.Syncusers.SelectAssociate(owner) };
            systemWide = new UserConfig(new UserPreferenceProvider(provider, CrmDatabase.NewAssociateId(), false), 0);
            if (!tracking) systemWide.SynchronizationDirectionSettings.SynchronizationDirection = SynchronizationDirection.SixToExternal;
            Build(start);
        }

        /// <summary>
        /// A new engine and agents for the same user and journal, joined in the order the synchronizer
        /// core joins them; called again, it is a restart of the program.
        /// </summary>
        public void Build(bool start = true)
        {
            if (Engine != null) Engine.Stop();
            Engine = new Engine();
            Google = new GoogleDataAgent();
            Crm = new CrmAgent();
            if (journal != null) Engine.Queue.Journal = new JournalManager(journal);
            Engine.RegisterAgent(Crm);
            Engine.RegisterAgent(Google);
            new Connection(Crm, Google);
            Google.RegisterSystemWideUser(systemWide);
            Assert.True(Google.RegisterUser(User));
            Google.SetupFinished();
            Engine.Queue.RestoreQueue();
            Engine.Initialize();
            if (start) Engine.Start();
        }

        public void Dispose()
        {
            Engine.Stop();
            provider.Catalog.Syncusers.Delete(User.User.SyncusersId);
            new UserPreferenceProvider(provider, systemWide.Id, false).DeletePreferences(SynchronizationDirectionSettings.SectionName);
        }

        /// <summary>A sign-in to the user's account through the stand-in, as another Google client would make it.</summary>
        public OAuth2Authenticator<NativeApplicationClient> Auth()
        {
            return new OAuth2Authenticator<NativeApplicationClient>(new NativeApplicationClient(GoogleAuthenticationServer.Description, "id", "secret"),
                c => { var s = new AuthorizationState(null) { RefreshToken = Account }; c.RefreshToken(s); return s; });
        }

        public RequestSettings Contacts()
        {
            return new RequestSettings("test", new OAuth2Parameters { RefreshToken = Account });
        }

        /// <summary>Posts a CRM-side change of the user and waits until the Google agent has handled it.</summary>
        public MessageProcessingResult Post<TMessage>(MessageAction action, CrmContext context)
        {
            context.Set("SourceUser", (long)User.Id);
            return Crm.Post(typeof(TMessage), action, context);
        }
    }

    /// <summary>
    /// The CRM side: posts work items carrying messages built from field values, as the SuperOffice
    /// agent posts its changes, and keeps what the Google agent sends it.
    /// </summary>
    public class CrmAgent : IDataAgent
    {
        public readonly BlockingCollection<Tuple<MessageAction, IMessage>> Received = new BlockingCollection<Tuple<MessageAction, IMessage>>();
        readonly BlockingCollection<MessageProcessingResult> results = new BlockingCollection<MessageProcessingResult>();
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

        public MessageProcessingResult PostMessage(IMessage message, MessageAction action)
        {
            Received.Add(Tuple.Create(action, message));
            return MessageProcessingResult.Success;
        }

        public MessageProcessingResult Post(Type messageType, MessageAction action, CrmContext context)
        {
            Engine.PostMessageWorkItem(new CrmWorkItem(this, messageType, action, context));
            MessageProcessingResult result;
            Assert.True(results.TryTake(out result, 10000), "the work item was not processed");
            return result;
        }

        /// <summary>The next message the Google agent sent, or null when none comes.</summary>
        public Tuple<MessageAction, IMessage> Next(int wait = 5000)
        {
            Tuple<MessageAction, IMessage> item;
            return Received.TryTake(out item, wait) ? item : null;
        }

        class CrmWorkItem : MessageWorkItem, IMessageQueueKey
        {
            readonly CrmContext context;
            readonly Type type;

            public CrmWorkItem(CrmAgent agent, Type type, MessageAction action, CrmContext context)
            {
                source = agent;
                connection = agent.Connection;
                this.action = action;
                this.type = type;
                this.context = context;
            }

            public override IMessageQueueKey Key { get { return this; } }
            public override object UserRef { get { return null; } }
            public override Type MessageType { get { return type; } }
            public IDataAgent Agent { get { return source; } }
            public override bool IsMessageStillValid() { return true; }
            public override string ToStringIdentifier() { return type.Name; }
            public bool Equals(IMessageQueueKey other) { return ReferenceEquals(this, other); }
            public bool EqualsFindItem(IMessageQueueKey other) { return Equals(other); }

            public override IMessageHandle OpenMessage()
            {
                return new MessageHandle((IMessage)MessageDescriptors.GetDescriptor(type).MessageProxy.CreateInstance(context));
            }

            public override void Processed(IMessageHandle handle, MessageProcessingResult result)
            {
                ((CrmAgent)source).results.Add(result);
            }
        }
    }

    /// <summary>A CRM message: the values it was given, and the external id the Google side writes back.</summary>
    public class CrmContext : MessageContext
    {
        public IDataValue ExternalId;

        public CrmContext(IDataValue externalId = null)
        {
            ExternalId = externalId;
            RegisterFieldSource<string>("ExternalId", (out IDataValue value) => value = ExternalId, value => ExternalId = value);
        }

        public CrmContext Set<T>(string name, T value)
        {
            RegisterFieldSource<T>(name, () => value);
            return this;
        }

        public string GoogleId { get { return GoogleMessageId.GetGoogleId(ExternalId.GetValue<IMessageId>()); } }

        protected override IDataValue FieldGet<TField>(FieldGetter<TField> fieldGetter)
        {
            var value = new DataValue(string.Empty);
            value.SetValueStrong(fieldGetter());
            return value;
        }
    }
}
