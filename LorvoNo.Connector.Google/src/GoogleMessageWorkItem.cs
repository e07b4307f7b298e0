/*
 * Represents one queued Google appointment, task or contact for one user, and also serves as its
 * own queue key. Opening and committing are handed back to the GoogleDataAgent held in source.
 * Serialize appends five columns in the order given by GetExchangeJournalDescriptors, and
 * Deserialize reads them back by index. Deserialize also reattaches the agent from the journal
 * source and resolves the user config. Equals and GetHashCode look only at id, while
 * EqualsFindItem also requires a matching type and a user suffix.
 */
using CalbeNia.Journalling;
using Google.Apis.Util;
using System;
using LorvoNo.Connector.Queue;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Connector.Messages;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Connector.Google
{
    public class GoogleMessageWorkItem : MessageWorkItem, IMessageQueueKey, IEquatable<IMessageQueueKey>
    {
        protected String id;

        protected String userIdFull;

        protected int userId;

        protected UserConfig config;

        /// <summary>
        /// Selects both the message interface reported by MessageType and the synchronizer that
        /// handles this item.
        /// </summary>
        protected GoogleMessageType messageType;
        protected Boolean isRecurring;

        public GoogleMessageType GoogleMessageType
        {
            get { return messageType; }
            set { messageType = value; }
        }

        public String UserIdFull
        {
            get { return userIdFull; }
            set { userIdFull = value; }
        }

        public String Id
        {
            get { return id; }
            set { id = value; }
        }

        public UserConfig Config
        {
            get { return config; }
            set { config = value; }
        }

        public Boolean IsRecurring
        {
            get { return isRecurring; }
            set { isRecurring = value; }
        }

        public override object UserRef
        {
            get { return config; }
        }

        public override Type MessageType
        {
            get
            {
                // Maps each known Google type to its message interface, so any other enum value
                // yields null.
                switch (messageType)
                {
                    case GoogleMessageType.Appointment: return typeof(IAppointmentMessage);
                    case GoogleMessageType.Task: return typeof(ITaskMessage);
                    case GoogleMessageType.Contact: return typeof(IContactMessage);
                }
                return null;
            }
        }

        public override IMessageQueueKey Key
        {
            // The item is its own queue key, so queue lookups use the Equals, EqualsFindItem and
            // GetHashCode overrides below.
            get { return this; }
        }

        /// <summary>
        /// Parameterless constructor is used for deserializing methods
        /// </summary>
        public GoogleMessageWorkItem()
        {

        }

        public GoogleMessageWorkItem(GoogleDataAgent agent, UserConfig config, GoogleMessageType messageType, int userId, String userIdFull, String externalId, MessageAction action, Boolean isRecurring)
        {
            this.config = config;
            this.source = agent;
            this.messageType = messageType;
            this.userId = userId;
            this.userIdFull = userIdFull;
            this.id = externalId;
            this.action = action;
            // The connection is taken from the agent here and again in Deserialize, because the
            // parameterless path has no constructor arguments to copy.
            this.connection = agent.Connection;
            this.isRecurring = isRecurring;
        }

        public override IMessageHandle OpenMessage()
        {
            // The cast requires source to be a GoogleDataAgent, which both the full constructor
            // and Deserialize ensure.
            return ((GoogleDataAgent)source).OpenMessage(this);
        }

        public override void Processed(IMessageHandle handle, MessageProcessingResult result)
        {
            ((GoogleDataAgent)source).CommitMessage(this, handle, result);
        }

        public override String ToStringIdentifier()
        {
            return "MessageType = " + messageType.ToString() + ", UserId = " + userIdFull + ", ExternalId = " + id;
        }

        public static JournalRecordColumnDescriptor[] GetExchangeJournalDescriptors()
        {
            // Column order must match the Extend call in Serialize and the indexes read in
            // Deserialize: 0 type, 1 full user id, 2 numeric user id, 3 external id, 4 recurring
            // flag.
            return new JournalRecordColumnDescriptor[]
			{
				JournalRecordColumnDescriptor.Build("message_type", JournalRecordColumnType.Integer),
				JournalRecordColumnDescriptor.Build("user_id", JournalRecordColumnType.String),
				JournalRecordColumnDescriptor.Build("user_id_so", JournalRecordColumnType.Integer),
				JournalRecordColumnDescriptor.Build("external_id", JournalRecordColumnType.String),
                JournalRecordColumnDescriptor.Build("is_recurring", JournalRecordColumnType.Integer)
			};
        }


        public override JournalRecordBuilder Serialize()
        {
            JournalRecordBuilder builder = base.Serialize();
            // Values are appended after the base columns in descriptor order, with the recurring
            // flag stored as 1 or 0.
            builder.Extend(
                (long)messageType,
                userIdFull,
                (long)userId,
                id,
                (isRecurring ? 1 : 0));
            return builder;
        }


        public override void Deserialize(JournalRecordReader reader)
        {
            base.Deserialize(reader);
            JournalRecordTupleReader tuple = reader.Record;

            // The reader's source must be a GoogleWorkItemJournalSource, otherwise the as-cast
            // yields null and reading Agent fails.
            GoogleDataAgent agent = (reader.Source as GoogleWorkItemJournalSource).Agent;
            source = agent;
            userIdFull = tuple.StringAt(1);
            userId = (int)tuple.IntegerAt(2);
            messageType = (GoogleMessageType)(int)tuple.IntegerAt(0);
            id = tuple.StringAt(3);
            // The user is resolved by the integer id, not by the full string, and a missing user
            // aborts deserialization with an exception.
            config = agent.GetUser(userId);
            if (config == null)
            {
                throw new Exception("Unable to locate user for GoogleWorkItem : " + userIdFull);
            }
            // Any nonzero stored value reads back as true.
            isRecurring = tuple.IntegerAt(4) == 0 ? false : true;
            // Moves the tuple past the five columns consumed here.
            tuple.Seek(5);
            connection = agent.Connection;
        }

        #region IMessageQueueKey Members

        public IDataAgent Agent
        {
            get { return source; }
        }

        public bool EqualsFindItem(IMessageQueueKey other)
        {
            GoogleMessageWorkItem otherWorkItem = other as GoogleMessageWorkItem;
            if (otherWorkItem == null)
            {
                return false;
            }

            // Unlike Equals, this also requires the same type, and the other item's full user id
            // only has to end with this one's, so "b" matches "ab".
            return otherWorkItem.id.Equals(this.id) && otherWorkItem.messageType == this.messageType && otherWorkItem.userIdFull.EndsWith(this.userIdFull);
        }


        public bool Equals(IMessageQueueKey other)
        {
            GoogleMessageWorkItem otherWorkItem = other as GoogleMessageWorkItem;
            if (otherWorkItem == null)
            {
                return false;
            }

            // Only the external id decides equality, so the same id under a different type or user
            // still counts as equal.
            return otherWorkItem.id.Equals(this.id);
        }

        #endregion


        public override int GetHashCode()
        {
            int hash = 0;
            for (int i = 0; i < id.Length; i++)
            {
                // The hash is built from the characters of id alone, in step with Equals, and in
                // the default unchecked context it wraps on overflow. For "ab": 0*37+97=97, then
                // 97*37+98=3687.
                hash = hash * 37 + id[i];
            }
            return hash;
        }



        public override bool IsMessageStillValid()
        {
            // Queued items are never discarded as outdated by this check.
            return true;
        }
    }
}
