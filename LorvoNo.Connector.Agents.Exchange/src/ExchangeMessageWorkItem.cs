/*
 * Wraps one Exchange item (user store, folder synchronizer, item id and action) as a queue work
 * item that is its own queue key. FolderSynchronizer creates these with the full constructor and
 * hands them to its DispatchMessage subscribers. The journal source creates them empty and fills
 * them through Deserialize, which must run before any other member is used. After processing,
 * Processed writes the item's current change key back through the folder. Later change
 * notifications carrying that same key are then skipped.
 */
using System;
using CalbeNia.Journalling;
using LorvoNo.Connector.Queue;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using LorvoNo.Connector.Agents.Exchange.Messages;
using LorvoNo.Connector.Messages;

namespace LorvoNo.Connector.Agents.Exchange
{
    public class ExchangeMessageWorkItem : MessageWorkItem, IMessageQueueKey, IEquatable<IMessageQueueKey>
    {
        /// <summary>
        /// These three fields, with the inherited source and connection, are set either by the
        /// four-argument constructor or by Deserialize, never both.
        /// </summary>
        protected FolderSynchronizer folder;
        protected ExchangeId id;
        protected UserStoreTracker userStore;

        #region Properties

        public FolderSynchronizer Folder
        {
            get
            {
                return folder;
            }
        }

        public ExchangeId Id
        {
            get
            {
                return id;
            }
        }

        public override object UserRef
        {
            get
            {
                // The user's configuration object serves as the user reference.
                return userStore.Config;
            }
        }

        public override Type MessageType
        {
            get
            {
                // Only Calendar, Contact and Task folders map to a message interface; any other
                // folder type yields null.
                switch (folder.Type)
                {
                    case FolderType.Calendar:
                        return typeof(IAppointmentMessage);

                    case FolderType.Contact:
                        return typeof(IContactMessage);

                    case FolderType.Task:
                        return typeof(ITaskMessage);

                    default:
                        return null;
                }
            }
        }

        public UserStoreTracker UserStore
        {
            get
            {
                return userStore;
            }
        }

