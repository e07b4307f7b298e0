/*
 * Turns contact and person mutations into contact work items and later into contact messages,
 * leaving the per-item sync state to subclasses. The dispatch methods queue a SuperOfficeWorkItem
 * on agent.WorkItems. When the item is processed, OpenWorkItemMessage either loads the contact and
 * person or, for removals, builds empty objects holding their ids. It then asks the subclass for
 * an IContactState and wraps everything in a ContactMessageContext. OnWorkItemProcessed then lets
 * the subclass record the synced state. A changed contact can also fan out Changed mutations for
 * the appointments and tasks linked to its contact or person.
 */
using System.Collections.Generic;

using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.Messages;
using LorvoNo.Connector.Messages;

using CalbeNia.Journalling;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Dispatchers
{
    /// <summary>
    /// Per-item sync state that a contact message carries: the external id it is matched to and the
    /// selection it came from.
    /// </summary>
    public interface IContactState
    {
        IMessageId ExternalId { get; set; }
        int SelectionId { get; }
    }

    public abstract class ContactDispatcherBase : MutationDispatcherStrategy
    {
        /// <summary>
        /// Pairs a contact with an optional person; ToString gives "[contactId = 5, personId = 7]"
        /// with both set, "[personId = 7]" with only the person and "[]" with neither.
        /// </summary>
        public class ContactDataObject
        {
            public Contact Contact;

            public Person Person;

            public override string ToString()
            {
                string result = string.Empty;

                if (Contact != null)
                {
                    result += "contactId = " + Contact.ContactId;
                }

                if (Person != null)
                {
                    if (!string.IsNullOrEmpty(result)) result += ", ";

                    result += "personId = " + Person.PersonId;
                }

                return "[" + result + "]";
            }
        }

        public ContactDispatcherBase(DataAgent agent)
            : base(agent)
        {
        }

        /// <summary>
        /// GetContactState supplies state for a record that still exists; GetDeletedContactState is
        /// called for removals before the removal message is built.
        /// </summary>
        protected abstract IContactState GetContactState(SuperOfficeWorkItem workItem);
        protected abstract IContactState GetDeletedContactState(UserState user, SuperOfficeWorkItem workItem);

        /// <summary>
        /// Only queues the work item; the message itself is built later, when OpenWorkItemMessage
        /// is called for it.
        /// </summary>
        protected void DispatchContact(UserState user, Mutation mutation, MessageAction action)
        {
            SuperOfficeWorkItem item = new SuperOfficeWorkItem(agent, SuperOfficeWorkItem.SourceTypes.Contact, action, user, mutation.RecordId, mutation.TrackerId, mutation.SelectionId);

            agent.WorkItems.Add(item);
        }

        /// <summary>
        /// Same as DispatchContact but fixed to MessageAction.Removed, so OpenWorkItemMessage later
        /// routes the item to OpenDeletedContactItem.
        /// </summary>
        protected void DispatchRemovedContact(UserState user, Mutation mutation)
        {
            SuperOfficeWorkItem item = new SuperOfficeWorkItem(agent, SuperOfficeWorkItem.SourceTypes.Contact, MessageAction.Removed, user, mutation.RecordId, mutation.TrackerId, mutation.SelectionId);

            agent.WorkItems.Add(item);
        }

        /// <summary>
        /// Called only after a non-removal item was processed successfully, to persist sync state
        /// for it.
        /// </summary>
        protected abstract void UpdateContactState(SuperOfficeWorkItem item);

        /// <summary>
        /// Collects Changed mutations for appointments and tasks linked to the changed contact or
        /// person, then hands them to the user's own mutation queue rather than queuing work items
        /// directly.
        /// </summary>
        protected virtual void GenerateAssociatedMutations(UserState state, Mutation mutation)
        {
            List<Mutation> mutations = new List<Mutation>();

            // Bit 1 of SourceStep selects the contact pass, keyed on TrackerId, which is queried
            // once with 0 and once with 1 for both appointments and tasks.
            if ((mutation.SourceStep & 1) != 0)
            {
                foreach (Syncsoapp app in agent.Provider.Catalog.Syncsoapp.SelectContact(state.UserId, mutation.TrackerId, 0))
                {
                    Mutation m = new Mutation(agent.Processor.Providers.AppointmentProvider, MutationType.Changed);
                    // A null AppointmentId becomes record id 0 here.
                    m.RecordId = app.AppointmentId.GetValueOrDefault();
                    mutations.Add(m);
                }

                foreach (Syncsoapp app in agent.Provider.Catalog.Syncsoapp.SelectContact(state.UserId, mutation.TrackerId, 1))
                {
                    Mutation m = new Mutation(agent.Processor.Providers.AppointmentProvider, MutationType.Changed);
                    m.RecordId = app.AppointmentId.GetValueOrDefault();
                    mutations.Add(m);
                }

                foreach (Syncsotask task in agent.Provider.Catalog.Syncsotask.SelectContact(state.UserId, 0, mutation.TrackerId))
                {
                    Mutation m = new Mutation(agent.Processor.Providers.TaskProvider, MutationType.Changed);
                    m.RecordId = task.AppointmentId.GetValueOrDefault();
                    mutations.Add(m);
                }

                foreach (Syncsotask task in agent.Provider.Catalog.Syncsotask.SelectContact(state.UserId, 1, mutation.TrackerId))
                {
                    Mutation m = new Mutation(agent.Processor.Providers.TaskProvider, MutationType.Changed);
                    m.RecordId = task.AppointmentId.GetValueOrDefault();
                    mutations.Add(m);
                }
            }

            // Bit 2 selects the person pass and needs a person id. For example, SourceStep 3 with
            // RecordId 7 runs both passes, while SourceStep 2 with RecordId 0 runs neither.
            if ((mutation.SourceStep & 2) != 0 && mutation.RecordId > 0)
            {
                foreach (Syncsoapp app in agent.Provider.Catalog.Syncsoapp.SelectPerson(state.UserId, mutation.RecordId, 0))
                {
                    // In this pass an entry is skipped when the list already holds a mutation with
                    // the same RecordId, whatever its provider.
                    if (mutations.Find(delegate(Mutation mut)
                                       {
                                           return mut.RecordId == app.AppointmentId.GetValueOrDefault();
                                       }) == null)
                    {
                        Mutation m = new Mutation(agent.Processor.Providers.AppointmentProvider, MutationType.Changed);
                        m.RecordId = app.AppointmentId.GetValueOrDefault();
                        mutations.Add(m);
                    }
                }

                foreach (Syncsoapp app in agent.Provider.Catalog.Syncsoapp.SelectPerson(state.UserId, mutation.RecordId, 1))
                {
                    if (mutations.Find(delegate(Mutation mut)
                                       {
                                           return mut.RecordId == app.AppointmentId.GetValueOrDefault();
                                       }) == null)
                    {
                        Mutation m = new Mutation(agent.Processor.Providers.AppointmentProvider, MutationType.Changed);
                        m.RecordId = app.AppointmentId.GetValueOrDefault();
                        mutations.Add(m);
                    }
                }

                foreach (Syncsotask task in agent.Provider.Catalog.Syncsotask.SelectPerson(state.UserId, 0, mutation.RecordId))
                {
                    if (mutations.Find(delegate(Mutation mut)
                                   {
                                       return mut.RecordId == task.AppointmentId.GetValueOrDefault();
                                   }) == null)
                    {
                        Mutation m = new Mutation(agent.Processor.Providers.TaskProvider, MutationType.Changed);
                        m.RecordId = task.AppointmentId.GetValueOrDefault();
                        mutations.Add(m);
                    }
                }

                foreach (Syncsotask task in agent.Provider.Catalog.Syncsotask.SelectPerson(state.UserId, 1, mutation.RecordId))
                {
                    if (mutations.Find(delegate(Mutation mut)
                                   {
                                       return mut.RecordId == task.AppointmentId.GetValueOrDefault();
                                   }) == null)
                    {
                        Mutation m = new Mutation(agent.Processor.Providers.TaskProvider, MutationType.Changed);
                        m.RecordId = task.AppointmentId.GetValueOrDefault();
                        mutations.Add(m);
                    }
                }
            }

            // Each collected mutation is logged and queued on the user state in list order.
            foreach (Mutation associated in mutations)
            {
                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "ContactDispatcher", "Loading mutation for associated appointment/task: " + associated.RecordId + " (provider: " + associated.Provider + ")");
                state.AddMutation(associated);
            }
        }

        /// <summary>
        /// Returns null, with a log line, when the contact cannot be loaded, when a requested
        /// person cannot be loaded, or when either record is soft deleted.
        /// </summary>
        protected IMessage OpenContactItem(SuperOfficeWorkItem workItem)
        {
            Contact c = agent.Provider.Catalog.Contact.SelectOne(workItem.ContactId);
            if(c == null)
            {
                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "OpenContactItem", "Unable to load contact: " + workItem.ContactId);
                return null;
            }

            Person p = null;
            // PersonId 0 or less means a contact-level item, and the message is then built with a
            // null person.
            if (workItem.PersonId > 0)
            {
                p = agent.Provider.Catalog.Person.SelectOne(workItem.PersonId);

                if (p == null)
                {
                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "OpenContactItem", "Unable to load person: " + workItem.PersonId + " from contact: " + workItem.ContactId);
                    return null;
                }
            }

            // A DeletedDate that is present and nonzero marks a soft-deleted record; such items
            // produce no message.
            if((c != null && c.DeletedDate.HasValue && c.DeletedDate.Value != 0) ||
               (p != null && p.DeletedDate.HasValue && p.DeletedDate.GetValueOrDefault() != 0))
            {
                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "OpenContactItem", "Contact item has been soft deleted: " + workItem.PersonId + " from contact: " + workItem.ContactId);
                return null;
            }
            
            // State is requested only after both records loaded and passed the deletion check.
            IContactState state = GetContactState(workItem);

            ContactMessageContext messageContext = new ContactMessageContext(agent, c, p, workItem.UserState, state);
            IContactMessage message = messageContext.GetInterface();

            // Both open paths pass the message to agent.FireMessageInitializer before returning
            // it.
            agent.FireMessageInitializer(message);

            return message;
        }

        /// <summary>
        /// Builds Contact and Person objects holding only the ids from the work item instead of
        /// loading them. The external id comes from the state that GetDeletedContactState returns.
        /// </summary>
        protected IMessage OpenDeletedContactItem(SuperOfficeWorkItem workItem)
        {
            Person p = new Person();
            p.PersonId = workItem.PersonId;

            Contact c = new Contact();
            c.ContactId = workItem.ContactId;

            IContactState state = GetDeletedContactState(workItem.UserState, workItem);

            ContactMessageContext messageContext = new ContactMessageContext(agent, c, p, workItem.UserState, state);
            IContactMessage message = messageContext.GetInterface();

            agent.FireMessageInitializer(message);

            return message;
        }

        /// <summary>
        /// Contact items are kept by default; SelectionDispatcher overrides this for Added items.
        /// </summary>
        public override bool IsWorkItemStillValid(SuperOfficeWorkItem item)
        {
            return true;
        }

        /// <summary>
        /// Failed items and removed items get no state update here.
        /// </summary>
        public override void OnWorkItemProcessed(SuperOfficeWorkItem item, MessageProcessingResult result)
        {
            if (result == MessageProcessingResult.Success)
            {
                if (item.Action != MessageAction.Removed)
                {
                    UpdateContactState(item);
                }
            }
        }

        /// <summary>
        /// Removed items go to the deleted path; Added and Modified items load the live records.
        /// </summary>
        public override IMessage OpenWorkItemMessage(SuperOfficeWorkItem item)
        {
            if (item.Action == MessageAction.Removed)
            {
                return OpenDeletedContactItem(item);
            }
            else
            {
                return OpenContactItem(item);
            }
        }
    }
}
