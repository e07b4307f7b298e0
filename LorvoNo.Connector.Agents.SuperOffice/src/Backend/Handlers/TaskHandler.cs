/*
 * Applies one incoming task message (add, modify or remove) to the destination user's appointments
 * in SuperOffice. It resolves the destination user and its settings, then looks up the stored sync
 * record that links the message's external key to an appointment. Add and modify messages go
 * through echo, recurrence and date checks, while removals go through extra lookups by appointment
 * type and instance key. Start and end are reduced to local calendar dates, optionally via the
 * user's Exchange time zone, before the final switch inserts, updates or deletes the appointment.
 * After each write, the user's sync state is updated so later messages can be matched.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using CalbeNia.DAL.Interface;
using Business = LorvoNo.Connector.Agents.SuperOffice.DAL.Business;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Handlers
{
    /// <summary>
    /// Task-specific handler on top of TaskHandlerBase, which supplies Agent, Provider, Logger use
    /// and the appointment insert, update and delete helpers called here.
    /// </summary>
    public class TaskHandler : TaskHandlerBase
    {
        public TaskHandler(MessageProcessor processor, DataAgent agent) : base(processor, agent)
        {

        }

        /// <summary>
        /// Returns Error when the user, destination or external id can't be resolved, Skip when a
        /// user setting, echo hash or recurrence rule filters the message, and Success once the
        /// switch has run, even if it made no change.
        /// </summary>
        public override MessageProcessingResult ProcessMessage(ITaskMessage message, MessageAction action)
        {
            Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "TaskMessage",
                "Handling message: " + message.Id + " action: " + action);

            if (!message.SourceUser.IsAvailable())
            {
                Logger.Log(Logger.Level.Error, "SuperOfficeAgent", "TaskMessage", " - Unable to retrieve source user");
                return MessageProcessingResult.Error;
            }

            // The source user's integer value is the lookup key for the agent's user state; a null
            // result means this agent doesn't serve that user.
            UserState destinationUser = Agent.FindUser((int)message.SourceUser.Value.Integer);

            if (destinationUser == null)
            {
                Logger.Log(Logger.Level.Debug, "SuperOfficeAgent","TaskMessage", " - Unable to locate destination user.");
                return MessageProcessingResult.Error;
            }

            // Users set to synchronize only from six to external get no incoming changes applied
            // here.
            if (destinationUser.Config.SynchronizationDirectionSettings.SynchronizationDirection == SynchronizationDirection.SixToExternal)
            {
                Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", GetType().Name,
                    " - Skipping message because of synchronisation direction, on user request");
                return MessageProcessingResult.Skip;
            }

            // reject tasks..
            if (destinationUser.Config.ExternalSettings.SkipTasks)
            {
                Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", GetType().Name,
                    " - Skipping task messages, on user request");
                return MessageProcessingResult.Skip;
            }

            // The hash identifies this version of the task and is later compared with, and stored
            // as, the sync record's ExternalHash.
            string messageHash = message.MessageHash.Value.String;

            Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "TaskMessage", " - Message hash: " + messageHash);

            IMessageId messageExtended = message.Id.Value.GetDirect<IMessageId>();
            Business.Syncsotask syncIds = null;

            // Without an ExtendedKey there is nothing to match against the sync table, so the
            // message can't be linked to any appointment.
            if (messageExtended == null || messageExtended.ExtendedKey == null )
            {
                Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", GetType().Name,
                    "Unable to resolve external id of message, dropping action..");
                return MessageProcessingResult.Error;
            }

            // The second argument selects the record type: 0 is used for tasks and 1 for
            // appointments, as the delete path shows.
            syncIds = Provider.Catalog.Syncsotask.SelectExternalOne(destinationUser.UserId,
                0, // task.. 
                messageExtended.ExtendedKey.ToString());

            IDataValue dtmStart = null;
            IDataValue dtmEnd = null;

           

            // Add and modify messages are filtered and their dates collected here; removals skip
            // this block and leave dtmStart and dtmEnd null.
            if (action != MessageAction.Removed)
            {

                // reject tasks updated back by superoffice synchronization..
                if (syncIds != null && messageHash != null)
                {
                    // If the stored ExternalHash equals the message hash, the external side holds
                    // nothing newer than what was last synchronized, so the change is dropped.
                    if (syncIds.ExternalHash != null)
                    {
                        if (messageHash == syncIds.ExternalHash)
                        {
                            Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "TaskMessage",
                                "Task hash equal to message hash, dropping change.");
                            return MessageProcessingResult.Skip;

                        }
                    }
                }

                // appointment is a recurring appointment..
                if (message.IsRecurring.IsAvailable())
                {
                    // Recurring items are skipped only when IsRecurring is present and true; an
                    // absent flag counts as non-recurring.
                    if (message.IsRecurring.Value.Bool)
                    {
                        Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "TaskMessage",
                            "Task Appointment is recurring, dropping change.");
                        return MessageProcessingResult.Skip;
                    }
                }

                if (message.Start.IsAvailable())
                    dtmStart = message.Start.Value;

                if (message.End.IsAvailable())
                    dtmEnd = message.End.Value;


                // With ResetTaskDate, a task with only a due date gets that date as its start, so
                // the Added and Modified cases, which need both dates, still accept it. If End is
                // also missing, both stay null and the task is ignored later.
                if (destinationUser.Config.ExternalSettings.ResetTaskDate)
                {
                    if (dtmStart == null || dtmStart.DateTime == DateTime.MinValue)
                    {
                        Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "TaskMessage", "Resetting start date to due date");
                        dtmStart = dtmEnd;
                    }
                }


                // Without this switch, a modify for a task with no sync record would reach the
                // Modified case and change nothing; as an add it creates the appointment instead.
                if (action == MessageAction.Modified && syncIds == null)
                {
                    Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "TaskMessage",
                         "Modified task is unknown in synchronizer, changing action Modified => Added");
                    action = MessageAction.Added;
                }

            }
            else // ready for delete..
            {
                // The fallback order is task record by extended key, then appointment record by
                // extended key, then task and appointment records by instance key when one is
                // present. If the instance key string is empty, the task lookup by extended key is
                // repeated instead.
                if (syncIds == null)
                {
                    syncIds = Provider.Catalog.Syncsotask.SelectExternalOne(destinationUser.UserId,
                            1, // appointment
                        messageExtended.ExtendedKey.ToString());
                    
                    if (syncIds == null)
                    {

                        if (!string.IsNullOrEmpty(messageExtended.InstanceKey.ToString()))

                        {
                            syncIds = Provider.Catalog.Syncsotask.SelectExternalInstanceKey(destinationUser.UserId,
                                0, // task..
                                messageExtended.InstanceKey.ToString());

                            if (syncIds == null)
                            {
                                syncIds = Provider.Catalog.Syncsotask.SelectExternalInstanceKey(destinationUser.UserId,
                                    1, // appointment..
                                    messageExtended.InstanceKey.ToString());
                            }

                            if (syncIds != null)
                            {
                                Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "TaskMessage",
                                    "Resolving deletion by external instance id!: " + messageExtended.ExtendedKey +
                                    " instance key: " + messageExtended.InstanceKey);
                            }
                        }
                        else
                        {
                            syncIds = Provider.Catalog.Syncsotask.SelectExternalOne(destinationUser.UserId,
                                0, // task..
                                messageExtended.ExtendedKey.ToString());
                        }
                    }

                    if (syncIds == null)
                    {
                        Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "TaskMessage", "Unable to resolve external deletion");
                        // A removal whose record can't be found by any key ends as Error rather
                        // than Success.
                        return MessageProcessingResult.Error;
                    }
                }

                // recurring task..
                if (syncIds != null && syncIds.Recurring != null && syncIds.Recurring != 0)
                {
                    // A nonzero Recurring value on the sync record marks a recurring appointment.
                    // Only Lotus Notes sources are passed on to the recurrence handler; others are
                    // skipped without deleting.
                    if (agent.IsLotusNotes)
                    {
                        // lotus notes does not delete recurring appointments when the original is removed..??
                        Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "TaskMessage",
                            "Task is recurring => redirecting to recurrence handler.");

                      return  processor.RedirectMessageAsRecurringTask(message, action);
                    }
                    else // recurring removed.. 
                    {
                        // ignore recurring appointments..
                        return MessageProcessingResult.Skip;
                    }
                }

            }


            // Both start as DateTime.MinValue. They are only used when the matching source value
            // exists, because the Added and Modified cases require both dtmStart and dtmEnd.
            DateTime startDate = new DateTime();
            DateTime endDate = new DateTime();

            if (dtmStart != null)
                startDate = GetDateOnlyLocalTime(dtmStart.DateTime.ToLocalTime());

            if (dtmEnd != null)
                endDate = GetDateOnlyLocalTime(dtmEnd.DateTime.ToLocalTime());


            // When an Exchange time zone is set, it replaces the server-zone dates computed above.
            // The date is taken in that zone, and its midnight is then converted to server local
            // time.
            if (!string.IsNullOrWhiteSpace(destinationUser.Config.ExtraSettings.ExchangeTimeZoneId))
            {
                TimeZoneInfo exchangeTz = TimeZoneInfo.FindSystemTimeZoneById(destinationUser.Config.ExtraSettings.ExchangeTimeZoneId);

                if (dtmStart != null)
                {
                    // ConvertTimeFromUtc throws for Local kind, so the kind is cleared first and
                    // the value is read as UTC. For example, 23:30 UTC in a UTC+2 zone is 01:30
                    // the next day, so that next day's date is kept.
                    DateTime exchangeStart = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(dtmStart.DateTime, DateTimeKind.Unspecified), exchangeTz).Date;
                    // With Unspecified kind, ConvertTime reads the value as a time in exchangeTz.
                    // Midnight in a UTC+2 zone becomes 23:00 of the previous day on a server
                    // running at UTC+1.
                    startDate = TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(exchangeStart, DateTimeKind.Unspecified), exchangeTz, TimeZoneInfo.Local);
                }


                if (dtmEnd != null)
                {
                    DateTime exchangeEnd = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(dtmEnd.DateTime, DateTimeKind.Unspecified), exchangeTz).Date;
                    endDate = TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(exchangeEnd, DateTimeKind.Unspecified), exchangeTz, TimeZoneInfo.Local);
                }
            }


            // reject private tasks?
            if (destinationUser.Config.ExternalSettings.NoPrivateItems)
            {
                // A true Sensitivity value marks the item private; it is only checked when the
                // user has NoPrivateItems set.
                if (message.Sensitivity.IsAvailable())
                {
                    // private..
                    if (message.Sensitivity.Value.Bool)
                    {
                        Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", this.GetType().Name,
                            " - Skipping private task messages, on user request");
                        return MessageProcessingResult.Skip;
                    }
                }
            }

    

            switch (action)
            {

                //--------------------------------------------------Add-------------------------------
                case MessageAction.Added:

                    // An existing sync record means the task is already linked, so a repeated add
                    // doesn't create a duplicate. The trailing 0 passed to InsertAppointment
                    // matches the task record type used in the lookups.
                    if (syncIds == null && dtmStart != null && dtmEnd != null)
                     {
                        // task..
                        Business.Appointment createdTask = InsertAppointment(message, destinationUser, startDate, endDate, 0);

                        if (createdTask != null)
                        {
                            Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "TaskMessage",
                                "Added task: id = " + createdTask.AppointmentId);
                            // Stores the new appointment id with the message's external keys and
                            // hash, so later modify and remove messages for this item find it.
                            destinationUser.UpdateTask(Provider, createdTask, messageExtended, messageHash);
                        }

                    }
                    else
                    {
                        Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "TaskMessage",
                            "Ignoring task add, task already exists or does not have a start/end date");
                    }

                    break;

                //--------------------------------------------------Update-------------------------------
                case MessageAction.Modified:

                    // A modify without both dates is dropped without a log entry; the action has
                    // already been turned into Added if no record existed.
                    if (syncIds != null && dtmStart != null && dtmEnd != null)
                    {
                        Business.Appointment updatedTask = UpdateAppointment(message, destinationUser,
                            syncIds.AppointmentId.GetValueOrDefault(), startDate, endDate, null);

                        if (updatedTask != null)
                        {
                            // Only the stored hash and state are refreshed; the key mapping from
                            // the insert stays as it was.
                            destinationUser.UpdateTaskState(Provider, updatedTask, messageHash);
                        }

                    }

                    break;

                //--------------------------------------------------Remove-------------------------------
                case MessageAction.Removed:

                    if (syncIds != null)
                    {

                        // With SoftDelete, tasks whose DoBy is at or before now are marked
                        // finished and kept instead of deleted; future tasks fall through to the
                        // delete below.
                        if (destinationUser.Config.ExternalSettings.SoftDelete)
                        {
                            Business.Appointment remove = Provider.Catalog.Appointment.SelectOne(syncIds.AppointmentId.GetValueOrDefault());

                            if (remove != null)
                            {
                                // DoBy is compared in the same unix-time form that
                                // SuperOfficeTools.ToUnixTime gives for the current local time.
                                if (remove.DoBy <= SuperOfficeTools.ToUnixTime(System.DateTime.Now))
                                {
                                    Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", GetType().Name,
                                        "Task occurs in the past, marking it as completed");

                                    remove.Status = (short)StatusState.Finished;
                                    Provider.Catalog.Appointment.Update(remove);
                                    // The result of logging this update is added to the agent's
                                    // ignore set.
                                    agent.IgnoreSet.AddIgnore(Provider.Log.Update(remove, destinationUser.UserId));
                                    destinationUser.DeleteTask(Provider, remove.AppointmentId);
                                    // Leaves the switch so the hard delete below doesn't run; the
                                    // sync record is still dropped because the link no longer
                                    // applies.
                                    break;
                                }
                            }
                        }



                        // Each appointment returned by DeleteAppointment also has its sync record
                        // removed from the user state.
                        foreach (Business.Appointment deletedTask in DeleteAppointment(destinationUser, syncIds.AppointmentId.GetValueOrDefault()))
                        {
                            destinationUser.DeleteTask(Provider, deletedTask.AppointmentId);
                        }

                    }
                    else
                    {
                        Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "TaskHandler",
                            "Delete syncstate empty...");
                    }
                    break;

            }
            return MessageProcessingResult.Success;
        }

        /// <summary>
        /// Keeps only year, month and day. The result has Unspecified kind and a midnight time,
        /// whatever the input's time or kind was.
        /// </summary>
        protected DateTime GetDateOnlyLocalTime(DateTime value)
        {
            return new DateTime(value.Year, value.Month, value.Day);
        }
    }
}