        public override IMessageQueueKey Key
        {
            get
            {
                // The item is its own key, so queue lookups go through EqualsFindItem, Equals and
                // GetHashCode below.
                return this;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves every field unset; used by ExchangeMessageWorkItemJournalSource.CreateWorkItem,
        /// and only usable once Deserialize has filled it.
        /// </summary>
        public ExchangeMessageWorkItem()
        {
        }

        public ExchangeMessageWorkItem(UserStoreTracker user, FolderSynchronizer folder, ExchangeId id, MessageAction action)
        {
            this.userStore = user;
            // The source agent and its connection come from the user store tracker, so user must
            // have a non-null Agent.
            this.source = user.Agent;
            this.folder = folder;
            this.id = id;
            this.action = action;

            this.connection = user.Agent.Connection;
        }

        #endregion

        #region IMessageWorkItem

        public override IMessageHandle OpenMessage()
        {
            // Opening is delegated to the user store tracker, which receives the whole work item.
            return userStore.OpenMessage(this);
        }

        public override void Processed(IMessageHandle handle, MessageProcessingResult result)
        {
            // If the handle is not an ExchangeMessageContext, or carries no message, the item is
            // reopened from the session so its state can still be recorded.
            ExchangeMessageContext ctx = handle as ExchangeMessageContext;
            if (ctx == null || ctx.ExchangeMessage == null)
            {
                IExchangeMessage exchangeMessage = null;
                // Folder types other than Calendar, Contact and Task leave exchangeMessage null; a
                // using block accepts null, and the null check then skips the update.
                switch (folder.Type)
                {
                    case FolderType.Calendar:
                        exchangeMessage = userStore.Session.OpenMessage<IExchangeAppointment>(folder.Type, id, false);
                        break;

                    case FolderType.Contact:
                        exchangeMessage = userStore.Session.OpenMessage<IExchangeContact>(folder.Type, id, false);
                        break;

                    case FolderType.Task:
                        exchangeMessage = userStore.Session.OpenMessage<IExchangeTask>(folder.Type, id, false);
                        break;
                }

                using (exchangeMessage)
                {
                    if (exchangeMessage != null)
                    {
                        // Stores the item's current change key in the agent's state manager, so
                        // FolderSynchronizer.UpdateMessage treats a later notification with the
                        // same key as already processed.
                        folder.UpdateMessageState(exchangeMessage);
                    }
                }
            }
            else
            {
                folder.UpdateMessageState(ctx.ExchangeMessage);
            }
        }

        public override string  ToStringIdentifier()
        {
            // Gives text such as "Folder = Calendar, EntryId = " followed by the id's own string
            // form.
            return "Folder = " + folder.Type.ToString() + ", EntryId = " + id.ToString();
        }

        #endregion

        #region IMessageQueueKey

        public IDataAgent Agent 
        { 
            get 
            {
                return source;
            } 
        }

        /// <summary>
        /// Matches only if the user store id, the item id and the folder type all agree, which is
        /// stricter than Equals below.
        /// </summary>
        public bool EqualsFindItem(IMessageQueueKey other)
        {
           ExchangeMessageWorkItem work = other as ExchangeMessageWorkItem;
            if (work == null)
            {
                return false;
            }
            return work.userStore.Id == userStore.Id && work.id.Equals(id) && work.folder.Type == folder.Type;
        }

        #endregion

        #region IEquatable

        /// <summary>
        /// Compares only the item id, ignoring user store and folder.
        /// </summary>
        public bool Equals(IMessageQueueKey other)
        {
            ExchangeMessageWorkItem work = other as ExchangeMessageWorkItem;
            if (work == null)
            {
                return false;
            }
            return work.id.Equals(id);
        }

        #endregion

        #region Object

        /// <summary>
        /// Folds the identifier's elements into a base-37 polynomial. For elements 1 and 2:
        /// (0*37+1)*37+2 = 39. It uses the same id as Equals.
        /// </summary>
        public override int GetHashCode()
        {
            int val = 0;

            for (int index = 0; index < id.Identifier.Length; index++)
            {
                val = (val * 37) + id.Identifier[index];
            }

            return val;
        }

        #endregion

        #region IMessageWorkItem

        /// <summary>
        /// Reports every item as still valid, whatever its state.
        /// </summary>
        public override bool IsMessageStillValid()
        {
            return true;
        }

        #endregion

        #region Journal

        /// <summary>
        /// Declares the three columns this type adds to a journal record, in the order Serialize
        /// writes them and Deserialize reads them back: folder type, user store id, external id
        /// bytes.
        /// </summary>
        public static JournalRecordColumnDescriptor[] GetExchangeJournalDescriptors()
        {
            return new JournalRecordColumnDescriptor[]
            {
                JournalRecordColumnDescriptor.Build("folder", JournalRecordColumnType.Integer),
                JournalRecordColumnDescriptor.Build("store", JournalRecordColumnType.Integer),
                JournalRecordColumnDescriptor.Build("external_id", JournalRecordColumnType.Binary)
            };
        }

        public override JournalRecordBuilder Serialize()
        {
            // The base fields are written first, and Extend appends the three Exchange columns
            // after them.
            JournalRecordBuilder builder = base.Serialize();

            builder.Extend((long)folder.Type, (long)userStore.Id, id.Identifier);

            return builder;
        }

        public override void Deserialize(JournalRecordReader reader)
        {
            // Runs first so the base columns are consumed before the three Exchange columns read
            // below.
            base.Deserialize(reader);

            JournalRecordTupleReader tuple = reader.Record;
            // reader.Source must be an ExchangeMessageWorkItemJournalSource; otherwise the cast
            // yields null and reading Agent throws.
            DataAgent current = (reader.Source as ExchangeMessageWorkItemJournalSource).Agent;
            source = current;
            // Column 1 holds the user store id. If the agent no longer knows that store, restoring
            // fails with an exception rather than giving a half-filled item.
            userStore = current.FindUserStore((int)tuple.IntegerAt(1));
            if (userStore == null)
            {
                throw new ArgumentOutOfRangeException("User is no longer available!");
            }
            // Column 0 holds the folder type, which must still be tracked for that user.
            folder = userStore.GetFolder((FolderType)(int)tuple.IntegerAt(0));
            if (folder == null)
            {
                throw new ArgumentOutOfRangeException("Folder is no longer available for specified user!");
            }
            id = new ExchangeId(tuple.BinaryAt(2));
            // Moves past the three Exchange columns.
            tuple.Seek(3);

            this.connection = current.Connection;
        }

        #endregion
    }
}
