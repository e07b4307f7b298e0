/*
 * Exposes an Exchange task to the connector as named fields, each backed by a delegate that reads
 * the task only when the field is requested. Initialize registers the fields that every work item
 * has, such as the id, source folder, user, hash and provider. It registers the task's content
 * fields only when a task object is present. Without a task, GetId resolves the id through the
 * session's ResolveDeleted from the work item's folder and id. GetInterface wraps the context in a
 * generated ITaskMessage proxy, CalculateMessageHash fingerprints the task's properties, and
 * OpenException returns null for every recurrence instance.
 */
using System;

using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Factory;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Connector.Agents.Exchange.Common;
using System.Security.Cryptography;


using LorvoNo.Connector;
using LorvoNo.Connector.Messages;
using LorvoNo.Synchronizer.Administrator.Configuration;
using LorvoNo.Connector.Plumbing;


namespace LorvoNo.Connector.Agents.Exchange.Messages
{
    public class TaskMessageContext : ExchangeMessageContext, ITaskExceptionManager
    {
        /// <summary>
        /// Null when the context was built from a work item alone.
        /// </summary>
        private IExchangeTask message;
        private ExchangeMessageWorkItem workItem;

        /// <summary>
        /// Descriptor for ITaskMessage, whose proxy factory GetInterface uses.
        /// </summary>
        private MessageDescriptor descriptor = MessageDescriptors.GetDescriptor(typeof(ITaskMessage));

        public TaskMessageContext(ExchangeMessageWorkItem workItem, IExchangeTask msg)
            : base(msg)
        {
            Initialize(workItem, msg);
        }

        public TaskMessageContext(ExchangeMessageWorkItem workItem)
            : base(null)
        {
            Initialize(workItem, null);
        }

        /// <summary>
        /// Try to reduce constructor load by allowing initialization outside of constructor
        /// </summary>
        public void Initialize(ExchangeMessageWorkItem workItem, IExchangeTask msg)
        {
            // The delegates registered below capture the workItem and msg parameters, not these
            // fields, while GetId, GetLinkedContacts and CalculateMessageHash read the fields
            // instead.
            this.workItem = workItem;
            this.message = msg;

            // Uses the out-parameter form so that GetId can wrap the id in a DataValue typed as
            // IMessageId.
            RegisterFieldSource("Id", new DelegateElementSource("value", GetId));

            RegisterFieldSource<string>("SourceFolder", delegate { return workItem.Folder.Type.ToString(); });
            RegisterFieldSource<UserConfig>("SourceUser", delegate { return workItem.UserStore.Config; });
            RegisterFieldSource<MessageHasher>("MessageHash", CalculateMessageHash);
            RegisterFieldSource<string>("ProviderSource", delegate { return "Exchange"; });

            // A context without a task exposes only the five fields registered above.
            if (msg != null)
            {
                RegisterFieldSource<string>("Subject", delegate { return msg.Subject; });
                // The custom field is read as an int, and any non-zero value counts as true.
                RegisterFieldSource<bool>("SubjectIsGenerated", delegate { return msg.GetCustomField("SubjectIsGenerated") != 0; });
                RegisterFieldSource<ITaskExceptionManager>("Exception", delegate { return this; });
                RegisterFieldSource<string>("Body", delegate { return msg.Body; });
                RegisterFieldSource<DateTime>("Start", delegate { return msg.Start; });
                RegisterFieldSource<DateTime>("End", delegate { return msg.End; });
                RegisterFieldSource<bool>("IsRecurring", delegate { return msg.IsRecurring; });
                RegisterFieldSource<bool>("Completed", delegate { return msg.Completed; });

                RegisterFieldSource<int>("Sensitivity", delegate {
                    // When the user syncs tasks as private, every task is reported with
                    // sensitivity 2 except one whose OriginalFromSuperOffice field equals 1, which
                    // keeps its own value.
                    if (workItem.UserStore.Config.ExternalSettings.SyncTasksAsPrivate && msg.GetCustomField("OriginalFromSuperOffice") != 1)
                    {
                        return LorvoNo.Connector.Exchange.Interface.Sensitivity.Private;
                    }
                    else
                    {
                        // Reached when the setting is off or when the task's
                        // OriginalFromSuperOffice field equals 1.
                        return msg.Sensitivity;
                    }});
                RegisterFieldSource<bool>("ReminderSet", delegate { return msg.ReminderSet; });
                RegisterFieldSource<int>("ReminderMinutesBeforeStart", delegate { return msg.ReminderMinutesBeforeStart; });
                RegisterFieldSource<int>("ContactId", delegate { return msg.GetCustomField("ContactId"); });
                RegisterFieldSource<int>("PersonId", delegate { return msg.GetCustomField("PersonId"); });

                // GetLinkedContacts never throws and gives an empty string when it finds nothing.
                RegisterFieldSource<string>("LinkedContacts", GetLinkedContacts);
            }
        }

        #region Interface

