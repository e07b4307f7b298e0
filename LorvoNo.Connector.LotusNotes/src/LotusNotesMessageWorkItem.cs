/*
 * Represents one queued Notes appointment or task for one user. The item is its own queue key, and
 * its identity is the external ID. Opening and committing are delegated to the LotusNotesDataAgent
 * it came from. It writes five columns to the journal after the base columns, and reads them back
 * in the same order, restoring the agent, user config and connection from the journal source.
 */
using System;

using CalbeNia.Journalling;
using CalbeNia.Http;

using LorvoNo.Connector;
using LorvoNo.Connector.Queue;
using LorvoNo.Connector.Messages;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Connector.Lotus.Notes {
    public class LotusNotesMessageWorkItem : MessageWorkItem, IMessageQueueKey, IEquatable<IMessageQueueKey> {
        protected string id;
        protected string userIdFull;
        protected Int32 userId;
        protected UserConfig config;
        protected LotusNotesMessageType messageType;
        protected bool isRecurring;

        public LotusNotesMessageType LotusMessageType {
            get {
                return messageType;
            }
            set {
                messageType = value;
            }
        }

        public string UserIdFull {
            get {
                return userIdFull;
            }
            set {
                userIdFull = value;
            }
        }

        public string Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        public UserConfig Config {
            get {
                return config;
            }
            set {
                config = value;
            }
        }

        public bool IsRecurring {
            get {
                return isRecurring;
            }
            set {
                isRecurring = value;
            }
        }

        /// <summary>
        /// The user reference handed to the queue is the UserConfig itself.
        /// </summary>
        public override object UserRef {
            get {
                return config;
            }
        }

        /// <summary>
        /// Only Appointment and Task map to a message interface; any other type yields null.
        /// </summary>
        public override Type MessageType {
            get {
                switch (messageType) {
                    case LotusNotesMessageType.Appointment: return typeof(IAppointmentMessage);
                    case LotusNotesMessageType.Task: return typeof(ITaskMessage);
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Because the key is the item, the Equals and GetHashCode below decide queue identity.
        /// </summary>
        public override IMessageQueueKey Key {
            get {
                return this;
            }
        }

        public LotusNotesMessageWorkItem() {
        }

        /// <summary>
        /// agent must be non-null because its Connection is read here and kept for later opening
        /// and committing.
        /// </summary>
        public LotusNotesMessageWorkItem(LotusNotesDataAgent agent, UserConfig config, LotusNotesMessageType messageType, Int32 userId, string userIdFull, string externalId, MessageAction action, bool isRecurring) {
            this.config = config;

            this.source = agent;
            this.messageType = messageType;

            this.userId = userId;
            this.userIdFull = userIdFull;
            this.id = externalId;
            this.action = action;

            this.connection = agent.Connection;
            this.isRecurring = isRecurring;
        }

        /// <summary>
        /// Casts the source, so an item whose source is not a LotusNotesDataAgent throws
        /// InvalidCastException here.
        /// </summary>
        public override IMessageHandle OpenMessage() {
            return ((LotusNotesDataAgent)this.source).OpenMessage(this);
        }

        public override void Processed(IMessageHandle handle, MessageProcessingResult result) {
            ((LotusNotesDataAgent)this.source).CommitMessage(this, handle, result);
        }

        public override string ToStringIdentifier() {
            return "MessageType = " + this.messageType.ToString() + ", UserId = " + this.userIdFull + ", ExternalId = " + this.id;
        }

        public IDataAgent Agent {
            get {
                return source;
            }
        }

        /// <summary>
        /// Looser match for lookups: equal ID and type, and the other item's full user ID ends with
        /// this one, so "x/user1" matches "user1".
        /// </summary>
        public bool EqualsFindItem(IMessageQueueKey other) {
            LotusNotesMessageWorkItem workItem = other as LotusNotesMessageWorkItem;
            if (workItem == null) return false;
            return (
                workItem.id.Equals(this.id) &&
                workItem.messageType == this.messageType &&
                workItem.userIdFull.EndsWith(this.userIdFull)
            );
        }

        /// <summary>
        /// Compares only the external ID, so items of different users or types with the same ID
        /// count as the same key.
        /// </summary>
        public bool Equals(IMessageQueueKey other) {
            LotusNotesMessageWorkItem workItem = other as LotusNotesMessageWorkItem;
            if (workItem == null) return false;
            return workItem.id.Equals(this.id);
        }

        /// <summary>
        /// Hash over the ID characters, consistent with Equals: "ab" gives 97 and then 97*37+98 =
        /// 3687; long IDs overflow and wrap in the default unchecked context.
        /// </summary>
        public override int GetHashCode() {
            int result = 0;

            for (int i = 0; i < this.id.Length; i++) {
                result = (result * 37) + (int)this.id[i];
            }

            return result;
        }

        /// <summary>
        /// Queued items are never treated as stale.
        /// </summary>
        public override bool IsMessageStillValid() {
            return true;
        }

        /// <summary>
        /// Column order must match the Extend call in Serialize and the indexes read in
        /// Deserialize: 0 type, 1 full user ID, 2 numeric user ID, 3 external ID, 4 recurring flag.
        /// </summary>
        public static JournalRecordColumnDescriptor[] GetExchangeJournalDescriptors() {
            return new JournalRecordColumnDescriptor[] {
                JournalRecordColumnDescriptor.Build("message_type", JournalRecordColumnType.Integer),
                JournalRecordColumnDescriptor.Build("user_id", JournalRecordColumnType.String),
                JournalRecordColumnDescriptor.Build("user_id_so", JournalRecordColumnType.Integer),
                JournalRecordColumnDescriptor.Build("external_id", JournalRecordColumnType.String),
                JournalRecordColumnDescriptor.Build("is_recurring", JournalRecordColumnType.Integer),
            };
        }

        public override JournalRecordBuilder Serialize() {
            JournalRecordBuilder rv = base.Serialize();

            // The enum and the user number are widened to long, and the bool is stored as 1 or 0
            // to fit the Integer columns.
            rv.Extend((long)messageType, userIdFull, (long)userId, this.id, this.isRecurring ? 1 : 0);

            return rv;
        }

        public override void Deserialize(JournalRecordReader reader) {
            LotusNotesDataAgent agent;
            JournalRecordTupleReader tuple;

            // The base columns are read first because Serialize appends these five columns after
            // them.
            base.Deserialize(reader);

            tuple = reader.Record;
            // The journal source must be a LotusNotesWorkItemJournalSource, otherwise the null
            // result throws NullReferenceException.
            this.source = agent = (reader.Source as LotusNotesWorkItemJournalSource).Agent;
            this.userIdFull = tuple.StringAt(1);
            this.userId = (int)tuple.IntegerAt(2);
            this.messageType = (LotusNotesMessageType)((int)tuple.IntegerAt(0));
            this.id = tuple.StringAt(3);

            // Config is not journalled; it is looked up by the numeric user ID, and a missing user
            // aborts deserialization.
            this.config = agent.GetUser(this.userId);
            if (this.config == null) {
                throw new Exception("Unable to locate user for LotusNotesItem : " + this.userIdFull);
            }

            // Any nonzero value is read as recurring.
            this.isRecurring = tuple.IntegerAt(4) == 0 ? false : true;

            // 5 is the number of columns this class adds in Serialize.
            tuple.Seek(5);

            // The connection is restored from the agent rather than the journal, as in the full
            // constructor.
            this.connection = agent.Connection;
        }
    }
}
