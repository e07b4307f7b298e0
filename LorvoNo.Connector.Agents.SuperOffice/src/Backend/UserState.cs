/*
 * Holds one user's synchronization state: the configuration, a first-in-first-out queue of pending
 * mutations, a tracker state per entity kind, and methods that insert, update or delete the user's
 * sync rows for contacts, selections, appointments and tasks. Every catalog write goes through
 * provider.Catalog and is followed by the matching provider.Log call with UserId, so the journal
 * mirrors each change. Upsert methods fetch an existing row or a default, fill it, then insert or
 * update. The hash and state methods return early when no row exists and write only when a
 * compared field differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConfigEntity = LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using DAL = LorvoNo.Connector.Agents.SuperOffice.DAL;
using DALBusiness = LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.Journalling;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
	public class UserState
	{
		ConfigEntity.UserConfig config;
		/// <summary>
		/// Shared by AddMutation, DequeueMutation, GetAllMutations and ClearMutations; order of
		/// arrival is the order of processing.
		/// </summary>
		Queue<Mutation> mutations = new Queue<Mutation>();
		IMutationTrackerState taskState;
		IMutationTrackerState appointmentState;
		IMutationTrackerState contactState;
		IMutationTrackerState personState;
		IMutationTrackerState selectionContactState;
		IMutationTrackerState selectionPersonState;
		/// <summary>
		/// This flag and executeDatabaseIntensiveTasks are plain switches set and read through
		/// their properties; no method in this class reads them.
		/// </summary>
		bool firstSync = false;
		bool executeDatabaseIntensiveTasks = false;

		public ConfigEntity.UserConfig Config { get { return config; } }
		/// <summary>
		/// UserId keys the per-user lookups and ownership fields, while ServerId keys the global
		/// appointment and task lookups.
		/// </summary>
		public int UserId { get { return config.Id; } }
		public int ServerId { get { return config.ServerId; } }
		public bool FirstSync { get { return firstSync; } set { firstSync = value; } }

		public IMutationTrackerState TaskState { get { return taskState; } }
		public IMutationTrackerState AppointmentState { get { return appointmentState; } }
		public IMutationTrackerState ContactState { get { return contactState; } }
		public IMutationTrackerState PersonState { get { return personState; } }
		public IMutationTrackerState SelectionContactState { get { return selectionContactState; } }
		public IMutationTrackerState SelectionPersonState { get { return selectionPersonState; } }

		/// <summary>
		/// Window around GetMidnightNow: with DaysInPast 7 and DaysInFuture 14 the start is 7 days
		/// earlier and the end 15 days later; the extra day makes the end cover the whole last
		/// future day.
		/// </summary>
		public DateTime DateRangeStartNow { get { return SuperOfficeTools.GetMidnightNow().AddDays(-config.FollowUpSettings.DaysInPast); } }
		public DateTime DateRangeEndNow { get { return SuperOfficeTools.GetMidnightNow().AddDays(config.FollowUpSettings.DaysInFuture + 1); } }
		public bool ExecuteDatabaseIntensiveTasks { get { return executeDatabaseIntensiveTasks; } set { executeDatabaseIntensiveTasks = value; } }

		/// <summary>
		/// Builds a fresh tracker state for each of the six entity kinds from config.User; config
		/// must not be null, since UserId, ServerId and the date window read it directly.
		/// </summary>
		public UserState(ConfigEntity.UserConfig config)
		{
			this.config = config;

			taskState = new TaskTrackerState(config.User);
			appointmentState = new AppointmentTrackerState(config.User);
			contactState = new ContactTrackerState(config.User);
			personState = new PersonTrackerState(config.User);
			selectionContactState = new SelectionContactTrackerState(config.User);
			selectionPersonState = new SelectionPersonTrackerState(config.User);
		}

		#region Queue Handling
		/// <summary>
		/// While the user is unavailable, mutations are logged and dropped rather than queued, so
		/// they never reach the queue later.
		/// </summary>
		public void AddMutation(Mutation mutation)
		{
			if (config.Unavailable)
			{
				Logger.Log(Logger.Level.Info, "UserState", "AddMutation", "Ignoring mutation, user is unvailable: " + mutation.ToString());
				return;
			}

			mutations.Enqueue(mutation);
		}

		/// <summary>
		/// Returns null instead of throwing on an empty queue, so callers can loop until null.
		/// </summary>
		public Mutation DequeueMutation()
		{
			if(mutations.Count < 1)
				return null;

			return mutations.Dequeue();
		}

		/// <summary>
		/// Returns the live queue, not a copy; adding, dequeuing or clearing while a caller
		/// enumerates it makes the enumerator throw.
		/// </summary>
		public IEnumerable<Mutation> GetAllMutations()
		{
			return mutations;
		}

		public void ClearMutations()
		{
			mutations.Clear();
		}
		#endregion

		#region Sync State: Contact
		/// <summary>
		/// Upserts the user's contact sync row found by user, contact and person: a missing row
		/// starts from GetDefault and is inserted, an existing one is overwritten and updated. A
		/// null externalId clears both external keys.
		/// </summary>
		public void UpdateContact(DAL.DataProvider provider, int contactId, int personId, IMessageId externalId)
		{
			DALBusiness.Syncsocontact contact = provider.Catalog.Syncsocontact.SelectContact(UserId, contactId, personId);

			DALBusiness.Syncsocontact syncState = contact ?? DALBusiness.Syncsocontact.GetDefault();

			syncState.ContactId = contactId;
			syncState.PersonId = personId;
			syncState.AssociateId = UserId;
			if (externalId == null)
			{
				syncState.ExternalId = null;
				syncState.ExternalInstanceId = null;
			}
			else
			{
				// When externalId is given, both its keys must be non-null, as ToString is called
				// on them directly.
				syncState.ExternalId = externalId.ExtendedKey.ToString();
				syncState.ExternalInstanceId = externalId.InstanceKey.ToString();
			}

			if (contact == null)
			{
				provider.Catalog.Syncsocontact.Insert(syncState);
				provider.Log.Insert(syncState, UserId);
			}
			else
			{
				provider.Catalog.Syncsocontact.Update(syncState);
				provider.Log.Update(syncState, UserId);
			}
		}

		/// <summary>
		/// Touches only an existing row, re-applying both ids and writing only if either differs; a
		/// missing row is not created.
		/// </summary>
		public void UpdateContact(DAL.DataProvider provider, int contactId, int personId)
		{
			DALBusiness.Syncsocontact contact = provider.Catalog.Syncsocontact.SelectContact(UserId, contactId, personId);

			if (contact == null)
				return;

			bool changed = false;

			if (contact.ContactId != contactId)
			{
				contact.ContactId = contactId;
				changed = true;
			}
			if (contact.PersonId != personId)
			{
				contact.PersonId = personId;
				changed = true;
			}

			if (changed == true)
			{
				provider.Catalog.Syncsocontact.Update(contact);
				provider.Log.Update(contact, UserId);
			}
		}
		#endregion

		#region Sync State: Selection
		/// <summary>
		/// Unlike UpdateContact this never inserts: without an existing selection row it returns,
		/// otherwise it overwrites ids, owner and external keys and always writes.
		/// </summary>
		public void UpdateSelection(DAL.DataProvider provider, int contactId, int personId, IMessageId externalId)
		{
			DALBusiness.Syncselection selection = provider.Catalog.Syncselection.SelectContact(UserId, contactId, personId);

			if (selection == null)
				return;

			selection.ContactId = contactId;
			selection.PersonId = personId;
			selection.AssociateId = UserId;
			if (externalId == null)
			{
				selection.ExternalId = null;
				selection.ExternalInstanceId = null;
			}
			else
			{
				selection.ExternalId = externalId.ExtendedKey.ToString();
				selection.ExternalInstanceId = externalId.InstanceKey.ToString();
			}

			provider.Catalog.Syncselection.Update(selection);
			provider.Log.Update(selection, UserId);
		}

		/// <summary>
		/// Selection counterpart of the two-argument UpdateContact: existing row only, written only
		/// when an id differs.
		/// </summary>
		public void UpdateSelection(DAL.DataProvider provider, int contactId, int personId)
		{
			DALBusiness.Syncselection selection = provider.Catalog.Syncselection.SelectContact(UserId, contactId, personId);

			if (selection == null)
				return;

			bool changed = false;

			if (selection.ContactId != contactId)
			{
				selection.ContactId = contactId;
				changed = true;
			}
			if (selection.PersonId != personId)
			{
				selection.PersonId = personId;
				changed = true;
			}

			if (changed == true)
			{
				provider.Catalog.Syncselection.Update(selection);
				provider.Log.Update(selection, UserId);
			}
		}
		#endregion

		#region Sync State: Appointment
		/// <summary>
		/// The row is found by appointment through the global lookup keyed by ServerId, so it may
		/// carry a different AssociateId, which is then overwritten with UserId.
		/// </summary>
		public void UpdateAppointment(DAL.DataProvider provider, DALBusiness.Appointment appointment, IMessageId externalId, string externalHash)
		{
			DALBusiness.Syncsoapp appState = provider.Catalog.Syncsoapp.SelectAppointmentGlobalOne(ServerId, ServerId, appointment.AppointmentId);

			DALBusiness.Syncsoapp syncState = appState ?? DALBusiness.Syncsoapp.GetDefault();

			syncState.AppointmentId = appointment.AppointmentId;
			// Here externalId itself must not be null; each missing key is stored as an empty
			// string instead of null.
			if (externalId.ExtendedKey != null)
			{
				syncState.ExternalId = externalId.ExtendedKey.ToString();
			}
			else
			{
				syncState.ExternalId = String.Empty;
			}
			if (externalId.InstanceKey != null)
			{
				syncState.ExternalInstanceId = externalId.InstanceKey.ToString();
			}
			else
			{
				syncState.ExternalInstanceId = String.Empty;
			}

			// A null hash keeps the stored hash rather than clearing it.
			if (externalHash != null)
			{
				syncState.ExternalHash = externalHash;
			}

			syncState.DoBy = appointment.DoBy;
			syncState.Recurring = 0;
			syncState.AssociateId = UserId;

			// SoAssociateId and OriginalDoBy are set only on insert, so later updates keep the
			// first owner and first DoBy.
			if (appState == null)
			{
				syncState.SoAssociateId = UserId;
				syncState.OriginalDoBy = syncState.DoBy;
				provider.Catalog.Syncsoapp.Insert(syncState);
				provider.Log.Insert(syncState, UserId);
			}
			else
			{
				provider.Catalog.Syncsoapp.Update(syncState);
				provider.Log.Update(syncState, UserId);
			}
		}

		/// <summary>
		/// Same upsert as UpdateAppointment but marks Recurring 1 and, unlike it, stores null keys
		/// when externalId is null.
		/// </summary>
		public void UpdateRecurringAppointment(DAL.DataProvider provider, DALBusiness.Appointment appointment, IMessageId externalId, string externalHash)
		{
			DALBusiness.Syncsoapp appState = provider.Catalog.Syncsoapp.SelectAppointmentGlobalOne(ServerId, ServerId, appointment.AppointmentId);

			DALBusiness.Syncsoapp syncState = appState ?? DALBusiness.Syncsoapp.GetDefault();

			syncState.AppointmentId = appointment.AppointmentId;
			if (externalId == null)
			{
				syncState.ExternalId = null;
				syncState.ExternalInstanceId = null;
			}
			else
			{
				syncState.ExternalId = externalId.ExtendedKey.ToString();
				syncState.ExternalInstanceId = externalId.InstanceKey.ToString();
			}

			syncState.DoBy = appointment.DoBy;
			syncState.Recurring = 1;
			syncState.AssociateId = UserId;

			if (externalHash != null)
			{
				syncState.ExternalHash = externalHash;
			}

			if (appState == null)
			{
				syncState.SoAssociateId = UserId;
				syncState.OriginalDoBy = syncState.DoBy;
				provider.Catalog.Syncsoapp.Insert(syncState);
				provider.Log.Insert(syncState, UserId);
			}
			else
			{
				provider.Catalog.Syncsoapp.Update(syncState);
				provider.Log.Update(syncState, UserId);
			}
		}

		/// <summary>
		/// Refreshes DoBy, owner and hash on an existing row and writes only on a real change; a
		/// null hash counts as unchanged and a missing row stays missing.
		/// </summary>
		public void UpdateAppointmentState(DAL.DataProvider provider, DALBusiness.Appointment appointment, string externalHash)
		{
			DALBusiness.Syncsoapp syncState = provider.Catalog.Syncsoapp.SelectAppointmentGlobalOne(ServerId, ServerId, appointment.AppointmentId);

			if (syncState == null)
				return;

			bool changed = false;

			if (syncState.DoBy != appointment.DoBy)
			{
				syncState.DoBy = appointment.DoBy;
				changed = true;
			}

			if (syncState.AssociateId != UserId)
			{
				syncState.AssociateId = UserId;
				changed = true;
			}

			if (externalHash != null && syncState.ExternalHash != externalHash)
			{
				syncState.ExternalHash = externalHash;
				changed = true;
			}

			if (changed == true)
			{
				provider.Catalog.Syncsoapp.Update(syncState);
				provider.Log.Update(syncState, UserId);
			}
		}

		/// <summary>
		/// Marks an existing row recurring and refreshes owner and hash; DoBy is left as stored.
		/// </summary>
		public void UpdateRecurringAppointment(DAL.DataProvider provider, DALBusiness.Appointment appointment, string externalHash)
		{
			DALBusiness.Syncsoapp syncState = provider.Catalog.Syncsoapp.SelectAppointmentGlobalOne(ServerId, ServerId, appointment.AppointmentId);

			if (syncState == null)
				return;

			bool changed = false;

			if (syncState.Recurring != 1)
			{
				syncState.Recurring = 1;
				changed = true;
			}

			if (syncState.AssociateId != UserId)
			{
				syncState.AssociateId = UserId;
				changed = true;
			}

			if (externalHash != null && syncState.ExternalHash != externalHash)
			{
				syncState.ExternalHash = externalHash;
				changed = true;
			}

			if (changed == true)
			{
				provider.Catalog.Syncsoapp.Update(syncState);
				provider.Log.Update(syncState, UserId);
			}
		}

		/// <summary>
		/// Removes only the row found for this user, whereas DeleteAppointmentGlobal removes every
		/// row for the appointment under ServerId.
		/// </summary>
		public void DeleteAppointment(DAL.DataProvider provider, DALBusiness.Appointment appointment)
		{
			DALBusiness.Syncsoapp syncState = provider.Catalog.Syncsoapp.SelectAppointment(UserId, appointment.AppointmentId);

			if (syncState != null)
			{
				provider.Catalog.Syncsoapp.Delete(syncState.SyncsoappId);
				provider.Log.Delete(syncState, UserId);
			}
		}

		public void DeleteAppointmentGlobal(DAL.DataProvider provider, DALBusiness.Appointment appointment)
		{
			List<DALBusiness.Syncsoapp> syncstates = new List<DALBusiness.Syncsoapp>();

			// Rows are collected first so no delete runs while the lookup result is still being
			// enumerated.
			foreach (DALBusiness.Syncsoapp syncState in provider.Catalog.Syncsoapp.SelectAppointmentGlobal(ServerId, ServerId, appointment.AppointmentId))
			{
				syncstates.Add(syncState);
			}

			foreach (DALBusiness.Syncsoapp syncState in syncstates)
			{
				provider.Catalog.Syncsoapp.Delete(syncState.SyncsoappId);
				provider.Log.Delete(syncState, UserId);
			}
		}

		public void DeleteAppointment(DAL.DataProvider provider, string externalId)
		{
			// Finds the row by this user's external id under the Appointment constant; no match
			// means nothing is deleted.
			DALBusiness.Syncsoapp syncState = provider.Catalog.Syncsoapp.SelectExternalOne(UserId, DAL.Constants.Appointment, externalId);

			if (syncState != null)
			{
				provider.Catalog.Syncsoapp.Delete(syncState.SyncsoappId);
				provider.Log.Delete(syncState, UserId);
			}
		}

		public void DeleteAppointment(DAL.DataProvider provider, int appointmentId)
		{
			DALBusiness.Syncsoapp syncState = provider.Catalog.Syncsoapp.SelectAppointment(UserId, appointmentId);

			if(syncState != null)
			{
				provider.Catalog.Syncsoapp.Delete(syncState.SyncsoappId);
				provider.Log.Delete(syncState, UserId);
			}
		}
		#endregion

		#region Sync State: Task
		/// <summary>
		/// Task counterpart of UpdateAppointment, except that insert sets no OriginalDoBy and a
		/// null externalId clears both keys.
		/// </summary>
		public void UpdateTask(DAL.DataProvider provider, DALBusiness.Appointment appointment, IMessageId externalId, string externalHash)
		{
			DALBusiness.Syncsotask appState = provider.Catalog.Syncsotask.SelectAppointmentGlobalOne(ServerId, ServerId, appointment.AppointmentId);

			DALBusiness.Syncsotask syncState = appState ?? DALBusiness.Syncsotask.GetDefault();

			syncState.AppointmentId = appointment.AppointmentId;
			if (externalId == null)
			{
				syncState.ExternalId = null;
				syncState.ExternalInstanceId = null;
			}
			else
			{
				syncState.ExternalId = externalId.ExtendedKey.ToString();
				syncState.ExternalInstanceId = externalId.InstanceKey.ToString();
			}
			syncState.DoBy = appointment.DoBy;
			syncState.Recurring = 0;
			syncState.AssociateId = UserId;

			if (externalHash != null)
			{
				syncState.ExternalHash = externalHash;
			}

			if (appState == null)
			{
				syncState.SoAssociateId = UserId;
				provider.Catalog.Syncsotask.Insert(syncState);
				provider.Log.Insert(syncState, UserId);
			}
			else
			{
				provider.Catalog.Syncsotask.Update(syncState);
				provider.Log.Update(syncState, UserId);
			}
		}

		/// <summary>
		/// Same upsert as UpdateTask but marks Recurring 1.
		/// </summary>
		public void UpdateRecurringTask(DAL.DataProvider provider, DALBusiness.Appointment appointment, IMessageId externalId, string externalHash)
		{
			DALBusiness.Syncsotask appState = provider.Catalog.Syncsotask.SelectAppointmentGlobalOne(ServerId, ServerId, appointment.AppointmentId);

			DALBusiness.Syncsotask syncState = appState ?? DALBusiness.Syncsotask.GetDefault();

			syncState.AppointmentId = appointment.AppointmentId;
			if (externalId == null)
			{
				syncState.ExternalId = null;
				syncState.ExternalInstanceId = null;
			}
			else
			{
				syncState.ExternalId = externalId.ExtendedKey.ToString();
				syncState.ExternalInstanceId = externalId.InstanceKey.ToString();
			}
			syncState.DoBy = appointment.DoBy;
			syncState.Recurring = 1;
			syncState.AssociateId = UserId;

			if(externalHash != null)
			{
				syncState.ExternalHash = externalHash;
			}

			if (appState == null)
			{
				syncState.SoAssociateId = UserId;
				provider.Catalog.Syncsotask.Insert(syncState);
				provider.Log.Insert(syncState, UserId);
			}
			else
			{
				provider.Catalog.Syncsotask.Update(syncState);
				provider.Log.Update(syncState, UserId);
			}
		}

		/// <summary>
		/// Task form of the hash-only recurring update: existing row only, DoBy untouched, written
		/// only on change.
		/// </summary>
		public void UpdateRecurringTask(DAL.DataProvider provider, DALBusiness.Appointment appointment, string externalHash)
		{
			DALBusiness.Syncsotask syncState = provider.Catalog.Syncsotask.SelectAppointmentGlobalOne(ServerId, ServerId, appointment.AppointmentId);

			if (syncState == null)
				return;

			bool changed = false;

			if (syncState.Recurring != 1)
			{
				syncState.Recurring = 1;
				changed = true;
			}
			if (syncState.AssociateId != UserId)
			{
				syncState.AssociateId = UserId;
				changed = true;
			}
			if (externalHash != null && syncState.ExternalHash != externalHash)
			{
				syncState.ExternalHash = externalHash;
				changed = true;
			}

			if (changed == true)
			{
				provider.Catalog.Syncsotask.Update(syncState);
				provider.Log.Update(syncState, UserId);
			}
		}

		/// <summary>
		/// Task form of UpdateAppointmentState: DoBy, owner and hash are compared and written
		/// together only if one differs.
		/// </summary>
		public void UpdateTaskState(DAL.DataProvider provider, DALBusiness.Appointment appointment, string externalHash)
		{
			DALBusiness.Syncsotask syncState = provider.Catalog.Syncsotask.SelectAppointmentGlobalOne(ServerId, ServerId, appointment.AppointmentId);

			if (syncState == null)
				return;

			bool changed = false;

			if (syncState.DoBy != appointment.DoBy)
			{
				syncState.DoBy = appointment.DoBy;
				changed = true;
			}

			if (syncState.AssociateId != UserId)
			{
				syncState.AssociateId = UserId;
				changed = true;
			}

			if (externalHash != null && syncState.ExternalHash != externalHash)
			{
				syncState.ExternalHash = externalHash;
				changed = true;
			}

			if (changed == true)
			{
				provider.Catalog.Syncsotask.Update(syncState);
				provider.Log.Update(syncState, UserId);
			}
		}

		/// <summary>
		/// Removes this user's task row for the appointment id; nothing happens when none exists.
		/// </summary>
		public void DeleteTask(DAL.DataProvider provider, int appointmentId)
		{
			DALBusiness.Syncsotask syncState = provider.Catalog.Syncsotask.SelectAppointment(UserId, appointmentId);

			if (syncState != null)
			{
				provider.Catalog.Syncsotask.Delete(syncState.SyncsotaskId);
				provider.Log.Delete(syncState, UserId);
			}
		}

		public void DeleteTask(DAL.DataProvider provider, string externalId)
		{
			DALBusiness.Syncsotask syncState = provider.Catalog.Syncsotask.SelectExternalOne(UserId, DAL.Constants.Appointment, externalId);

			if(syncState != null)
			{
				provider.Catalog.Syncsotask.Delete(syncState.SyncsotaskId);
				provider.Log.Delete(syncState, UserId);
			}
		}

		/// <summary>
		/// Same collect-then-delete pass as DeleteAppointmentGlobal, over task rows.
		/// </summary>
		public void DeleteTaskGlobal(DAL.DataProvider provider, DALBusiness.Appointment appointment)
		{
			List<DALBusiness.Syncsotask> syncstates = new List<DALBusiness.Syncsotask>();

			foreach (DALBusiness.Syncsotask syncState in provider.Catalog.Syncsotask.SelectAppointmentGlobal(ServerId, ServerId, appointment.AppointmentId))
			{
				syncstates.Add(syncState);
			}

			foreach (DALBusiness.Syncsotask syncState in syncstates)
			{
				provider.Catalog.Syncsotask.Delete(syncState.SyncsotaskId);
				provider.Log.Delete(syncState, UserId);
			}
		}
		#endregion

		#region Sync State: Generic
		/// <summary>
		/// The caller supplies the row; it is deleted by its own id and journaled under UserId.
		/// </summary>
		public void DeleteContact(DAL.DataProvider provider, DALBusiness.Syncsocontact syncState)
		{
			provider.Catalog.Syncsocontact.Delete(syncState.SyncsocontactId);
			provider.Log.Delete(syncState, UserId);
		}

		public void DeleteSelection(DAL.DataProvider provider, DALBusiness.Syncselection syncState)
		{
			provider.Catalog.Syncselection.Delete(syncState.SyncselectionId);
			provider.Log.Delete(syncState, UserId);
		}
		#endregion
	}
}
