namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Dispatchers
{
	#region Usings

	using System;
	using System.Collections.Generic;
	using System.Globalization;


	using LorvoNo.Connector.Queue;
	using LorvoNo.Connector.Messages;

	using LorvoNo.Connector.Agents.SuperOffice.DAL;
	using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
	using LorvoNo.Connector.Agents.SuperOffice.Messages;
	using Newtonsoft.Json;
	#endregion

	/// <summary>
	/// Turns appointment mutations into Add, Change or Remove work items per user, follows
	/// appointments moved between users, and records sync state once a work item succeeds.
	/// </summary>
	public class AppointmentDispatcher : CalendaringDispatcherBase
	{
		#region Constructor

		public AppointmentDispatcher(DataAgent agent) : base(agent)
		{
		}
		#endregion

		#region CalendaringMutationDispatcher Members

		protected override void DispatchDeletedMutation(Mutation mutation, UserState state)
		{
			// A Remove already listed for this user means the deletion is handled, so no second
			// Remove item is added.
			SuperOfficeWorkItem item = FindWorkItem(MessageAction.Removed, mutation.RecordId, state.UserId);
			if (item == null)
			{
				Log("Deleted", "Dispatching deleted mutation [user: " + state.UserId + ", id: " + mutation.RecordId + ", ttl_id: " + mutation.TrackerId + "]");
				DispatchRemovedAppointment(state, mutation, false);
				return;
			}
		}

		/// <summary>
		/// While true, a move to associate 0 never removes the appointment from the source user;
		/// the record id is remembered and later moves to 0 for it return at once.
		/// </summary>
		public static bool IgnoreErrantGlobalMoves = true;
		public override void DispatchGlobalMutation(Mutation mutation)
		{
			if (mutation.Type == MutationType.Moved)
			{
				// Only moves to associate 0 are skipped this way; a later move to a real associate
				// for the same record is still handled.
				if (mutation.NewAssociateId == 0 && agent.IgnoredGlobalMoves.Contains(mutation.RecordId))
				{ return; }

				// Handle move here
				Log("GlobalMutation", "Handling moved appointment [from: " + mutation.SourceAssociateId + ", to: " + mutation.NewAssociateId + ", id: " + mutation.RecordId + ", ttl_id: " + mutation.TrackerId + "]");

				UserState source = agent.FindUser(mutation.SourceAssociateId);
				UserState dest = agent.FindUser(mutation.NewAssociateId);

				// Equal source and destination is only logged; the Remove below and the Add after
				// it both still run for that user.
				if (source != null && dest != null && source.UserId == dest.UserId)
				{
					Log("GlobalMutation", "Source user is equal to destination users!");
				}

				// Source user
				if (source != null && source.Config.SynchronizeCalendar)
				{
					// The record id is added to the ignore set before the lookup, so a failing
					// lookup or serialization cannot undo it; the empty catch only keeps the
					// diagnostic log from breaking the move.
					if (IgnoreErrantGlobalMoves && mutation.NewAssociateId == 0)
					{
						Log("GlobalMutation", "Move: To non-existing associate (0), ignoring");
						agent.IgnoredGlobalMoves.Add(mutation.RecordId);

						try
						{
							var appointment = this.agent.Provider.Catalog.Appointment.SelectOne(mutation.RecordId);
							if (appointment != null)
							{
								Log("GlobalMutation", "Appointment: " + Newtonsoft.Json.JsonConvert.SerializeObject(appointment));
							}
						}
						catch { }
					}
					else
					{
						// Try to locate appointment item, to check whether the appointment is being deleted.
						// If the appointment is deleted, there is no need to dispatch an removed appoitment
						// message.

						Log("GlobalMutation", "Move: Removing appointment by source user");
						// The -1 makes this match a Remove for the appointment under any user, not
						// only the source user.
						SuperOfficeWorkItem item = FindWorkItem(MessageAction.Removed, mutation.RecordId, -1);

						if (item == null)
						{
							if (!FindQueuedItem(MessageAction.Removed, mutation.RecordId, null))
							{
								// Soft delete is set only when a destination user exists, so the
								// source user's sync state is then kept after the Remove succeeds.
								DispatchRemovedAppointment(source, mutation, dest != null);
							}
							else
							{
								Log("GlobalMutation", "Move: Appointment already scheduled to be removed by source user");
							}
						}
						else
						{
							Log("GlobalMutation", "Move: Appointment already scheduled to be removed by source user");
						}
					}
				}

				// Destionation user
				if (dest != null && dest.Config.SynchronizeCalendar)
				{
					// If we're using multiple users, it could occur that we're
					// moving an appointment away from user x to user y
					// although the appointment already has a work item present
					// for user y, this can generate duplicated items allocating agent
					// id's that are cleaned up by the original work item but 
					// never used or freed, so remove the work item.

					Log("GlobalMutation", "Move: Adding appointment by destination user");
					// Pending Add items for this appointment are dropped for every user before the
					// new Add, so that only one Add remains.
					RemoveDuplicatedAction(MessageAction.Added, mutation.RecordId, dest);
					DispatchAppointment(dest, mutation, MessageAction.Added);
				}
			}
			else if (mutation.Type == MutationType.Deleted)
			{
				Log("GlobalMutation", "Handling deleted appointment [from: " + mutation.SourceAssociateId + ", id: " + mutation.RecordId + "]");
				UserState source = agent.FindUser(mutation.SourceAssociateId);

				// Try to locate appointment item, to check whether the appointment is being deleted.
				// If the appointment is deleted, there is no need to dispatch an removed appoitment
				// message.

				SuperOfficeWorkItem item = FindWorkItem(MessageAction.Removed, mutation.RecordId, mutation.SourceAssociateId);
				// A Remove already listed for the source associate means this deletion was picked
				// up elsewhere, so none is added here.
				if (item == null)
				{
					if (source != null)
					{
						DispatchRemovedAppointment(source, mutation, false);
					}
					else
					{
						Log("GlobalMutation", " - Cannot locate source user.");
					}
				}
				else
				{
					Log("Appointment deletion has already been by SelectDeletedAppointments()");
				}
			}
		}

		/// <summary>
		/// Returns the first listed appointment work item with this action and id; a userId of -1
		/// matches any user. Returns null when there is none.
		/// </summary>
		protected SuperOfficeWorkItem FindWorkItem(MessageAction action, int appointmentId, int userId)
		{
			return agent.WorkItems.Find(delegate(SuperOfficeWorkItem item)
				{
					if (item.Action != action || item.SourceType != SuperOfficeWorkItem.SourceTypes.Appointment) return false;

					return (item.AppointmentId == appointmentId && (userId == -1 || item.UserState.UserId == userId));
				});
		}

		/// <summary>
		/// Checks the engine queue rather than the local list; completed items are skipped, and a
		/// null user matches items for any user.
		/// </summary>
		protected Boolean FindQueuedItem(MessageAction action, int appointmentId, UserState user)
		{
			SuperOfficeWorkItem workItem = new SuperOfficeWorkItem(agent, SuperOfficeWorkItem.SourceTypes.Appointment, action, user, appointmentId, null);

			foreach (IMessageWorkItem item in agent.Engine.FindQueueItems(workItem))
			{
				SuperOfficeWorkItem swi = item as SuperOfficeWorkItem;

				if (swi != null && swi.Status != MessageStatus.Completed)
				{
					if (swi.Action == action && swi.AppointmentId == appointmentId)
					{
						if (user == null || swi.UserState.UserId == user.UserId)
						{
							Log("FindQueuedItem", "Found queued item: " + swi.QueueUid);
							return (true);
						}
					}
				}
			}

			return (false);
		}

		/// <summary>
		/// Removes matching items whatever their user, both from the local list and from the
		/// engine's waiting queue; the user argument only shapes the queue lookup.
		/// </summary>
		protected void RemoveDuplicatedAction(MessageAction action, int appointmentId, UserState user)
		{
			// remove the work item, that will cause the duplicated write operations
			agent.WorkItems.RemoveAll(delegate(SuperOfficeWorkItem item)
			{
				if (item.Action != action || item.SourceType != SuperOfficeWorkItem.SourceTypes.Appointment) return false;
				if (!(item.AppointmentId == appointmentId)) return false;

				Log("RemoveDuplicated", "Removing duplicated " + action + " item: " + item.UserState.UserId);
				return (true);
			});

			SuperOfficeWorkItem workItem = new SuperOfficeWorkItem(agent, SuperOfficeWorkItem.SourceTypes.Appointment, action, user, appointmentId, null);
			List<SuperOfficeWorkItem> swiList = new List<SuperOfficeWorkItem>();

			foreach (IMessageWorkItem item in agent.Engine.FindQueueItems(workItem))
			{
				SuperOfficeWorkItem swi = item as SuperOfficeWorkItem;

				if (swi != null && swi.Status != MessageStatus.Completed)
				{
					if (swi.Action == action && swi.AppointmentId == appointmentId)
					{
						swiList.Add(swi);
					}
				}
			}

			foreach (SuperOfficeWorkItem swi in swiList)
			{
				Log("RemoveDuplicated", "Removing duplicated " + action + " item: " + swi.UserState.UserId + " from engine queue");
				agent.Engine.RemoveWaitingQueueItem(swi);
			}
		}
		protected override void DispatchMovedMutation(Mutation mutation, UserState state)
		{
		}

		protected override void DispatchAddedMutation(Mutation mutation, UserState state)
		{
			SuperOfficeWorkItem item = FindWorkItem(MessageAction.Added, mutation.RecordId, state.UserId);
			
			// The Add is skipped when one is already listed or still waiting in the queue for this
			// user.
			if (item == null && !FindQueuedItem(MessageAction.Added, mutation.RecordId, state))
			{
				Log("Added", "Dispatching added mutation [user: " + state.UserId + ", id: " + mutation.RecordId + ", ttl_id: " + mutation.TrackerId + "]");
				DispatchAppointment(state, mutation, MessageAction.Added);
			}
		}

		/// <summary>
		/// Only InDiary and BookingForDiary count: bookings with status 0-8 and diary entries with
		/// status 0-12, in both cases not Hidden. Type 2 with status 3 passes; type 2 with status
		/// 13 fails.
		/// </summary>
		protected bool ValidAppointmentStatusType(int type, int status)
		{
			// TYPE CHECKING ---- { V
			if (!(type == (int)AppointmentType.InDiary || type == (int)AppointmentType.BookingForDiary)) { return false; }

			if (type == (int)AppointmentType.BookingForDiary && !(status < 9)) { return false; }
			if (type == (int)AppointmentType.InDiary && !(status < 13)) { return false; }

			// ---- }
			if (status == (int)AppointmentStatus.Hidden) { return false; }
			return true;
		}

		protected override void DispatchChangedMutation(Mutation mutation, UserState state)
		{
			Log("Changed", "Dispatching changed mutation [user: " + state.UserId + ", id: " + mutation.RecordId + ", ttl_id: " + mutation.TrackerId + "]");

			// A record that no longer exists yields no work item at all.
			Appointment db = this.agent.Provider.Catalog.Appointment.SelectOne(mutation.RecordId);
			if (db != null)
			{
				Syncsoapp syncsoapp = this.agent.Provider.Catalog.Syncsoapp.SelectAppointmentGlobalOne(state.ServerId, state.ServerId, mutation.RecordId);

				if (syncsoapp != null)
				{
					// Check appointment type, attempt to detect a move from an appointment -> todo item perhaps?
					var dbType = db.Type.GetValueOrDefault();
					var dbStatus = db.Status.GetValueOrDefault();

					if (!ValidAppointmentStatusType(dbType, dbStatus))
					{
						// Artificially move the item from an appointment so it gets removed from the external system, this is a bit cheap but works.
						// Seems to be an issue with SOA, SO_AssociateID isn't updated?
						Log("Changed", "Detected move from appointment -> todo item OR a rejected booking (type: " + dbType + " [ " + GetAppointmentType(dbType) + "] status: " + dbStatus.ToString() + " [" + GetAppointmentStatus(dbStatus) + "])");

						// A synced appointment that is now of a type or status that is not allowed
						// gets a hard Remove, which also clears its sync state.
						DispatchRemovedAppointment(state, mutation, false);

						return;
					}

					// The change is dropped only when an Add is listed locally but not yet in the
					// queue, since that Add will read the current record anyway.
					if (FindWorkItem(MessageAction.Added, mutation.RecordId, state.UserId) != null && !FindQueuedItem(MessageAction.Added, mutation.RecordId, state))
					{
						Log("Changed", "Ignoring change, appointment is scheduled to be added");
						return;
					}

					// Only the mother of a group (MotherId equal to its own id) goes through the
					// group check, and artificial mutations skip it so the check cannot keep
					// triggering itself.
					if (!mutation.Artificial && (db.MotherId.GetValueOrDefault() != 0 && db.MotherId.GetValueOrDefault() == db.AppointmentId))
					{
						this.CheckBuggedUpdateGroupAppointments(db.AppointmentId, mutation.TrackerId, state);
					}

					// appointment with syncstate: valid type and still executing
					DispatchAppointment(state, mutation, MessageAction.Modified);
				}
				else
				{
					// This is a bit a workaround because of a bug/inefficiency in SuperOffice. 
					// It could be that tasks that are create via the Calendar GUI (Appointments view in Silverlight) are
					// flagged as tasks, Type = 2
					// The issue is that when these tasks are booked/assigned, the record type is changed from task (type = 2) to appointment (type = 1)
					// In the transactionlog there are no records that indicated that the move task -> appointment the item actually is
					// moved from the task table to the appointment table (This seems to  be the case for SaveReport versus Modified Calendar types?).
					// When we transfer the task Appointment.SelectOne() fails because the item is moved already, after the transfer ishe Syncsoapp entry is removed

					// The problem is that the task remains in SOTasks, while it has been moved to SOAppointments
					// This causes tasks that are assigned / booked to show up as duplicated items AFTER they have been assigned or booked, with no (old info) and (new info), 
					// when they are booked/assigned they should disappear from SOTasks.

					// To correct the duplicated entry, we're going to generate a delete event on the work item 
					// Code needs to be improved to handle other move mutations.

					if (ValidAppointmentStatusType(db.Type.GetValueOrDefault(), db.Status.GetValueOrDefault()))
					{
						// A child booking (MotherId set to another id) with no sync state is sent
						// as an Add.
						if (db.MotherId.GetValueOrDefault() != 0 && !(db.MotherId.GetValueOrDefault() == db.AppointmentId))
						{
							Log("Changed", " - Appointment is booking/child appointment and appointment state is not available, propable a move from todo -> appointment item, changed action: Modified => Added");

							// CONVERT TO ADD ACTION
							DispatchAppointment(state, mutation, MessageAction.Added);
						}
						else
						{
							// When tasks are synchronized the Add is only logged and not
							// dispatched, so the item is not sent as both a task and an
							// appointment.
							if (state.Config.SynchronizeTask)
							{
								Log("Changed", " - Appointment state not available, changed action: Modified => Added (not executed)");
							}
							else
							{
								DispatchAppointment(state, mutation, MessageAction.Added);
								Log("Changed", " - Appointment state not available (task synchronization is not enabled), changed action: Modified => Added (executed)");
							}
						}
					}
					else
					{
						Log("Changed", " - Appointment state not available, appointment type not allowed. Dropping change");
					}
				}
			}
		}
		#endregion

		#region Open Messages

		/// <summary>
		/// Uses the record already stored on the work item when there is one; otherwise it loads it
		/// and stores it. Returns null when the appointment no longer exists.
		/// </summary>
		private IMessage OpenAppointmentItem(SuperOfficeWorkItem workItem)
		{
			Appointment apptItem = workItem.AppointmentObject;
			if (apptItem == null)
			{
				apptItem = this.agent.Provider.Catalog.Appointment.SelectOne(workItem.AppointmentId);
				if (apptItem == null)
				{ return (null); }

				workItem.AppointmentObject = apptItem;
			}

			AppointmentMessageContext context = new AppointmentMessageContext(agent, apptItem, workItem.UserState);
			IAppointmentMessage message = context.GetInterface();

			agent.FireMessageInitializer(message);
			return (message);
		}

		/// <summary>
		/// Builds the message from an empty default appointment holding only the id, plus the
		/// stored sync state, since the record may be gone.
		/// </summary>
		private IMessage OpenRemovedAppointmentItem(SuperOfficeWorkItem workItem)
		{
			Syncsoapp syncsoapp = this.agent.Provider.Catalog.Syncsoapp.SelectAppointment(workItem.UserState.UserId, workItem.AppointmentId);

			var appointment = Appointment.GetDefault();
			appointment.AppointmentId = workItem.AppointmentId;

			AppointmentMessageContext context = new AppointmentMessageContext(agent, appointment, workItem.UserState, syncsoapp);
			IAppointmentMessage message = context.GetInterface();

			agent.FireMessageInitializer(message);
			return (message);
		}

		#endregion

		#region Class Methods

		/// <summary>
		/// With softDelete the Remove is still sent, but its sync state is kept once it succeeds.
		/// </summary>
		private void DispatchRemovedAppointment(UserState user, Mutation mutation, bool softDelete)
		{
			SuperOfficeWorkItem workItem = new SuperOfficeWorkItem(agent, SuperOfficeWorkItem.SourceTypes.Appointment, MessageAction.Removed, user, mutation.RecordId, mutation.ExternalId);
			workItem.SoftDelete = softDelete;

			agent.WorkItems.Add(workItem);
		}

		private void DispatchAppointment(UserState user, Mutation mutation, MessageAction action)
		{
			SuperOfficeWorkItem workItem = new SuperOfficeWorkItem(agent, SuperOfficeWorkItem.SourceTypes.Appointment, action, user, mutation.RecordId, mutation.ExternalId);
			agent.WorkItems.Add(workItem);
		}

		/// <summary>
		/// Runs just before processing. Returns false to drop the item; a Remove is always kept.
		/// </summary>
		private bool IsAppointmentStillValid(SuperOfficeWorkItem item)
		{
			if (item.Action == MessageAction.Removed)
			{
				return (true);
			}

			Appointment appointment = agent.Provider.Catalog.Appointment.SelectOne(item.AppointmentId);
			if (appointment == null)
			{
				Log("Appointment is no longer valid, appointment has been deleted");
				return (false);
			}

			// Check if appointment still belongs to associate
			if (appointment.AssociateId != item.UserState.UserId)
			{
				Log("Appointment is no longer valid, moved from user: " + item.UserState.UserId + " to user: " + appointment.AssociateId);

				if (item.Action == MessageAction.Added)
				{
					// Generate artificial move mutation when this item is an Add item.
					// The move can have been generated between, appointment added and processing the item.

					Log("Generating artificial move mutation");
					Syncsoapp syncsoapp = agent.Provider.Catalog.Syncsoapp.SelectAppointmentGlobalOne(item.UserState.ServerId, item.UserState.ServerId, item.AppointmentId);
					// The sync state's associate is written to the new owner first, and the change
					// is logged, so the transaction log does not later report it as a second move.
					if (syncsoapp != null && syncsoapp.SoAssociateId.GetValueOrDefault() != appointment.AssociateId)
					{
						// Update Syncsoapp item so the source associate id is correct.
						syncsoapp.SoAssociateId = appointment.AssociateId;
						agent.Provider.Catalog.Syncsoapp.Update(syncsoapp);

						// Log syncsoapp update, so the transactionlog doesn't need to be processed.
						agent.Provider.Log.Update(syncsoapp, item.UserState.UserId);
						Log("- Moving appointment to destination user: " + appointment.AssociateId + " in synchronizer state table.");
					}

					Mutation m = new Mutation(agent.Processor.Providers.AppointmentProvider, MutationType.Moved);
					// The source is the associate stored in the sync state, and falls back to this
					// item's user when there is none.
					m.SourceAssociateId = (syncsoapp == null ? item.UserState.UserId : syncsoapp.AssociateId.GetValueOrDefault());
					m.NewAssociateId = appointment.AssociateId;
					m.RecordId = item.AppointmentId;

					this.DispatchGlobalMutation(m);
				}

				return (false);
			}

			// Check for booking and todo items.
			if (appointment.Type == (int)AppointmentType.InChecklist ||
				appointment.Type == (int)AppointmentType.BookingForChecklist)
			{
				Log("Appointment has been moved to todo, dropping added mutation");
				return (false);
			}

			// This case is only logged and goes on to the checks below.
			if (appointment.Type == (int)AppointmentType.InDiary && appointment.Status == (int)AppointmentStatus.AssignmentDeclined)
			{
				Log("WARNING!: Appointment has been rejected/deleted (SO bug) and has a status 13");
			}

			// Check if the appoinment should be skipped
			if (item.UserState.Config.ExternalSettings.SkipRecurring && appointment.RecurrenceRuleId.GetValueOrDefault() != 0)
			{
				Log("Appointment is recurring, dropping appointment");
				return (false);
			}

			// Check if the appointment is synced
			if (item.Action == MessageAction.Added)
			{
				int type = appointment.Type.GetValueOrDefault();
				int status = appointment.Status.GetValueOrDefault();

				// Validate appointment type
				if (!this.ValidAppointmentStatusType(type, status))
				{
					Log("Appointment is rejected, dropping appointment (type: " + type + " [ " + GetAppointmentType(type) + "] status: " + status + " [" + GetAppointmentStatus(status) + "])");
					return (false);
				}

				// Verify if appointment can be added by filtering list
				if (!agent.IsInActivityFilterList(item.UserState, appointment.TaskIdx))
				{
					Log("Appointment is filtered via activity filter, dropping appointment (type: " + type + " [ " + GetAppointmentType(type) + "] status: " + status + " [" + GetAppointmentStatus(status) + "])");
					return (false);
				}


				Syncsoapp syncsoapp = agent.Provider.Catalog.Syncsoapp.SelectAppointmentGlobalOne(item.UserState.ServerId, item.UserState.ServerId, item.AppointmentId);
				if (syncsoapp != null)
				{

					// An Add is dropped when this user already has an external id for the
					// appointment.
					if (syncsoapp.AssociateId != null && (int)syncsoapp.AssociateId == item.UserState.UserId && !string.IsNullOrEmpty(syncsoapp.ExternalId))
					{
						Log("Appointment is no longer valid, it's already added to the external agent: user: " + item.UserState.UserId + " agent id: " + syncsoapp.ExternalId);
						return (false);
					}
				}
			}
			else if (item.Action == MessageAction.Modified)
			{
				Syncsoapp syncsoapp = agent.Provider.Catalog.Syncsoapp.SelectAppointmentGlobalOne(item.UserState.ServerId, item.UserState.ServerId, item.AppointmentId);
				if (syncsoapp != null)
				{
					// Missing sync state does not make a Change invalid; only sync state owned by
					// another associate does.
					if (syncsoapp.AssociateId == null || (int)syncsoapp.AssociateId != item.UserState.UserId)
					{
						// As changes are stored locally with a timer, a user who owns
						// a contact that is modified, can have changed the contact,
						// while the contact owner can have been changed.
						// This means the change should no longer be processed, as it will be processed
						// by another user.
						Log("Appointment change is no longer valid, it has been moved to a different user: from: " + syncsoapp.AssociateId + " to: " + item.UserState.UserId);
						return (false);
					}
				}
			}

			Log("Appointment is valid, processing...");
			// Stores the loaded record so that opening the message and updating state reuse it.
			item.AppointmentObject = appointment;
			return (true);
		}

		#endregion Class Methods

		#region Implement interface

		public override bool IsWorkItemStillValid(SuperOfficeWorkItem item)
		{
			return (IsAppointmentStillValid(item));
		}

		#endregion

		#region SuperOffice CRM integration (In-process)

		private void UpdateAppointmentState(SuperOfficeWorkItem item)
		{
			item.UserState.UpdateAppointmentState(agent.Provider, item.AppointmentObject, null);
		}

		private void CleanupDeletedAppointment(SuperOfficeWorkItem item)
		{
			Log("CleanupDeletedAppointment", "Cleaning deletion of appointment, removing user state");

			// The external id is preferred; the appointment id is used only when it is positive.
			if (!string.IsNullOrEmpty(item.ExternalId))
			{
				item.UserState.DeleteAppointment(agent.Provider, item.ExternalId);
			}
			else if (item.AppointmentId > 0)
			{
				var appointment = Appointment.GetDefault();
				appointment.AppointmentId = item.AppointmentId;
				item.UserState.DeleteAppointment(agent.Provider, appointment);
			}
			else
			{
				Log("CleanupDeletedAppointment", "Unable to delete appointment state, not enough information available.");
			}
		}

		public override void OnWorkItemProcessed(SuperOfficeWorkItem item, MessageProcessingResult result)
		{
			// Any result other than OK leaves the sync state untouched.
			if (result == MessageProcessingResult.Success)
			{
				if (item.Action == MessageAction.Removed)
				{
					// A soft delete keeps the sync state; the moved appointment is then added for
					// the destination user.
					if (!item.SoftDelete)
					{
						CleanupDeletedAppointment(item);
					}
				}
				else
				{
					// Add and Change write state from AppointmentObject, which is set during the
					// validity check or when the message is opened.
					UpdateAppointmentState(item);
				}
			}
		}

		public override IMessage OpenWorkItemMessage(SuperOfficeWorkItem item)
		{
			if (item.Action == MessageAction.Removed)
			{
				return (OpenRemovedAppointmentItem(item));
			}
			else
			{
				return (OpenAppointmentItem(item));
			}
		}

		#endregion
	}
}
