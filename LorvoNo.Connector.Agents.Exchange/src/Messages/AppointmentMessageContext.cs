/*
 * Exposes an Exchange appointment to the connector as a set of named fields, each backed by a
 * getter delegate that Initialize registers with the base context. The two constructors differ in
 * whether an appointment object exists. With one, all appointment fields are registered. Without
 * one (the delete case), only Id, SourceFolder, SourceUser and MessageHash are registered, and
 * GetId resolves the deleted item's id through the session instead. GetInterface wraps the context
 * in the IAppointmentMessage proxy and stores it as the connector message, and the class serves as
 * its own exception manager: the Exception field returns this, and OpenException builds a separate
 * context for one occurrence of a recurring series and hands it to the agent's message
 * initializer.
 */
using System;

using LorvoNo.Connector.Agents.Exchange.Common;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Connector.Agents.Exchange.Messages
{
    /// <summary>
    /// A source message extractor for the exchange connector.
    /// Converts an IEntryIdSource to an IMessage
    /// </summary>
    public class AppointmentMessageContext : ExchangeMessageContext, IAppointmentExceptionManager
    {
        /// <summary>
        /// Work item the context was built from; its Folder, UserStore, Id and Agent drive
        /// SourceFolder, SourceUser, id resolution for deletes, the sensitivity settings, contact
        /// lookup and exception handling.
        /// </summary>
        private ExchangeMessageWorkItem workItem;
        /// <summary>
        /// Appointment being read, or null in the delete case; the base class receives the same
        /// object as its exchangeMessage.
        /// </summary>
        IExchangeAppointment message;
        /// <summary>
        /// Descriptor for IAppointmentMessage, looked up once per instance; GetInterface uses its
        /// proxy factory to create the connector message.
        /// </summary>
        MessageDescriptor descriptor = MessageDescriptors.GetDescriptor(typeof(IAppointmentMessage));

        /// <summary>
        /// BasicMessageContext is abstract 
        /// This implementation is more specific
        /// </summary>
        /// <param name="workItem">the object from which we can retrieve message</param>
        public AppointmentMessageContext(ExchangeMessageWorkItem workItem, IExchangeAppointment msg) : base(msg)
        {
            Initialize(workItem, msg);
        }

        /// <summary>
        /// Constructor used in case of delete.
        /// </summary>
        /// <param name="workItem"></param>
        public AppointmentMessageContext(ExchangeMessageWorkItem workItem) : base(null)
        {
            // Passing null makes Initialize register only the id, source and hash fields, since
            // every other getter needs an appointment to read.
            Initialize(workItem, null);
        }

        /// <summary>
        /// Fields are registered. 
        /// The second parameter of RegisterFieldSource is a delegate.
        /// </summary>
        public void Initialize(ExchangeMessageWorkItem workItem, IExchangeAppointment msg)
        {
            // The fields are set first because GetId, GetSensitivity, GetLinkedContacts and the
            // other member getters read these fields rather than the parameters.
            this.workItem = workItem;
            message = msg;

            // Id uses the out-parameter DelegateElementSource form so GetId can build its own
            // DataValue typed as IMessageId and raise its own exception types.
            RegisterFieldSource("Id", new DelegateElementSource("value", GetId));

            RegisterFieldSource<string>(
                "SourceFolder",
                delegate
                {
                    // Items in the calendar folder report the fixed text Appointment; an
                    // appointment found in any other folder reports that folder type's ToString
                    // text instead.
                    if (workItem.Folder.Type != FolderType.Calendar)
                    {
                        return workItem.Folder.Type.ToString();
                    }

                    return "Appointment";
                }
            );

            RegisterFieldSource<UserConfig>(
                "SourceUser",
                delegate
                {
                    return workItem.UserStore.Config;
                }
            );

            // Registered even for deletes; with no appointment, CalculateMessageHash returns a
            // hasher with nothing added.
            RegisterFieldSource<MessageHasher>("MessageHash", CalculateMessageHash);

            // Every getter below reads msg, so these fields are only registered when an
            // appointment exists and a delete context simply lacks them.
            if (msg != null)
            {
                RegisterFieldSource<bool>(
                    "IsRecurring",
                    delegate
                    {
                        return msg.IsRecurring;
                    }
                );

                RegisterFieldSource<IRecurrencePatternIterator>(
                    "RecurrencePattern",
                    GetRecurrencePatternIterator);

                // Returning the context itself lets a consumer reach OpenException through the
                // Exception field.
                RegisterFieldSource<IAppointmentExceptionManager>(
                    "Exception",
                    delegate
                    {
                        return this;
                    }
                );

                RegisterFieldNull("RecurrenceOriginalDate");

                RegisterFieldSource<string>(
                    "Subject",
                    delegate
                    {
                        return msg.Subject;
                    }
                );

                RegisterFieldSource<string>(
                    "Location",
                    delegate
                    {
                        return msg.Location;
                    }
                );

                RegisterFieldSource<string>(
                    "Body",
                    delegate
                    {
                        return msg.Body;
                    }
                );

                RegisterFieldSource<int>(
                    "BusyStatus",
                    delegate
                    {
                        return msg.BusyStatus;
                    }
                );

                RegisterFieldSource<DateTime>(
                    "Start",
                    delegate
                    {
                        return msg.Start;
                    }
                );

                RegisterFieldSource<DateTime>(
                    "End",
                    delegate
                    {
                        return msg.End;
                    }
                );

                // Sensitivity goes through GetSensitivity so user settings can force it to
                // private, while CalculateMessageHash still hashes the stored value.
                RegisterFieldSource<int>(
                    "Sensitivity",
                    GetSensitivity
                );

                RegisterFieldSource<bool>(
                    "AllDayEvent",
                    delegate
                    {
                        return msg.AllDayEvent;
                    }
                );

                RegisterFieldSource<bool>(
                    "ReminderSet",
                    delegate
                    {
                        return msg.ReminderSet;
                    }
                );

                RegisterFieldSource<int>(
                    "ReminderMinutesBeforeStart",
                    delegate
                    {
                        return msg.ReminderMinutesBeforeStart;
                    }
                );

                // Only the first category is exposed; see GetCategories.
                RegisterFieldSource<string>(
                    "Categories",
                    GetCategories
                );

                // ContactId and PersonId come from custom fields stored on the appointment and are
                // read as ints.
                RegisterFieldSource<int>(
                    "ContactId",
                    delegate
                    {
                        return msg.GetCustomField("ContactId");
                    }
                );

                RegisterFieldSource<int>(
                    "PersonId",
                    delegate
                    {
                        return msg.GetCustomField("PersonId");
                    }
                );

                RegisterFieldSource<bool>(
                   "SubjectIsGenerated",
                   delegate
                   {
                       // The custom field is an int flag and any nonzero value means true, e.g. 0
                       // gives false while 1 or 2 gives true.
                       return msg.GetCustomField("SubjectIsGenerated") != 0;
                   }
               );

                RegisterFieldSource<string>
                (
                    "LinkedContacts",
                    GetLinkedContacts
                );
            }
        }

        protected int GetSensitivity()
        {
            // Rules are checked in order and the first match wins: with PendingInvitesPrivate on,
            // a tentative meeting request is private whatever the second rule would say.
            if (workItem.UserStore.Config.ExternalSettings.PendingInvitesPrivate && message.IsTenativeMeetingRequest)
            {
                return Sensitivity.Private;
            }

            // Overruling this option with the 'Marked as senstive' setting
            if(workItem.UserStore.Config.ExternalSettings.SyncAppointmentsAsPrivate && message.GetCustomField("OriginalFromSuperOffice") != 1)
            {
                return Sensitivity.Private;
            }

            // Example: PendingInvitesPrivate off, SyncAppointmentsAsPrivate on and the custom
            // origin field 0 gives private; with that field equal to 1 neither rule applies and
            // the appointment's own sensitivity is returned.
            return message.Sensitivity;
        }

        /// <summary>
        /// Gets appointment category
        /// </summary>
        protected string GetCategories()
        {
            // Returns null when there is no appointment or it has no categories; any categories
            // after the first are dropped.
            if (message != null)
            {
                var cats = message.Categories;
                if (cats != null && cats.Length > 0)
                    return cats[0];
            }
            return null;
        }

        /// <summary>
        /// Function that returns the interface that was implemented. This step is the one that does the doing.
        /// </summary>
        /// <returns></returns>
        public IMessageHandle GetInterface()
        {
            // The proxy wraps this context; the as-cast leaves connectorMessage null if the
            // created instance is not an IAppointmentMessage, and Message stays null until this
            // has been called.
            connectorMessage = descriptor.MessageProxy.CreateInstance(this) as IAppointmentMessage;
            return this; // no need for returning messages == this
        }
        /// <summary>
        /// Gets SourceId (EntryID) of the message.
        /// </summary>
        /// <param name="value"></param>
        public void GetId(out IDataValue value)
        {
            try
            {
                IMessageId messageId = null;

                // An open appointment supplies its own id; for a delete there is no item object,
                // so the session resolves the deleted item's id from the folder type and the work
                // item Id.
                if (message != null)
                {
                    messageId = message.MessageId;
                }
                else
                {
                    messageId = workItem.UserStore.Session.ResolveDeleted(workItem.Folder.Type, workItem.Id);
                }

                // The value is typed as IMessageId explicitly, so even a null id carries that
                // type.
                value = new DataValue(typeof(IMessageId), messageId);
            }
            catch (BackendException ex)
            {
                // Backend failures become DataValueAccessorException and null references, such as
                // a missing session or store, become DataValueNotAvailableException, so callers
                // see only those two types from this getter.
                throw new DataValueAccessorException(ex);
            }
            catch (NullReferenceException ex)
            {
                throw new DataValueNotAvailableException(ex);
            }
        }

        public IRecurrencePatternIterator GetRecurrencePatternIterator()
        {
            // No appointment means no pattern; the RecurrencePattern field is only registered when
            // one exists, so this guards direct callers.
            if (null == message)
            {
                return null;
            }

            return message.GetRecurrencePatternIterator();
        }

        private string GetLinkedContacts()
        {
            if (null == message)
            {
                return string.Empty;
            }

            try
            {
                // First choice is the first entry in Contacts containing an @, e.g. ["name only",
                // "a@b"] gives "a@b"; entries without @ are skipped.
                var contactEmails = message.Contacts;
                if (contactEmails != null)
                {
                    foreach (var email in contactEmails)
                    {
                        if (email.Contains("@"))
                        {
                            return email;
                        }
                    }
                }

                // Fallback: walk the contact link entry, resolve each stored id through the
                // session, open that contact and return the first non-empty Email1Address.
                var entryId = message.ContactLinkEntry;
                if (entryId != null)
                {
                    LinkEntryReader linkReader = new LinkEntryReader(entryId);

                    while (linkReader.HasMore())
                    {
                        var contactId = linkReader.NextEntry();
                        contactId = workItem.UserStore.Session.ResolveEntryId(contactId);

                        // The using block disposes each opened contact before the next link is
                        // read, including when an email is returned early.
                        using (var contact = workItem.UserStore.Session.OpenMessage<IExchangeContact>(FolderType.Contact, contactId, false))
                        {
                            if (null != contact)
                            {
                                string email = null;
                                try
                                {
                                    // A failure reading one contact's address only skips that
                                    // contact, and the loop moves on to the next link.
                                    email = contact.Email1Address;
                                }
                                catch
                                {
                                    // dont crash on errors on reading email address
                                }
                                if (!String.IsNullOrEmpty(email))
                                {
                                    return email;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any other failure, such as resolving or opening a contact, ends the search with
                // an empty string, the same result as finding nothing.
                return string.Empty;
            }
            return string.Empty;
        }

        private MessageHasher CalculateMessageHash()
        {
            // Hashes the appointment's raw properties in a fixed sequence; ContactLinkName is
            // included while Categories, linked contact emails and SubjectIsGenerated are not, and
            // Sensitivity is the stored value rather than the result of GetSensitivity.
            MessageHasher hasher = new MessageHasher();
            if (message != null)
            {
                // appointment is copied by reference from CRM pipeline
                // hashroutine is making errors causing the parent not to be the same as the created item in outlook
                SafeHash(hasher, (MessageHasher hash) => hash.Add(message.IsRecurring));
                SafeHash(hasher, (MessageHasher hash) => hash.Add(message.Subject));
                SafeHash(hasher, (MessageHasher hash) => hash.Add(message.Location));
                SafeHash(hasher, (MessageHasher hash) => hash.Add(message.Body));
                SafeHash(hasher, (MessageHasher hash) => hash.Add(message.BusyStatus));
                SafeHash(hasher, (MessageHasher hash) => hash.Add(message.Start));
                SafeHash(hasher, (MessageHasher hash) => hash.Add(message.End));
                SafeHash(hasher, (MessageHasher hash) => hash.Add(message.Sensitivity));
                SafeHash(hasher, (MessageHasher hash) => hash.Add(message.AllDayEvent));
                SafeHash(hasher, (MessageHasher hash) => hash.Add(message.ReminderSet));
                SafeHash(hasher, (MessageHasher hash) => hash.Add(message.ReminderMinutesBeforeStart));
                SafeHash(hasher, (MessageHasher hash) => hash.Add(message.ContactLinkName));
                SafeHash(hasher, (MessageHasher hash) => hash.Add(message.GetCustomField("ContactId")));
                SafeHash(hasher, (MessageHasher hash) => hash.Add(message.GetCustomField("PersonId")));
            }
            return hasher;
        }

        /// <summary>
        /// Runs one hash step and swallows any exception, so a property that cannot be read is left
        /// out while the remaining properties are still added.
        /// </summary>
        private void SafeHash(MessageHasher hasher, Action<MessageHasher> action)
        {
            try
            {
                action(hasher);
            }
            catch
            {
                // do nothing;
            }
        }

        public IAppointmentMessage OpenException(IRecurrencePatternInstance instance)
        {
            // Requires an open appointment; the exception context receives the parent, the opened
            // occurrence and the user store.
            IExchangeAppointmentException exception = message.OpenException(instance);

            var exceptionContext = new AppointmentExceptionMessageContext(message, exception, workItem.UserStore);
            // The proxy comes from the exception context's GetInterface; the agent's initializer
            // is then fired with it before it is returned, and the cast requires the work item's
            // agent to be a DataAgent.
            IAppointmentMessage connectorMessage = exceptionContext.GetInterface();

            // Produce the message
            ((DataAgent)workItem.Agent).FireMessageInitializer(connectorMessage);

            return connectorMessage;
        }
    }
}
