/*
 * Dispatches a user's task mutations as task work items and builds task messages from them. Added
 * and changed mutations queue Added or Modified items. A changed mutation is first checked against
 * the appointment type, so a task that became an appointment is removed and handed to the
 * appointment provider as an Added mutation. A move between users becomes a soft removal for the
 * old owner and a forwarded mutation for the new one. After successful processing, an item either
 * refreshes its Syncsotask state or, for a hard removal, deletes it; a soft removal keeps it.
 */
using System;
using System.Collections.Generic;

using LorvoNo.Connector.Agents.SuperOffice.Messages;

using CalbeNia.Journalling;
using CalbeNia.DAL.Interface;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.Backend.SynchronizerState;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Dispatchers
{
    public class TaskDispatcher : CalendaringDispatcherBase
    {
        public TaskDispatcher(DataAgent agent)
            : base(agent)
        {
        }

        protected override void DispatchDeletedMutation(Mutation mutation, UserState state)
        {
            Log("Deleted", "Dispatching deleted mutation [user: " + state.UserId + ", id: " + mutation.RecordId + ", ttl_id: " + mutation.TrackerId + "]");
            // Hard removal: once processed successfully, the task state is deleted.
            DispatchRemovedTask(state, mutation, false);
        }

        protected override void DispatchMovedMutation(Mutation mutation, UserState state)
        {
            Log("Moved", "Dispatching moved mutation [user: " + state.UserId + ", id: " + mutation.RecordId + ", ttl_id: " + mutation.TrackerId + "]");

            Syncsotask syncAppointment = agent.Provider.Catalog.Syncsotask.SelectAppointmentGlobalOne(state.ServerId, state.ServerId, mutation.RecordId);
            // If the task sync row already belongs to the new associate, the move has already been
            // handled.
            if (syncAppointment != null && syncAppointment.AssociateId == mutation.NewAssociateId)
            {
                Log("Moved", " - Ignoring move, task is already by added to the correct user");
                return;
            }
            else
            {
                // Move onto this user: an Added item is queued unless an Added task item for the
                // same appointment and user is already waiting in agent.WorkItems.
                if (mutation.NewAssociateId == state.UserId)
                {
                    SuperOfficeWorkItem item = agent.WorkItems.Find(delegate(SuperOfficeWorkItem _item)
                                                                    {
                                                                        if (_item.Action != MessageAction.Added) return false;
                                                                        if (_item.SourceType != SuperOfficeWorkItem.SourceTypes.Task) return false;
                                                                        return _item.AppointmentId == mutation.RecordId && _item.UserState.UserId == mutation.NewAssociateId;
                                                                    });

                    if (item == null)
                    {
                        DispatchTask(state, mutation, MessageAction.Added);
                    }

                    return;
                }

                // A record that can't be loaded is treated as moved away from this user.
                Appointment source = agent.Provider.Catalog.Appointment.SelectOne(mutation.RecordId);
                // The appointment is still assigned to this user, so nothing moved away.
                if (source != null && source.AssociateId == state.UserId)
                {
                    Log("Changed", "Ignoring task move, task is still by the same user");
                    return;
                }

                // Soft removal for the old owner, so OnWorkItemProcessed keeps its task state.
                DispatchRemovedTask(state, mutation, true);

                UserState newUser = agent.FindUser(mutation.NewAssociateId);
                if (newUser == null)
                {
                    return;
                }

                // The original mutation is forwarded only when the new owner exists and
                // synchronizes tasks.
                if (newUser.Config.SynchronizeTask)
                {
                    newUser.AddMutation(mutation);
                }
            }
        }

        protected override void DispatchAddedMutation(Mutation mutation, UserState state)
        {
            Log("Added", "Dispatching added mutation [user: " + state.UserId + ", id: " + mutation.RecordId + ", ttl_id: " + mutation.TrackerId + "]");

            // A RecordId of 0 or less queues nothing.
            if (mutation.RecordId > 0)
            {
                DispatchTask(state, mutation, MessageAction.Added);
            }
        }

        protected override void DispatchChangedMutation(Mutation mutation, UserState state)
        {
            Log("Changed", "Dispatching changed mutation [user: " + state.UserId + ", id: " + mutation.RecordId + ", ttl_id: " + mutation.TrackerId + "]");

            // If the appointment cannot be loaded, the change is dropped without a log line.
            Appointment appointment = agent.Provider.Catalog.Appointment.SelectOne(mutation.RecordId);
            if (appointment != null)
            {
                Syncsotask task = agent.Provider.Catalog.Syncsotask.SelectAppointment(state.UserId, mutation.RecordId);
                if (task != null)
                {
                    // Type stays nullable, so a missing type counts as not a task in both
                    // branches.
                    int? type = (appointment.Type.HasValue ? (int?)appointment.Type.GetValueOrDefault() : null);

                    // A task row exists but the type is no longer Task. The task is removed, and
                    // if this user has no appointment row yet, an Added appointment mutation with
                    // the same record and tracker ids is queued.
                    if (type == null || type != (int)AppointmentType.Task)
                    {
                        Log("Changed", "Detected move from task to appointment item");

                        DispatchRemovedTask(state, mutation, false);

                        Syncsoapp app = agent.Provider.Catalog.Syncsoapp.SelectAppointment(state.UserId, mutation.RecordId);
                        if(app == null)
                        {
                            Log("Changed", "Queuing appointment add by task user");
                            Mutation newMutation = new Mutation(agent.Processor.Providers.AppointmentProvider, MutationType.Added);
                            newMutation.RecordId = mutation.RecordId;
                            newMutation.TrackerId = mutation.TrackerId;
                            state.AddMutation(newMutation);
                        }

                        return;
                    }

                    // Only non-artificial mutations on an appointment whose MotherId is nonzero
                    // and equal to its own AppointmentId reach this check.
                    if (!mutation.Artificial && appointment.MotherId != null && appointment.MotherId.GetValueOrDefault() != 0 && appointment.MotherId.GetValueOrDefault() == appointment.AppointmentId)
                    {
                        CheckBuggedUpdateGroupAppointments(appointment.AppointmentId, mutation.TrackerId, state);
                    }

                    DispatchTask(state, mutation, MessageAction.Modified);
                }
                else
                {
                    // With no task row, a Task-typed appointment is queued as Added instead of
                    // Modified, and any other type is dropped.
                    int? type = (appointment.Type.HasValue ? (int?)appointment.Type.GetValueOrDefault() : null);

                    if (type != null && type == (int)AppointmentType.Task)
                    {
                        DispatchTask(state, mutation, MessageAction.Added);
                        Log("Changed", " - Task state not available, changed action: Modified => Added");
                    }
                    else
                    {
                        Log("Changed", " - Task state not available, task type changed to appointment in SuperOffice. Dropping change");
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the appointment is gone. Otherwise it stores the appointment on the
        /// work item, where UpdateTaskState later reads it.
        /// </summary>
        private IMessage OpenTaskItem(SuperOfficeWorkItem workItem)
        {
            Appointment appointment = agent.Provider.Catalog.Appointment.SelectOne(workItem.AppointmentId);
            if (appointment == null) return null;
            workItem.AppointmentObject = appointment;

            TaskMessageContext messageContext = new TaskMessageContext(agent, appointment, workItem.UserState);
            ITaskMessage message = messageContext.GetInterface();

            agent.FireMessageInitializer(message);

            return message;
        }

        /// <summary>
        /// Builds a removal message from an Appointment holding only its id, together with the
        /// user's task row if one exists; a missing row is only logged.
        /// </summary>
        private IMessage OpenRemovedTaskItem(SuperOfficeWorkItem workItem)
        {
            Syncsotask task = agent.Provider.Catalog.Syncsotask.SelectAppointment(workItem.UserState.UserId, workItem.AppointmentId);
            if (task != null)
            {
                // The stored row is updated and logged with an empty ExternalId. The in-memory
                // ExternalId is then restored, so the task passed to TaskMessageContext keeps its
                // original value.
                string externalId = task.ExternalId;
                task.ExternalId = String.Empty;

                agent.Provider.Catalog.Syncsotask.Update(task);
                agent.Provider.Log.Update(task, workItem.UserState.UserId);

                task.ExternalId = externalId;
            }
            else
            {
                Logger.Log(Logger.Level.Warning, "TaskDispatcher", "OpenRemovedTaskItem", "Unable to open task state for user: " + workItem.UserState.UserId + " appointment: " + workItem.AppointmentId);
            }

            Appointment appointment = new Appointment();
            appointment.AppointmentId = workItem.AppointmentId;

            workItem.AppointmentObject = appointment;

            TaskMessageContext messageContext = new TaskMessageContext(agent, appointment, workItem.UserState, task);
            ITaskMessage message = messageContext.GetInterface();

            agent.FireMessageInitializer(message);

            return message;
        }

        private void DispatchRemovedTask(UserState user, Mutation mutation, bool softDelete)
        {
            // softDelete marks a removal caused by a move; OnWorkItemProcessed skips state cleanup
            // for it.
            SuperOfficeWorkItem item = new SuperOfficeWorkItem(agent, SuperOfficeWorkItem.SourceTypes.Task, MessageAction.Removed, user, mutation.RecordId, mutation.ExternalId);
            item.SoftDelete = softDelete;

            agent.WorkItems.Add(item);
        }

        private void DispatchTask(UserState user, Mutation mutation, MessageAction action)
        {
            SuperOfficeWorkItem item = new SuperOfficeWorkItem(agent, SuperOfficeWorkItem.SourceTypes.Task, action, user, mutation.RecordId, mutation.ExternalId);

            agent.WorkItems.Add(item);
        }

        private void UpdateTaskState(SuperOfficeWorkItem item)
        {
            // Relies on AppointmentObject, which OpenTaskItem set when the message was opened.
            item.UserState.UpdateTaskState(agent.Provider, item.AppointmentObject, null);
        }

        /// <summary>
        /// Deletes by external id first and falls back to the appointment id. With neither
        /// available, it only writes a log line.
        /// </summary>
        private void CleanupDeletedTask(SuperOfficeWorkItem item)
        {
            if (!String.IsNullOrEmpty(item.ExternalId))
            {
                item.UserState.DeleteTask(agent.Provider, item.ExternalId);
            }
            else if (item.AppointmentId > 0)
            {
                item.UserState.DeleteTask(agent.Provider, item.AppointmentId);
            }
            else
            {
                Log("CleanupDeletedTask", "Unable to delete task state, not enough information available.");
            }
        }

        /// <summary>
        /// Removed and Modified items are kept. An Added item is dropped if it is already synced to
        /// this user, if its appointment is gone, or if the activity filter excludes it.
        /// </summary>
        public override bool IsWorkItemStillValid(SuperOfficeWorkItem item)
        {
            if (item.Action == MessageAction.Removed)
            {
                return true;
            }

            if (item.Action == MessageAction.Added)
            {
                Syncsotask task = agent.Provider.Catalog.Syncsotask.SelectAppointmentGlobalOne(item.UserState.ServerId, item.UserState.ServerId, item.AppointmentId);

                // A sync row counts as already added only if it belongs to this same user and has
                // a non-empty external id.
                if (task != null && task.AssociateId==item.UserState.UserId && !String.IsNullOrEmpty(task.ExternalId))
                {
                    Log("Task is no longer valid, it's already added to the external agent: user: " + item.UserState.UserId + " agent id: " + task.ExternalId);
                    return false;
                }

                Appointment appointment = agent.Provider.Catalog.Appointment.SelectOne(item.AppointmentId);
                if (appointment == null)
                {
                    Log("Task is no longer valid, appointment has been deleted");
                    return false;
                }

                // Type and status are read here only for the filter log message.
                int type = appointment.Type.GetValueOrDefault();
                int status = appointment.Status.GetValueOrDefault();

                if (!agent.IsInActivityFilterList(item.UserState, appointment.TaskIdx))
                {
                    Log("Task is filtered via activity filter, dropping appointment (type: " + type + " [ " + GetAppointmentType(type) + "] status: " + status + " [" + GetAppointmentStatus(status) + "])");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Failed items change no state; successful removals clean up only when they are not soft,
        /// and all other successful items refresh the task state.
        /// </summary>
        public override void OnWorkItemProcessed(SuperOfficeWorkItem item, MessageProcessingResult result)
        {
            if (result == MessageProcessingResult.Success)
            {
                if (item.Action == MessageAction.Removed)
                {
                    if (!item.SoftDelete)
                    {
                        CleanupDeletedTask(item);
                    }
                }
                else
                {
                    UpdateTaskState(item);
                }
            }
        }

        public override IMessage OpenWorkItemMessage(SuperOfficeWorkItem item)
        {
            // Removed items take the removal path; any other action loads the live appointment.
            if (item.Action == MessageAction.Removed)
            {
                return OpenRemovedTaskItem(item);
            }
            else
            {
                return OpenTaskItem(item);
            }
        }
    }
}
