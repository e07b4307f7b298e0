/*
 * Handles mutations of contacts and persons in a user's selection and turns them into contact work
 * items through ContactDispatcherBase. Added and changed mutations queue work only when they carry
 * a contact id in TrackerId. Changed ones also fan out to linked appointments and tasks, deleted
 * ones queue removals, and moves throw. Sync state lives in Syncselection rows keyed by user,
 * contact and person, which are read through ContactState and written through
 * UserState.UpdateSelection and DeleteSelection.
 */
using System;

using LorvoNo.Connector.Agents.SuperOffice.Backend.SynchronizerState;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.Messages;
using LorvoNo.Connector.Messages;

using CalbeNia.Journalling;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Dispatchers
{
    public class SelectionDispatcher : ContactDispatcherBase
    {
        /// <summary>
        /// Has two modes. Built with a provider, it looks up the Syncselection row on each
        /// ExternalId read and writes through UserState. Built from a row, it is a read-only
        /// snapshot of that row.
        /// </summary>
        public class ContactState : IContactState
        {
            private UserState user;
            private int contactId;
            private int personId;
            private Syncselection contact;
            private DataProvider provider;
            private int selectionId;

            public ContactState(DataProvider provider, UserState user, int contactId, int personId, int selectionId)
            {
                this.provider = provider;
                this.user = user;
                this.contactId = contactId;
                this.personId = personId;
                this.selectionId = selectionId;
            }

            public ContactState(Syncselection contact)
            {
                this.contact = contact;
            }

            #region IContactState implementation

            public IMessageId ExternalId {
                get {
                    // Live mode returns null when there is no provider or no row for this user,
                    // contact and person. Snapshot mode builds the id from the captured row.
                    if(contact == null)
                    {
                        if(provider == null) return null;

                        Syncselection contact = provider.Catalog.Syncselection.SelectContact(user.UserId, contactId, personId);

                        if(contact == null) return null;

                        return new MessageId(contact.ExternalId, contact.ExternalInstanceId);
                    }
                    else
                    {
                        return new MessageId(contact.ExternalId, contact.ExternalInstanceId);
                    }
                }
                set {
                    // Writes only in live mode; in snapshot mode provider and user are null, so a
                    // set is ignored.
                    if(provider != null && user != null)
                    {
                        user.UpdateSelection(provider, contactId, personId, value);
                    }
                }
            }

            public int SelectionId
            {
                // Stays 0 for snapshots, since that constructor never sets it.
                get { return selectionId; }
            }
            #endregion
        }
        
        public SelectionDispatcher(DataAgent agent)
            : base(agent)
        {
        }

        protected override void DispatchDeletedMutation(Mutation mutation, UserState state)
        {
            Log("Deleted", "Dispatching deleted mutation [user: " + state.UserId + ", contact: " + mutation.TrackerId + ", person: " + mutation.RecordId + "]");

            DispatchRemovedContact(state, mutation);
        }

        protected override void DispatchMovedMutation(Mutation mutation, UserState state)
        {
            // Selection mutations cannot be moved; any moved mutation raises
            // NotSupportedException.
            throw new NotSupportedException();
        }

        protected override void DispatchAddedMutation(Mutation mutation, UserState state)
        {
            Log("Added", "Dispatching added mutation [user: " + state.UserId + ", contact: " + mutation.TrackerId + ", person: " + mutation.RecordId + "]");

            // TrackerId is the contact id; with 0 or less, no work item is queued.
            if (mutation.TrackerId > 0)
            {
                DispatchContact(state, mutation, MessageAction.Added);
            }
        }

        protected override void DispatchChangedMutation(Mutation mutation, UserState state)
        {
            Log("Changed", "Dispatching changed mutation [user: " + state.UserId + ", contact: " + mutation.TrackerId + ", person: " + mutation.RecordId + "]");

            if (mutation.TrackerId > 0)
            {
                DispatchContact(state, mutation, MessageAction.Modified);
            }

            // Runs even when no work item was queued because TrackerId was not positive.
            GenerateAssociatedMutations(state, mutation);
        }

        protected override IContactState GetContactState(SuperOfficeWorkItem workItem)
        {
            return new ContactState(agent.Provider, workItem.UserState, workItem.ContactId, workItem.PersonId, workItem.SelectionId);
        }

        /// <summary>
        /// Deletes the selection row before the message is built and returns a snapshot of it, so
        /// the removal message still carries the old external id. With no row, the snapshot holds
        /// null and ExternalId reads null.
        /// </summary>
        protected override IContactState GetDeletedContactState(UserState user, SuperOfficeWorkItem workItem)
        {
            Syncselection contact = null;

            contact = agent.Provider.Catalog.Syncselection.SelectContact(user.UserId, workItem.ContactId, workItem.PersonId);

            if(contact != null)
            {
                user.DeleteSelection(agent.Provider, contact);
            }

            return new ContactState(contact);
        }

        protected override void UpdateContactState(SuperOfficeWorkItem item)
        {
            // Persists the selection row for the processed contact and person using the overload
            // without an external id.
            item.UserState.UpdateSelection(agent.Provider, item.ContactId, item.PersonId);
        }

        /// <summary>
        /// Drops an Added item whose selection row already has a non-empty external id. Every other
        /// item is kept.
        /// </summary>
        public override bool IsWorkItemStillValid(SuperOfficeWorkItem item)
        {
            if (item.Action == MessageAction.Added)
            {
                Syncselection contact = agent.Provider.Catalog.Syncselection.SelectContact(item.UserState.UserId, item.ContactId, item.PersonId);

                if (contact != null && !String.IsNullOrEmpty(contact.ExternalId))
                {
                    Log("Selection contact is no longer valid, it's already added to the external agent: user: " + item.UserState.UserId + " agent id: " + contact.ExternalId);
                    return false;
                }
            }

            return true;
        }
    }
}
