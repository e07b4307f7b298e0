/*
 * Turns contact mutations for one user into queued work items and keeps the per-user contact sync
 * state in step. Deletes always queue a removal, adds and changes queue only when the mutation
 * carries a positive tracker id, and moves are only logged. Changes also generate associated
 * mutations. Before processing, an Added item is dropped if the sync state already holds an
 * external id for that contact and person. The nested ContactState supplies a contact's external
 * id either from a sync row it already holds or by looking it up on each read.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Dispatchers
{
	#region Usings

	using System;

	using LorvoNo.Connector.Queue;
	using LorvoNo.Connector.Messages;
	using LorvoNo.Connector.Agents.SuperOffice.DAL;
	using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
	#endregion

	public class ContactDispatcher : ContactDispatcherBase
	{
		#region Constructor

		public ContactDispatcher(DataAgent agent) : base(agent)
		{
		}
		#endregion

		#region ContactMutationDispatcher Members

		protected override void DispatchDeletedMutation(Mutation mutation, UserState state)
		{
			Log("Deleted", "Dispatching deleted mutation [user: " + state.UserId + ", id: " + mutation.RecordId + ", ttl_id: " + mutation.TrackerId + "]");
			DispatchRemovedContact(state, mutation);
		}

		protected override void DispatchMovedMutation(Mutation mutation, UserState state)
		{
			Log("Moved", "Dispatching moved mutation [user: " + state.UserId + ", id: " + mutation.RecordId + ", ttl_id: " + mutation.TrackerId + "]");
		}

		protected override void DispatchAddedMutation(Mutation mutation, UserState state)
		{
			Log("Added", "Dispatching added mutation [user: " + state.UserId + ", id: " + mutation.RecordId + ", ttl_id: " + mutation.TrackerId + "]");

			// A tracker id of zero or less queues nothing for the add.
			if (mutation.TrackerId > 0)
			{				
				DispatchContact(state, mutation, MessageAction.Added);
			}
		}

		protected override void DispatchChangedMutation(Mutation mutation, UserState state)
		{
			Log("Changed", "Dispatching changed mutation [user: " + state.UserId + ", id: " + mutation.RecordId + ", ttl_id: " + mutation.TrackerId + "]");

			if (mutation.TrackerId > 0)
			{
				DispatchContact(state, mutation, MessageAction.Modified);
			}

			// Runs whether or not a Modified item was queued above.
			GenerateAssociatedMutations(state, mutation);
		}
		#endregion

		#region Class Methods

		#region IContactDispatcher Members

		protected override IContactState GetContactState(SuperOfficeWorkItem workItem)
		{
			return (new ContactState(agent.Provider, workItem.UserState, workItem.ContactId, workItem.PersonId));
		}

		protected override IContactState GetDeletedContactState(UserState user, SuperOfficeWorkItem workItem)
		{
			// The sync row is removed from the user state here, before the removal is sent, so the
			// returned ContactState keeps the row to still report its external id. If no row
			// exists, the state holds null and its ExternalId returns null.
			var db = agent.Provider.Catalog.Syncsocontact.SelectContact(user.UserId, workItem.ContactId, workItem.PersonId);
			if (db != null)
			{
				user.DeleteContact(agent.Provider, db);
			}
			return (new ContactState(db));
		}

		protected override void UpdateContactState(SuperOfficeWorkItem item)
		{
			item.UserState.UpdateContact(agent.Provider, item.ContactId, item.PersonId);
		}

		public override bool IsWorkItemStillValid(SuperOfficeWorkItem item)
		{
			if (item.Action == MessageAction.Added)
			{
				//
				// Some tests have shown that appointments/contact/notes files can be moved async to the sending sales agent
				// this causes 2 add events to be created (or even more) events. To prevent this auto generated bugs/sync messages
				// we need to check whether the appointment/note/contact already exists.
				//
				Syncsocontact ssoc = agent.Provider.Catalog.Syncsocontact.SelectContact(item.UserState.UserId, item.ContactId, item.PersonId);
				// Only Added items are checked; Modified and Removed items are always treated as
				// still valid.
				if (ssoc != null && !string.IsNullOrEmpty(ssoc.ExternalId))
				{
					Log("Contact is no longer valid, it's already added to the external agent: user: " + item.UserState.UserId + " agent id: " + ssoc.ExternalId);
					return (false);
				}
			}

			return (true);
		}
		#endregion


		#endregion

		public class ContactState : IContactState
		{
			private int contactId, personId;
			private UserState user;
			private Syncsocontact contact;
			private DataProvider provider;

			public ContactState(DataProvider provider, UserState user, int contactId, int personId)
			{
				this.provider = provider;
				this.user = user;
				this.contactId = contactId;
				this.personId = personId;
			}

			/// <summary>
			/// Built this way, provider and user stay null, so ExternalId only reads the held row
			/// and setting it does nothing.
			/// </summary>
			public ContactState(Syncsocontact contact)
			{
				this.contact = contact;
			}

			#region IContactState Members

			public IMessageId ExternalId
			{
				get
				{
					if (contact == null)
					{
						if (provider == null)
						{
							return (null);
						}

						// The lookup runs on every read; nothing is cached in the contact field.
						Syncsocontact ssoc = provider.Catalog.Syncsocontact.SelectContact(user.UserId, contactId, personId);
						if (ssoc == null)
						{
							return (null);
						}

						return (new MessageId(ssoc.ExternalId, ssoc.ExternalInstanceId));
					}
					else
					{
						return (new MessageId(contact.ExternalId, contact.ExternalInstanceId));
					}
				}
				set
				{
					// Writes go through the user state only for instances built with the provider
					// constructor.
					if (provider != null && user != null)
					{
						user.UpdateContact(provider, contactId, personId, value);
					}
				}
			}

			public int SelectionId
			{
				get
				{
					return (0);
				}
			}
			#endregion
		}
	}
}