        public IMessageHandle GetInterface()
        {
            // The proxy receives this context as its constructor argument and is stored in
            // connectorMessage, but the context itself is what gets returned.
            connectorMessage = descriptor.MessageProxy.CreateInstance(new object[] { this }) as ITaskMessage;
            return this;
        }

        #endregion

        #region Getter methods

        /// <summary>
        /// The id comes from the task when there is one and from the session otherwise. Backend
        /// failures are rethrown as DataValueAccessorException, and a NullReferenceException is
        /// rethrown as DataValueNotAvailableException.
        /// </summary>
        public void GetId(out IDataValue value)
        {
            try
            {
                IMessageId id = null;

                if (message != null)
                {
                    id = message.MessageId;
                }
                else
                {
                    id = workItem.UserStore.Session.ResolveDeleted(workItem.Folder.Type, workItem.Id);
                }

                value = new DataValue(typeof(IMessageId), id);
            }
            catch (LorvoNo.Connector.Exchange.Interface.BackendException x)
            {
                throw new DataValueAccessorException(x);
            }
            catch (NullReferenceException x)
            {
                throw new DataValueNotAvailableException(x);
            }
        }

        /// <summary>
        /// Returns the first contact string that contains '@', otherwise the first Email1Address
        /// found on a linked contact entry, otherwise an empty string.
        /// </summary>
        private string GetLinkedContacts()
        {
            if (message == null)
            {
                return string.Empty;
            }

            try
            {
                foreach (string contact in message.Contacts)
                {
                    // Plain address strings are checked first, because each link entry has to be
                    // resolved and opened before its address can be read.
                    if (contact.Contains("@"))
                    {
                        return contact;
                    }
                }

                LinkEntryReader reader = new LinkEntryReader(message.ContactLinkEntry);
                while (reader.HasMore())
                {
                    ExchangeId entry = reader.NextEntry();

                    // Each raw entry is resolved through the session before the contact is opened
                    // from the contact folder.
                    entry = workItem.UserStore.Session.ResolveEntryId(entry);

                    // The using block disposes each opened contact, even when the method returns
                    // from inside the block.
                    using (IExchangeContact contact = workItem.UserStore.Session.OpenMessage<IExchangeContact>(
                       FolderType.Contact, entry, false))
                    {

                        if (contact != null)
                        {
                            string email = null;
                            // A failure to read one contact's address is ignored, so the search
                            // moves on to the next entry.
                            try
                            {
                                email = contact.Email1Address;
                            }
                            catch
                            {
                            }

                            if (!(String.IsNullOrEmpty(email)))
                            {
                                return email;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any other failure ends the search with an empty string instead of failing the
                // field read.
                return string.Empty;
            }

            return string.Empty;
        }
        #endregion

        #region MessageHasher

        /// <summary>
        /// Feeds each task property into the hasher in a fixed order, and each property goes
        /// through SafeHash, so a property whose getter throws is skipped while the rest still
        /// count. Without a task, the hasher is returned empty.
        /// </summary>
        private MessageHasher CalculateMessageHash()
        {
            MessageHasher hash = new MessageHasher();

            if (message != null)
            {
                SafeHash(hash, delegate(MessageHasher hasher) { hasher.Add(message.IsRecurring); });
                SafeHash(hash, delegate(MessageHasher hasher) { hasher.Add(message.Subject); });
                SafeHash(hash, delegate(MessageHasher hasher) { hasher.Add(message.Body); });
                SafeHash(hash, delegate(MessageHasher hasher) { hasher.Add(message.Start); });
                SafeHash(hash, delegate(MessageHasher hasher) { hasher.Add(message.End); });
                SafeHash(hash, delegate(MessageHasher hasher) { hasher.Add(message.Sensitivity); });
                SafeHash(hash, delegate(MessageHasher hasher) { hasher.Add(message.ReminderSet); });
                SafeHash(hash, delegate(MessageHasher hasher) { hasher.Add(message.Completed); });
                SafeHash(hash, delegate(MessageHasher hasher) { hasher.Add(message.ReminderMinutesBeforeStart); });
                SafeHash(hash, delegate(MessageHasher hasher) { hasher.Add(message.ContactLinkName); });
                SafeHash(hash, delegate(MessageHasher hasher) { hasher.Add(message.GetCustomField("ContactId")); });
                SafeHash(hash, delegate(MessageHasher hasher) { hasher.Add(message.GetCustomField("PersonId")); });
            }

            return hash;
        }
        #endregion

        /// <summary>
        /// Swallows every exception thrown by the action.
        /// </summary>
        private void SafeHash(MessageHasher hasher, Action<MessageHasher> action)
        {
            try
            {
                action(hasher);
            }
            catch { }
        }

        #region ITaskExceptionManager Members

        /// <summary>
        /// This context is registered as the task's Exception field, so readers of that field get
        /// this method, which opens nothing.
        /// </summary>
        public ITaskMessage OpenException(IRecurrencePatternInstance instance)
        {
            return null;
        }

        #endregion
    }
}
