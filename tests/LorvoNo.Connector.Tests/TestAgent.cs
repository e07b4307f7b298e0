/*
 * Supplies the agent, journal source, work item and message context that the engine tests route
 * messages through. Post wraps a subject in a TestWorkItem and hands it to the engine. When the
 * engine opens the item, it builds an appointment proxy over a TestContext holding that subject,
 * and PostMessage passes the proxy to Handler and records the subject. If the engine's queue has a
 * journal, items are written through TestJournalSource as their base columns plus the subject.
 * They are read back into an item bound to the same agent and connection. RegisterEngine and
 * RegisterConnection must run before Post, which reads both.
 */
using System;
using System.Collections.Concurrent;
using CalbeNia.Journalling;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Connector.Queue;

namespace LorvoNo.Connector.Tests
{
    /// <summary>
    /// A minimal agent for the engine's routing rules: it hands every message it receives to
    /// Handler and keeps the subjects it was given.
    /// </summary>
    public class TestAgent : IDataAgent
    {
        /// <summary>
        /// Tests swap this to return other results or to throw; the default reports success for
        /// every message.
        /// </summary>
        public Func<IAppointmentMessage, MessageProcessingResult> Handler = message => MessageProcessingResult.Success;
        /// <summary>
        /// A blocking collection, so a test can wait on Take for the engine's worker to deliver a
        /// subject rather than polling.
        /// </summary>
        public BlockingCollection<string> Received = new BlockingCollection<string>();
        public Engine Engine;
        public Connection Connection;
        private string name;
        private TestJournalSource journalSource;

        public TestAgent(string name)
        {
            this.name = name;
            journalSource = new TestJournalSource(this);
        }

        public long AgentId { get; set; }
        public string Name { get { return name; } }
        public string Description { get { return name; } }
        public IMessageCatalog Catalog { get { return null; } }
        public IJournalSource JournalSource { get { return journalSource; } }
        public event MessageInitializeDelegate MessageInitialize { add { } remove { } }

        public void Initialize() { }
        public void Synchronize() { }
        public void StartHousekeeping(DateTime utcLastRun) { }
        public void Start() { }
        public void Stop() { }

        public void RegisterEngine(Engine engine)
        {
            Engine = engine;
            // The journal source is registered only when the queue keeps a journal, so the agent
            // also works with a queue that has none.
            if (engine.Queue.Journal != null)
                engine.Queue.Journal.RegisterSource(journalSource);
        }

        public void RegisterConnection(Connection connection)
        {
            Connection = connection;
        }

        public MessageProcessingResult PostMessage(IMessage message, MessageAction action)
        {
            // Only appointments are expected, and any other message type makes the cast throw.
            // Handler runs before the subject is recorded, so a subject in Received means Handler
            // has returned, and a Handler that throws leaves no subject.
            var appointment = (IAppointmentMessage)message;
            var result = Handler(appointment);
            Received.Add(appointment.Subject.Value.String);
            return result;
        }

        public TestWorkItem Post(string subject)
        {
            // Every posted item is a modification. The item takes the agent's current Connection,
            // so RegisterConnection must come first for the item to carry one.
            var item = new TestWorkItem(this, MessageAction.Modified, subject);
            Engine.PostMessageWorkItem(item);
            return item;
        }
    }

    public class TestJournalSource : MessageWorkItemJournalSource
    {
        public TestAgent Agent;

        public TestJournalSource(TestAgent agent)
        {
            Agent = agent;
            // Adds one string column after the base columns, and TestWorkItem.Serialize and
            // Deserialize fill and read it in that position.
            Extend(JournalRecordColumnDescriptor.Build("subject", JournalRecordColumnType.String));
        }

        /// <summary>
        /// Prefixed with the agent's name, so each agent's records get their own source id.
        /// </summary>
        public override string SourceId { get { return "test_" + Agent.Name; } }

        public override IMessageWorkItem CreateWorkItem()
        {
            // Returns an empty item, whose source, connection and subject are filled in by
            // Deserialize.
            return new TestWorkItem();
        }
    }

    /// <summary>
    /// A queued change of an appointment, known by its subject.
    /// </summary>
    public class TestWorkItem : MessageWorkItem, IMessageQueueKey
    {
        public string Subject;

        public TestWorkItem() { }

        public TestWorkItem(TestAgent agent, MessageAction action, string subject)
        {
            source = agent;
            connection = agent.Connection;
            this.action = action;
            Subject = subject;
        }

        /// <summary>
        /// The item is its own queue key, so two items with the same subject count as the same key.
        /// </summary>
        public override IMessageQueueKey Key { get { return this; } }
        public override object UserRef { get { return null; } }
        public IDataAgent Agent { get { return source; } }

        public override IMessageHandle OpenMessage()
        {
            var descriptor = MessageDescriptors.GetDescriptor(typeof(IAppointmentMessage));
            // Each open builds a new appointment from the subject alone, so Location and every
            // other field read as unavailable.
            return new MessageHandle((IMessage)descriptor.MessageProxy.CreateInstance(new TestContext(Subject)));
        }

        public override void Processed(IMessageHandle handle, MessageProcessingResult result) { }
        public override bool IsMessageStillValid() { return true; }
        public override string ToStringIdentifier() { return Subject; }

        public override JournalRecordBuilder Serialize()
        {
            // Subject goes after the base record, which matches the extra column added by
            // TestJournalSource.
            return base.Serialize().Extend(Subject);
        }

        public override void Deserialize(JournalRecordReader reader)
        {
            // Base columns are read first, which leaves the reader at the subject column. Source
            // and connection are not in the record, so they are taken from the agent that owns the
            // journal source.
            base.Deserialize(reader);
            var agent = ((TestJournalSource)reader.Source).Agent;
            source = agent;
            connection = agent.Connection;
            Subject = reader.Record.NextString();
        }

        public bool Equals(IMessageQueueKey other)
        {
            var item = other as TestWorkItem;
            return item != null && item.Subject == Subject;
        }

        public bool EqualsFindItem(IMessageQueueKey other) { return Equals(other); }
        public override bool Equals(object other) { return Equals(other as IMessageQueueKey); }
        /// <summary>
        /// Hashes the subject to agree with Equals. It needs Subject to be set, and the default
        /// constructor leaves it unset until Deserialize runs.
        /// </summary>
        public override int GetHashCode() { return Subject.GetHashCode(); }
    }

    /// <summary>
    /// An appointment whose subject and location come from the values it was given.
    /// </summary>
    public class TestContext : MessageContext
    {
        public TestContext(string subject, string location = null)
        {
            RegisterFieldSource<string>("Subject", () => subject);
            // Without a location no source is registered, so that field reads as unavailable
            // rather than as an empty value.
            if (location != null)
                RegisterFieldSource<string>("Location", () => location);
        }

        protected override IDataValue FieldGet<TField>(FieldGetter<TField> fieldGetter)
        {
            // Each read calls the registered getter again and stores its result in a new DataValue
            // through SetValueStrong.
            var value = new DataValue(string.Empty);
            value.SetValueStrong(fieldGetter());
            return value;
        }
    }
}
