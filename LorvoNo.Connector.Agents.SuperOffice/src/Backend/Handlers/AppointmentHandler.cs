/*
 * Applies an incoming appointment message (added, modified or removed) to the local appointment
 * store of the user named in the message, and keeps a per-user sync-state row keyed by the
 * message's external id. ProcessMessage resolves the user, looks up that sync state, drops
 * unchanged or recurring changes, and sends recurring appointments to the processor's recurrence
 * path. It then inserts, updates or deletes through InsertAppointment, UpdateAppointment and
 * DeleteAppointment and records the outcome on the user object. The sync-state lookup must come
 * before the action is rewritten, because an unknown Modified becomes Added.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Handlers
{
    using System;
    using System.Collections.Generic;
    using Connector;
    using Connector.Agents.SuperOffice.DAL;
    using Connector.Agents.SuperOffice.DAL.Business;
    using Connector.Messages;
    using Connector.Plumbing;
    using CalbeNia.DAL;

    /// <summary>
    /// Message handler for single, non-recurring appointments; recurring ones are redirected back
    /// through the processor.
    /// </summary>
    public class AppointmentHandler : AppointmentHandlerBase
    {
        public AppointmentHandler(MessageProcessor processor, DataAgent agent)
            : base(processor, agent)
        {
        }

        /// <summary>
        /// Returns Error when the user, the external id or a deletion target cannot be resolved,
        /// and Skip for filtered, unchanged or recurring changes. It returns Success otherwise,
        /// including when an add or modify is ignored for missing dates.
        /// </summary>
        public override MessageProcessingResult ProcessMessage(IAppointmentMessage message, MessageAction action)
        {
            Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentMessage", "Handling message: " + message.Id + " action: " + action);

            // The source user field must be present before it can be read as an integer user id.
            if (!Field.IsAvailable(message.SourceUser))
            {
                Logger.Log(Logger.Level.Error, "SuperOfficeAgent", "AppointmentMessage", " - Unable to retrieve source user");
                return MessageProcessingResult.Error;
            }

            // The message's integer user id is narrowed to int to look up the local user.
            var user = Agent.FindUser((int)message.SourceUser.Value.Integer);
            if (user == null)
            {
                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentMessage", " - Unable to locate destination user.");
                return MessageProcessingResult.Error;
            }

            // SkipMessage decides, per message and user, whether the change is filtered out before
            // any sync state is read.
            if (SkipMessage(message, user))
                return MessageProcessingResult.Skip;

            // there are several cases here.. appointment add, appointment modify, appointment deletion.
            var messageHash = message.MessageHash.Value.String;

            Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "AppointmentMessage", " - Message hash: " + messageHash);

            // The external id's ExtendedKey is the lookup key for sync state, so a missing id or
            // key ends processing with Error.
            var externalId = message.Id.Value.GetDirect<IMessageId>();
            if (externalId == null || externalId.ExtendedKey == null)
            {
                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", GetType().Name, "Unable to resolve external id of message, dropping action..");
                return MessageProcessingResult.Error;
            }

            // Sync state for a plain appointment of this user and external key; null means the
            // appointment has not been synchronized yet.
            var syncState = Provider.Catalog.Syncsoapp.SelectExternalOne(user.UserId, Constants.Appointment, externalId.ExtendedKey.ToString());

            IDataValue start = null;
            IDataValue end = null;

            // Added and Modified go through change filtering here; Removed instead goes through
            // the wider sync-state search in the else branch.
            if (action != MessageAction.Removed)
            {
                // A change is dropped only when both hashes exist and match; for example, message
                // hash "h1" against stored "h1" returns Skip, while a missing stored hash lets the
                // change through.
                if (messageHash != null && syncState != null && syncState.ExternalHash != null)
                {
                    if (messageHash == syncState.ExternalHash)
                    {
                        Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentMessage", "Appointment hash equal to message hash, dropping change.");
                        return MessageProcessingResult.Skip;
                    }
                }

                // Recurring series are not handled by this handler, so a message flagged recurring
                // is skipped.
                if (Field.IsAvailable(message.IsRecurring) && message.IsRecurring.Value.Bool)
                {
                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentMessage", "Appointment is recurring, dropping change.");
                    return MessageProcessingResult.Skip;
                }

                // Start and end stay null when the fields are absent, which later blocks inserts
                // and updates.
                if (Field.IsAvailable(message.Start)) start = message.Start.Value;
                if (Field.IsAvailable(message.End)) end = message.End.Value;

                // A row under the recurring type means this appointment was synchronized as
                // recurring before but now arrives as a single appointment.
                var syncRecurring = Provider.Catalog.Syncsoapp.SelectExternalOne(user.UserId, Constants.Appointment_Recurring, externalId.ExtendedKey.ToString());
                if (syncRecurring != null)
                {
                    // previously recurring - delete recurring entries.
                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentMessage", "Appointment was recurring, deleting recurring appointments.");
                    // The result of the redirect is not checked, so the old recurring entries are
                    // removed and this message is still processed as a single appointment.
                    processor.RedirectMessageAsRecurringAppointment(message, MessageAction.Removed);
                }

                // modified cannot be processed at this point, update entries are only written if syncstate set.
                if (action == MessageAction.Modified && syncState == null)
                {
                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentMessage", "Modified appointment is unknown in synchronizer, changing action Modified => Added");
                    // Updates rely on a sync-state row, so an unknown Modified is handled as an
                    // insert: a Modified with no row and both dates ends up in the Added case.
                    action = MessageAction.Added;
                }
            }
            else
            {
                // Deletion searches further: first the recurring type by extended key, then, when
                // an instance key exists, plain and recurring rows by instance key.
                if (syncState == null)
                {
                    syncState = Provider.Catalog.Syncsoapp.SelectExternalOne(user.UserId, Constants.Appointment_Recurring, externalId.ExtendedKey.ToString());
                    if (syncState == null)
                    {
                        // The instance key is compared through its string form, so an empty string
                        // means there is no instance key to search by.
                        if (!string.IsNullOrEmpty(externalId.InstanceKey.ToString()))
                        {
                            syncState = Provider.Catalog.Syncsoapp.SelectExternalInstanceKey(user.UserId, Constants.Appointment, externalId.InstanceKey.ToString());
                            if (syncState == null)
                            {
                                syncState = Provider.Catalog.Syncsoapp.SelectExternalInstanceKey(user.UserId, Constants.Appointment_Recurring, externalId.InstanceKey.ToString());
                            }

                            if (syncState != null)
                            {
                                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentMessage", "Resolving deletion by external instance id!: " + externalId.ExtendedKey + " instance key: " + externalId.InstanceKey);
                            }
                        }
                        else
                        {
                            syncState = Provider.Catalog.Syncsoapp.SelectExternalOne(user.UserId, Constants.Appointment, externalId.ExtendedKey.ToString());
                        }
                    }

                    // A delete with no matching row under any key has nothing to remove and is
                    // reported as Error.
                    if (syncState == null)
                    {
                        Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentMessage", "Unable to resolve external deletion");
                        return MessageProcessingResult.Error;
                    }
                }

                // A row flagged recurring (any nonzero value) is deleted by the recurrence
                // handler, and its result becomes this method's result.
                if (syncState != null && syncState.Recurring.GetValueOrDefault() != 0)
                {
                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentMessage", "Appointment is recurring => redirecting to recurrence handler.");
                    return processor.RedirectMessageAsRecurringAppointment(message, action);
                }
            }

            switch (action)
            {
                case MessageAction.Added:
                    // An insert needs both dates and no existing sync row, which keeps a repeated
                    // Added message from creating a duplicate.
                    if (syncState == null && start != null && end != null)
                    {
                        // Message dates are converted to local time before they are stored.
                        var appointment = InsertAppointment(message, user, start.DateTime.ToLocalTime(), end.DateTime.ToLocalTime());
                        if (appointment != null)
                        {
                            Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentMessage", "Added appointment: id = " + appointment.AppointmentId);
                            // Stores the sync state for the new appointment with its external id
                            // and hash, so later messages for the same key resolve to it.
                            user.UpdateAppointment(Provider, appointment, externalId, messageHash);
                        }
                    }
                    else
                    {
                        Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentMessage", "Ignoring appointment add, appointment already exists or does not have a start/end date");
                        if (syncState != null)
                            Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "AppointmentMessage", "SyncState: " + syncState.ExternalId + " id: " + syncState.AppointmentId);

                        if (start == null)
                            Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "AppointmentMessage", "Start date empty");
                        else
                            Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "AppointmentMessage", "Start date: " + start.DateTime.ToLocalTime());

                        if (end == null)
                            Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "AppointmentMessage", "End date empty");
                        else
                            Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "AppointmentMessage", "End date: " + end.DateTime.ToLocalTime());
                    }

                    break;
                case MessageAction.Modified:
                    // Only reached with a sync row for a real Modified; missing dates leave the
                    // appointment unchanged.
                    if (syncState != null && start != null && end != null)
                    {
                        // A null appointment id on the row becomes 0 through GetValueOrDefault.
                        var appointment = UpdateAppointment(message, user, syncState.AppointmentId.GetValueOrDefault(), start.DateTime.ToLocalTime(), end.DateTime.ToLocalTime());
                        if (appointment != null)
                        {
                            // Storing the new hash lets a repeat of the same change be skipped by
                            // the hash check.
                            user.UpdateAppointmentState(Provider, appointment, messageHash);
                        }
                    }

                    break;
                case MessageAction.Removed:
                    if (syncState != null)
                    {
                        // With soft delete on, a past appointment is marked completed instead of
                        // being removed.
                        if (user.Config.ExternalSettings.SoftDelete)
                        {
                            // check if appointment occurs in the past. In such case we "delete" it internally.
                            var appointment = Provider.Catalog.Appointment.SelectOne(syncState.AppointmentId.GetValueOrDefault());
                            // DoBy is compared with the current local time in Unix time, so only
                            // appointments due now or earlier are soft-deleted.
                            if (appointment != null && appointment.DoBy <= SuperOfficeTools.ToUnixTime(DateTime.Now) && appointment.DoBy != null)
                            {
                                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", GetType().Name, "Appointment occurs in the past, marking it as completed");
                                appointment.Status = (short)DAL.Constants.Status.Completed;
                                Provider.Catalog.Appointment.Update(appointment);
                                // The update's log entry goes into the ignore set so this local
                                // change is not replicated back out.
                                agent.IgnoreSet.AddIgnore(Provider.Log.Update(appointment, user.UserId)); // do not replicate this update.
                                
                                // purge local traces of the previous appointment.
                                user.DeleteAppointmentGlobal(Provider, appointment);
                                break;
                            }
                        }

                        // DeleteAppointment returns the appointments it removed, and the sync
                        // state of each is cleared on the user.
                        var deletedAppointments = DeleteAppointment(user, syncState.AppointmentId.GetValueOrDefault());
                        foreach (var appointment in deletedAppointments)
                        {
                            user.DeleteAppointment(Provider, appointment);
                        }
                    }
                    else
                    {
                        Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentMessage", "Delete syncstate empty...");
                    }

                    break;
            }

            return MessageProcessingResult.Success;
        }
    }
}
