/*
 * Synchronizes a recurring task message into SuperOffice appointments for one user, or removes
 * them when the message is deleted. ProcessMessage resolves the user and the external id, then
 * loads the existing sync-state rows into bookmarks keyed by their DoBy unix time. It walks every
 * recurrence instance in the user's date range, inserting, updating or deleting the matching
 * appointment, and marks each bookmark it matches as visited. Bookmarks that stay unvisited but
 * fall inside the range are then deleted as stale. The recurrence rule is built lazily through
 * GetRecurrenceRuleId and CalculateRecurrenceRule, and CheckRecurrenceRuleUsage deletes it once no
 * appointment uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;


namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Handlers
{
    /// <summary>
    /// Shares Provider, Agent, agent, processor and the DeleteAppointment, InsertAppointment and
    /// UpdateAppointment helpers with TaskHandlerBase, and adds the recurring-specific flow on top
    /// of them.
    /// </summary>
    public class RecurringTaskHandler : TaskHandlerBase
    {
        public RecurringTaskHandler(
            MessageProcessor processor,
            DataAgent agent)
            : base(processor, agent)
        {
        }
        /// <summary>
        /// Returns Retry when the user cannot be resolved, Error when the id, pattern or iterator
        /// is missing or any instance throws, and Success otherwise, including when some instances
        /// were skipped.
        /// </summary>
        public override MessageProcessingResult ProcessMessage(
            ITaskMessage message,
            MessageAction action)
        {
            Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "TaskRecurringMessage", "Handling message: " + message.Id + " action: " + action);

            // Both missing-user cases return Retry, unlike the Error returns for a malformed
            // message further down.
            if (!message.SourceUser.IsAvailable())
            {
                Logger.Log(Logger.Level.Error, "SuperOfficeAgent", "TaskRecurringMessage", " - Unable to retrieve source user");
                return MessageProcessingResult.Retry;
            }

            UserState user = Agent.FindUser((int)message.SourceUser.Value.Integer);
            if (user == null)
            {
                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "TaskRecurringMessage", " - Unable to locate destination user.");
                return MessageProcessingResult.Retry;
            }


            // Removal short-circuits before the pattern checks, so a removed message needs no
            // recurrence data; DeleteTasks repeats the external id check on its own.
            if (action == MessageAction.Removed)
            {
                return DeleteTasks(message, user);
            }


            IMessageId messageId = message.Id.Value.GetDirect<IMessageId>();

            if (messageId == null || messageId.ExtendedKey == null)
            {
                Logger.Log(Logger.Level.Error, "SuperOfficeAgent", GetType().Name, "Unable to resolve external id of message, dropping action..");
                return MessageProcessingResult.Error;
            }


            if (!message.RecurrencePattern.IsAvailable())
            {
                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "TaskRecurringMessage", "No recurrence pattern available");
                return MessageProcessingResult.Error;
            }

            IRecurrencePatternIterator iterator = message.RecurrencePattern.Value.GetDirect<IRecurrencePatternIterator>();
            if (iterator == null)
            {
                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "TaskRecurringMessage", "Unable to open recurrence pattern iterator interface on message");
                return MessageProcessingResult.Error;
            }

            // A row stored under the plain appointment type for this external key means the
            // message was synced earlier as a normal task, so that copy is redirected for removal
            // before the recurring instances are written.
            Syncsotask stateTask = Provider.Catalog.Syncsotask.SelectExternalOne(user.UserId, DAL.Constants.Appointment, messageId.ExtendedKey.ToString());
            if (stateTask != null)
            {
                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "TaskRecurringMessage", "Task has been moved from normal Task to recurring Task, deleting normal Task");
                processor.RedirectMessageAsNormalTask(message, MessageAction.Removed);
            }

            // Keyed by DoBy unix time so instances can be matched by start time; two rows with the
            // same DoBy collapse to the last one read, and a row with no DoBy is stored under key
            // 0.
            SortedDictionary<int, SyncsotaskBookmark>  mapSync = new SortedDictionary<int,SyncsotaskBookmark>();
            foreach (Syncsotask state in Provider.Catalog.Syncsotask.SelectRecurringExternal(user.UserId, messageId.ExtendedKey.ToString()))
            {
                SyncsotaskBookmark bookmark = new SyncsotaskBookmark();
                bookmark.SyncState = state;
                bookmark.Visited = false;

                mapSync[state.DoBy.GetValueOrDefault()] = bookmark;
            }

            // Filled on first need through the ref argument of GetRecurrenceRuleId and reused for
            // every later instance, so the rule lookup and write run once per message.
            Recurrencerule rule = null;

            DateTime dateRangeStart = user.DateRangeStartNow;
            DateTime dateRangeEnd   = user.DateRangeEndNow;

            MessageHasher hasher = message.MessageHash.Value.GetValue<MessageHasher>();
            bool taskBased = false;

            try
            {
                foreach (IRecurrencePatternInstance instance in iterator.GetInstances(dateRangeStart, dateRangeEnd))
                {
                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "TaskRecurringMessage",
                        "Recurring instance: Start = " + instance.StartDate + ", End = " + instance.EndDate + ", Exception = " + instance.IsException);

                    SyncsotaskBookmark bookmark = null;

                    // The key is the instance start converted to local time and then to unix time,
                    // the same form as the stored DoBy; a miss leaves state null, and the instance
                    // is then inserted as a new appointment.
                    mapSync.TryGetValue(SuperOfficeTools.ToUnixTime(instance.StartDateUtc.ToLocalTime()), out bookmark);

                    Syncsotask state = null;
                    if (bookmark != null)
                    {
                        state = bookmark.SyncState;
                        bookmark.Visited = true;
                    }

                    Appointment task = null;

                    if (!instance.IsException)
                    {
                        if (taskBased)
                        {
                            Logger.Log(Logger.Level.Info, "SuperOfficeAgent", GetType().Name, "Skipping recurring instance");
                            continue;
                        }

                        // The dates go into a clone, so the base hasher stays unchanged for the
                        // next instance; each instance hash therefore covers the message hash plus
                        // that instance's own start and end.
                        MessageHasher hasher2 = hasher.Clone() as MessageHasher;
                        hasher2.Add(instance.StartDateUtc);
                        hasher2.Add(instance.EndDateUtc);

                        string computedHash = hasher2.ComputeHashString();

                        if (state == null)
                        {
                            // A new appointment records its sync state together with the series
                            // messageId; the update branch below omits the id because the row
                            // already exists.
                            task = InsertAppointment(message, user, 
                                instance.StartDateUtc.ToLocalTime(), 
                                instance.EndDateUtc.ToLocalTime(),
                                GetRecurrenceRuleId(iterator, messageId, user, ref rule));

                            if (task != null)
                                user.UpdateRecurringTask(Provider, task, messageId, computedHash);
                        }
                        else
                        {
                            // An unchanged hash skips the instance; if either hash is null, the
                            // comparison is skipped and the appointment is always rewritten.
                            if (computedHash != null && state.ExternalHash != null)
                                if (computedHash == state.ExternalHash)
                                {
                                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "TaskRecurringMessage", "Task hash equal to message hash, dropping change.");
                                    continue;
                                }

                            task = UpdateAppointment(message, user,
                                state.AppointmentId.GetValueOrDefault(), 
                                instance.StartDateUtc.ToLocalTime(), 
                                instance.EndDateUtc.ToLocalTime(), 
                                GetRecurrenceRuleId(iterator, messageId, user, ref rule));

                            if (task != null)
                                user.UpdateRecurringTask(Provider, task, computedHash);
                        }
                    }
                    else
                    {
                        // A moved exception usually has no row at its original start, so the
                        // lookup is retried with the exception's own start to find an appointment
                        // already synced at the moved time.
                        if (state == null)
                        {
                            bookmark = null;
                            mapSync.TryGetValue(SuperOfficeTools.ToUnixTime(instance.Exception.StartDateUtc.ToLocalTime()), out bookmark);
                            if (bookmark != null)
                            {
                                state = bookmark.SyncState;
                                bookmark.Visited = true;
                            }
                        }

                        if (!instance.Exception.Deleted)
                        {
                            // When this returns null the instance is skipped; any bookmark matched
                            // above is already marked visited, so its appointment is kept as it is
                            // rather than deleted as stale.
                            ITaskMessage exceptionMessage = message.Exception.Value.GetDirect<ITaskExceptionManager>().OpenException(instance);
                            if (exceptionMessage == null)
                            {
                                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "TaskRecurringMessage", "Unable to open recurring exception message! index = " + instance.Exception.Index);
                                continue;
                            }

                            string hashString = null;

                            if (exceptionMessage != null && exceptionMessage.MessageHash != null)
                            {
                                IDataValue value = exceptionMessage.MessageHash.Value;
                                if (value != null)
                                {
                                    // Unlike the series hasher, this one is not cloned; the
                                    // exception dates are added straight to the object the
                                    // exception message returns.
                                    MessageHasher exceptionHasher = value.GetDirect<MessageHasher>();
                                    exceptionHasher.Add(instance.Exception.StartDateUtc);
                                    exceptionHasher.Add(instance.Exception.EndDateUtc);

                                    hashString = exceptionHasher.ComputeHashString();
                                }
                                else
                                {
                                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", GetType().Name, "Empty message hash for exception message!");
                                }
                            }

                            // The exception's own external id is preferred, and the series id is
                            // the fallback for the sync-state row.
                            IMessageId messageId2 = instance.Exception.ExternalId ?? messageId;

                            if (state == null)
                            {
                                // The content comes from the exception message, but the recurrence
                                // rule is still resolved from the series messageId, so exceptions
                                // share the series rule.
                                task = InsertAppointment(exceptionMessage, user, 
                                    instance.Exception.StartDateUtc.ToLocalTime(), 
                                    instance.Exception.EndDateUtc.ToLocalTime(),
                                    GetRecurrenceRuleId(iterator, messageId, user, ref rule));

                                if (task != null)
                                    user.UpdateRecurringTask(Provider, task, messageId2, hashString);
                            }
                            else
                            {
                                // Unlike the series branch, an equal hash does not continue, so
                                // the RecurrenceClose logging below still runs.
                                if (hashString != null && state.ExternalHash != null && hashString == state.ExternalHash)
                                {
                                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "TaskRecurringMessage", "Task hash equal to message hash, dropping change.");
                                }
                                else
                                {
                                    task = UpdateAppointment(exceptionMessage, user,
                                        state.AppointmentId.GetValueOrDefault(),
                                        instance.Exception.StartDateUtc.ToLocalTime(),
                                        instance.Exception.EndDateUtc.ToLocalTime(),
                                        GetRecurrenceRuleId(iterator, messageId, user, ref rule));

                                    if (task != null)
                                        user.UpdateRecurringTask(Provider, task, hashString);
                                }
                            }

                            if (exceptionMessage != null && exceptionMessage.RecurrenceClose != null)
                            {
                                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "TaskRecurringMessage", "Close exception: " + exceptionMessage.RecurrenceClose.Value.Bool);
                            }
                        }
                        else
                        {
                            // A deleted exception removes its synced appointment if one exists;
                            // its bookmark is already visited, so the stale sweep does not delete
                            // it a second time.
                            if (state != null)
                            {
                                foreach (Appointment deleteTask in DeleteAppointment(user, state.AppointmentId.GetValueOrDefault()))
                                {
                                    user.DeleteTaskGlobal(Provider, deleteTask);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(Logger.Level.Error, "SuperOfficeAgent", "TaskRecurringMessage", "Unable to handle recurring message: " + ex.Message);
                Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "TaskRecurringMessage", ex.ToString());

                return MessageProcessingResult.Error;
            }

            // Only unvisited rows whose DoBy lies inside the iterated range are deleted; rows
            // outside the range are kept, because the iterator did not cover their dates.
            foreach (SyncsotaskBookmark bookmark in mapSync.Values)
            {
                DateTime bookmarkDate = SuperOfficeTools.ToDateTime(bookmark.SyncState.DoBy.GetValueOrDefault());
                if (bookmark.Visited == false && bookmarkDate >= dateRangeStart && bookmarkDate <= dateRangeEnd)
                {
                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "TaskRecurringMessage",
                        "Stale recurrance instance, deleting: TaskId = " + bookmark.SyncState.AppointmentId);

                    foreach (Appointment task in DeleteAppointment(user, bookmark.SyncState.AppointmentId.GetValueOrDefault()))
                    {
                        user.DeleteTaskGlobal(Provider, task);
                    }
                }
            }

            // rule is non-null only if some insert or update asked for it; the usage check then
            // deletes it if no appointment references it.
            if (rule != null)
            {
                CheckRecurrenceRuleUsage(rule.RecurrenceRuleId, user);
            }

            return MessageProcessingResult.Success;
        }

        /// <summary>
        /// Computes the rule only while the caller's rule is still null and returns 0 when no rule
        /// is available, so callers can always pass an id.
        /// </summary>
        protected int GetRecurrenceRuleId(IRecurrencePatternIterator iterator, IMessageId externalId, UserState user, ref Recurrencerule rule)
        {
            if (rule == null)
                rule = CalculateRecurrenceRule(iterator, externalId, user);
            if (rule == null)
                return 0;

            return rule.RecurrenceRuleId;
        }

        /// <summary>
        /// Finds the rule linked to this external key through the sync table, or starts from
        /// Recurrencerule.GetDefault when there is none. It forces the Custom pattern and the
        /// iterator's pattern dates onto the rule. A new rule is always inserted and logged, while
        /// an existing rule is written only when its pattern or dates changed.
        /// </summary>
        protected Recurrencerule CalculateRecurrenceRule(IRecurrencePatternIterator iterator, IMessageId externalId, UserState user)
        {
            Recurrencerule rule = null;            

            SyncsotaskRecurrenceRuleTuple recurrenceTuple = Provider.Catalog.Syncsotask.SelectRecurrenceRule(
                user.UserId, externalId.ExtendedKey.ToString());

            if (recurrenceTuple != null)
            {
                rule = Provider.Catalog.Recurrencerule.SelectOne(recurrenceTuple.RecurrenceRuleId.GetValueOrDefault());
            }

            bool newRule = false;
            bool updateRule = false;

            if (rule == null)
            {
                newRule = true;
                rule = Recurrencerule.GetDefault();
            }

            // Whatever pattern is stored gets replaced by Custom, and the existing rule is flagged
            // for update.
            if (rule.Pattern != (short)Recurrencerule.Patterns.Custom)
            {
                rule.Pattern = (short)Recurrencerule.Patterns.Custom;
                updateRule = true;
            }

            // Pattern bounds are stored as local unix times, the same conversion used for the
            // instance start and end dates.
            int startDate = SuperOfficeTools.ToUnixTime(iterator.PatternStartDate.ToLocalTime());
            int endDate   = SuperOfficeTools.ToUnixTime(iterator.PatternEndDate.ToLocalTime());

            if (rule.StartDate != startDate || rule.EndDate != endDate)
            {
                rule.StartDate = startDate;
                rule.EndDate = endDate;
                updateRule = true;
            }

            if (newRule)
            {
                // Registered and Updated use ToUnixTimeUtc on DateTime.Now, whereas the pattern
                // dates above use ToUnixTime on local values.
                rule.Registered = SuperOfficeTools.ToUnixTimeUtc(DateTime.Now);
                rule.RegisteredAssociateId = user.UserId;
                Provider.Catalog.Recurrencerule.Insert(rule);
                Provider.Log.Insert(rule, user.UserId);
            }
            else if (updateRule)
            {
                rule.Updated = SuperOfficeTools.ToUnixTimeUtc(DateTime.Now);
                rule.UpdatedAssociateId = user.UserId;
                Provider.Catalog.Recurrencerule.Update(rule);
                Provider.Log.Update(rule, user.UserId);
            }

            return rule;
        }

        /// <summary>
        /// Returns true only when the rule was deleted; an id of 0 or less is ignored, and a
        /// missing count tuple counts as zero uses, so the rule is deleted.
        /// </summary>
        protected bool CheckRecurrenceRuleUsage(int recurrenceRuleId, UserState user)
        {
            if (recurrenceRuleId > 0)
            {
                RecurrenceruleUsageCountTuple usageCountTuple =
                    Provider.Catalog.Recurrencerule.SelectRecurrenceUsageCount(recurrenceRuleId);

                int usageCount = 0;

                if (usageCountTuple != null)
                    usageCount = usageCountTuple.UsageCount;

                if (usageCount < 1)
                {
                    Logger.Log(Logger.Level.Info, "RecurringTaskHandler", "CheckRecurrenceRuleUsage", "Deleting recurrence rule (not in use anymore): " + recurrenceRuleId);

                    // Only the id is set on this object, which serves as the subject of the delete
                    // log entry after the row itself is removed by id.
                    Recurrencerule rule = new Recurrencerule();
                    rule.RecurrenceRuleId = recurrenceRuleId;

                    Provider.Catalog.Recurrencerule.Delete(recurrenceRuleId);
                    Provider.Log.Delete(rule, user.UserId);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Deletes every appointment synced for the series, or, with SoftDelete on, marks past ones
        /// finished instead, then checks whether the series' recurrence rule is still used.
        /// </summary>
        protected MessageProcessingResult DeleteTasks(ITaskMessage message, UserState user)
        {
            IMessageId messageId = message.Id.Value.GetDirect<IMessageId>();
            if (messageId == null || messageId.ExtendedKey == null)
            {
                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", GetType().Name, "Unable to resolve external id of message, dropping action..");
                return MessageProcessingResult.Error;
            }

            // The rule link is read before any rows are deleted, so the rule id is still known for
            // the usage check at the end.
            SyncsotaskRecurrenceRuleTuple recurrenceTuple = Provider.Catalog.Syncsotask.SelectRecurrenceRule(
                user.UserId, messageId.ExtendedKey.ToString());

            List<Syncsotask> syncTasks = new List<Syncsotask>();

            foreach (Syncsotask task in Provider.Catalog.Syncsotask.SelectRecurringExternal(
                user.UserId, messageId.ExtendedKey.ToString()))
                syncTasks.Add(task);

            // When the extended key finds no rows and an instance key is present, the rows are
            // looked up by instance key instead.
            if (syncTasks.Count < 1 && !string.IsNullOrEmpty(messageId.InstanceKey.ToString()))
            {
                foreach (Syncsotask task in Provider.Catalog.Syncsotask.SelectRecurringExternalInstanceKey(
                    user.UserId, messageId.InstanceKey.ToString()))
                    syncTasks.Add(task);

                if (syncTasks.Count > 0)
                {
                    Logger.Log(Logger.Level.Info, "RecurringTaskHandler", "DeleteTasks", "Resolving deletion by external instance id!: " +
                        messageId.ExtendedKey.ToString() +
                        " instance key: " + messageId.InstanceKey.ToString());
                }
            }

            foreach (Syncsotask stateTask in syncTasks)
            {
                Logger.Log(Logger.Level.Info, "RecurringTaskHandler", "DeleteTasks", "Deleting Task: " + stateTask.AppointmentId);

                int deleteCount = 0;

                // With SoftDelete, a task due now or earlier keeps its appointment marked
                // Finished, and only its sync state is dropped before moving to the next row.
                if (user.Config.ExternalSettings.SoftDelete)
                {
                    Appointment task = Provider.Catalog.Appointment.SelectOne(stateTask.AppointmentId.GetValueOrDefault());
                    if (task != null)
                    {
                        // DoBy is compared with the current local unix time; a null DoBy or a
                        // future DoBy falls through to the hard delete below.
                        if (task.DoBy != null && task.DoBy <= SuperOfficeTools.ToUnixTime(DateTime.Now))
                        {
                            Logger.Log(Logger.Level.Info, "SuperOfficeAgent", GetType().Name, "Task occurs in the past, marking it as completed");

                            task.Status = (short)StatusState.Finished;

                            Provider.Catalog.Appointment.Update(task);
                            // The log entry returned by the update is added to the agent's ignore
                            // set.
                            agent.IgnoreSet.AddIgnore(
                                Provider.Log.Update(task, user.UserId));

                            user.DeleteTaskGlobal(Provider, task);
                            continue;
                        }
                    }
                }

                foreach (Appointment task in DeleteAppointment(user, stateTask.AppointmentId.GetValueOrDefault()))
                {
                    user.DeleteTaskGlobal(Provider, task);
                    deleteCount++;
                }

                // Zero deletions only produce a log line, and processing still ends in Success.
                if (deleteCount < 1)
                {
                    Logger.Log(Logger.Level.Info, "RecurringTaskHandler", "DeleteTasks", " - not found: " + stateTask.AppointmentId);
                }
            }

            if (recurrenceTuple != null)
            {
                CheckRecurrenceRuleUsage(recurrenceTuple.RecurrenceRuleId.GetValueOrDefault(), user);
            }

            return MessageProcessingResult.Success;
        }

        /// <summary>
        /// Pairs a sync-state row with a flag that ProcessMessage sets when a recurrence instance
        /// matches the row; rows left unflagged are candidates for stale deletion.
        /// </summary>
        class SyncsotaskBookmark
        {
            public Syncsotask  SyncState;
            public bool Visited;
        }
        
    }
}
