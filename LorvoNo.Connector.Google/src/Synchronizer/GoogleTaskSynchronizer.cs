/*
 * Mirrors one Google Tasks list in both directions. Initialize must run first: it builds the
 * service wrapper and picks the list id that every later call uses. Synchronize pulls tasks
 * changed since the stored last-modified stamp and enqueues them as Modified or Removed work
 * items. SynchronizeHouseKeeping enqueues every task due in a date range. HandleMessage writes
 * incoming task messages to Google through UpdateTask and records each written updated stamp in
 * the agent's ignore set. This lets the next Synchronize skip the synchronizer's own writes
 * instead of sending them back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Google = global::Google.Apis;
using GoogleTaskService = global::Google.Apis.Tasks.v1;
using GoogleTask = global::Google.Apis.Tasks.v1.Data.Task;
using CalbeNia.Journalling;
using CalbeNia.Aspect;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Connector.Google.Messages;

namespace LorvoNo.Connector.Google.Synchronizer
{
    public class GoogleTaskSynchronizer : IItemSynchronizer
    {
        private GoogleServiceWrapper<GoogleTaskService.TasksService> _tasks = null;
        /// <summary>
        /// Id of the task list all requests target; null until Initialize, and it stays null if the
        /// account returns no lists.
        /// </summary>
        private string _taskGroupId = null;

        public GoogleSynchronizer Synchronizer { get; set; }

        public GoogleTaskSynchronizer(GoogleSynchronizer synchronizer)
        {
            Synchronizer = synchronizer;
        }

        protected void Log(Logger.Level level, string minor, string msg)
        {
            Logger.Log(level, GetType().Name, minor, msg);
        }

        public void Initialize()
        {
            Log(Logger.Level.Debug, "Initialize", "Loading tasks service.");
            _tasks = new GoogleServiceWrapper<GoogleTaskService.TasksService>(
                Synchronizer.Authenticator,
                new GoogleTaskService.TasksService(
                    Synchronizer.Authenticator.Authenticator));

            // Only the first list returned is used; later lists are just logged.
            foreach (var taskList in _tasks.Execute(svc => svc.Tasklists.List().Fetch()).Items)
            {
                if (_taskGroupId == null)
                    _taskGroupId = taskList.Id;

                Log(Logger.Level.Debug, "Initialize", "Available task group: " + taskList.Id);
            }

            Log(Logger.Level.Debug, "Initilaize", "Loading contacts service.");
        }
        
        /// <summary>
        /// Does nothing unless task sync is enabled for the user. Enqueues every task due in the
        /// range, deleted ones included, without consulting the ignore set and without moving the
        /// stored last-modified stamp.
        /// </summary>
        public void SynchronizeHouseKeeping(DateTime startRange, DateTime endRange)
        {
            if (!Synchronizer.User.SynchronizeTask)
                return;

            Log(Logger.Level.Debug, "SynchronizeHouseKeeping", "Starting housekeeping synchronization.");

            Synchronizer.User.GetMessageLastModified(typeof(IAppointmentMessage)).ToUniversalTime();

            var resultList = _tasks.Execute(svc => {
                var request = svc.Tasks.List(_taskGroupId);
                // The mask limits each item to id, due, updated and deleted, which is enough to
                // pick the action; full content is fetched later by OpenMessage.
                request.FieldsMask = "kind,items(id,due,updated,deleted)";
                request.ShowDeleted = true;
                // Bounds are sent as UTC round-trip ("o") strings.
                request.DueMin = startRange.ToUniversalTime().ToString("o");
                request.DueMax = endRange.ToUniversalTime().ToString("o");

                return request.Fetch();
            });

            if (resultList != null && resultList.Items != null)
            {
                foreach(var task in resultList.Items)
                {
                    var isDeleted = task.Deleted.GetValueOrDefault();

                    Log(Logger.Level.Debug, "SynchronizeHouseKeeping", "New message: " +
                        task.Id + " due: " + task.Due + " updated: " + task.Updated + " is deleted: " + isDeleted);

                    // Insert new task item
                    Synchronizer.Agent.EnqueueTaskItem(Synchronizer.User, _taskGroupId, task.Id, isDeleted ? MessageAction.Removed : MessageAction.Modified);
                }
            }

            Log(Logger.Level.Debug, "SynchronizeHouseKeeping", "Ended housekeeping synchronization.");
        }

        /// <summary>
        /// Does nothing unless task sync is enabled for the user. Queries tasks updated after the
        /// stored stamp, deleted ones included, so removals are seen as well as edits.
        /// </summary>
        public void Synchronize()
        {
            if (!Synchronizer.User.SynchronizeTask)
                return;

            Log(Logger.Level.Debug, "Synchronize", "Starting synchronization.");
            // Find task last modified date
            var lastModified = Synchronizer.User.GetMessageLastModified(typeof(ITaskMessage)).ToUniversalTime();

            var resultList = _tasks.Execute(svc => {
                // Ensure we don't take all delta's to check for deleted items.
                var request = svc.Tasks.List(_taskGroupId);
                request.FieldsMask = "kind,items(id,due,updated,deleted)";
                request.ShowDeleted = true;

                // A MinValue stamp means nothing has been synced yet, so the whole list is
                // requested.
                if (lastModified != DateTime.MinValue)
                {
                    // The stored stamp is the newest update already processed; adding a second
                    // keeps that task out of the next query, e.g. a stored 10:00:00 queries from
                    // 10:00:01.
                    request.UpdatedMin = lastModified.AddSeconds(1.0).ToString("o");
                }

                return request.Fetch();
            });

            // Tracks the newest updated stamp seen in this batch, starting from the stored one.
            var date = lastModified;

            // Fetch the events, use delta changes
            if (resultList != null && resultList.Items != null)
            {
                foreach (var task in resultList.Items)
                {
                    var isDeleted = task.Deleted.GetValueOrDefault();

                    Log(Logger.Level.Debug, "Synchronize", "Updated message: " +
                        task.Id + " due: " + task.Due + " updated: " + task.Updated + " is deleted: " + isDeleted);

                    // Converted to UTC so it compares with the UTC stamps kept in the ignore set
                    // and the stored last-modified value.
                    var thisUpdated = DateTime.Parse(task.Updated).ToUniversalTime();

                    bool isIgnored = false;

                    // If we are destination, and the field is deleted, we cannot distinguish between
                    // SyncId updates or User Deletes.
                    if (!isDeleted)
                    {
                        // A non-deleted task whose ignore-set entry matches its updated date was
                        // written by this synchronizer itself, so the entry is consumed once and the
                        // change is not queued back, which would loop.
                        var ignoredDate = Synchronizer.Agent.IgnoreSet.GetIgnoredUpdatedDate(task.Id);

                        if (ignoredDate.HasValue)
                        {
                            Synchronizer.Agent.IgnoreSet.RemoveIgnoredUpdatedDate(task.Id);
                            // The entry is removed whether or not it matches. Only an update no
                            // later than the recorded stamp is skipped: with 10:00:05 recorded, an
                            // update at 10:00:05 is ignored, while one at 10:02:00 is a later user
                            // edit and is queued.
                            if (thisUpdated <= ignoredDate.Value)
                            {
                                Log(Logger.Level.Debug, "Synchronize", "Ignoring synchronizer update.");
                                isIgnored = true;
                            }
                        }
                    }

                    if(!isIgnored)
                    {
                        // Insert new task item
                        Synchronizer.Agent.EnqueueTaskItem(Synchronizer.User, _taskGroupId, task.Id, isDeleted ? MessageAction.Removed : MessageAction.Modified);
                    }

                    // Advances for ignored tasks too, so they are not fetched again next time.
                    if (thisUpdated > date)
                        date = thisUpdated;
                }
            }

            // Persisted only when some task moved the stamp forward.
            if(date != lastModified)
                Synchronizer.User.SetMessageLastModified(typeof(ITaskMessage), date);

            Log(Logger.Level.Debug, "Synchronize", "Ended synchronization.");
        }
        
        /// <summary>
        /// Loads the full task for a queued work item and wraps it in a task message context.
        /// </summary>
        public IMessageHandle OpenMessage(GoogleMessageWorkItem workItem)
        {
            var task = _tasks.Execute(svc => svc.Tasks.Get(_taskGroupId, workItem.Id).Fetch());
            var msgCtx = new TaskMessageContext(workItem, task);
            return msgCtx.GetInterface();
        }

        /// <summary>
        /// Copies available message fields onto the Google task. Title and notes change only when
        /// present, but Due is always rewritten and Status is always derived from Completed at the
        /// end.
        /// </summary>
        public void UpdateTask(ITaskMessage message, GoogleTask task)
        {
            if(Field.IsAvailable(message.Subject))
            {
                task.Title = message.Subject.Value.String;
            }

            if(Field.IsAvailable(message.Body))
            {
                task.Notes = message.Body.Value.String;
            }

            if(Field.IsAvailable(message.Categories))
            {
                // Not supported by GoogleTasks.
            }

            if(Field.IsAvailable(message.Sensitivity))
            {
                // Not supported by Google Tasks.
            }

            // MinValue marks a missing Start; End is read but does not affect the task.
            var start = DateTime.MinValue;
            var end = DateTime.MinValue;

            if(Field.IsAvailable(message.Start))
                start = message.Start.Value.DateTime;

            if (Field.IsAvailable(message.End))
                end = message.End.Value.DateTime;

            // Google tasks does not support a duration.
            if (start != DateTime.MinValue)
                task.Due = new System.DateTime(start.Year, start.Month, start.Day, 0, 0, 0, System.DateTimeKind.Utc).ToString("o");
            else
                task.Due = null;

            bool noAlarm = Synchronizer.User.SuperOfficeSIXSettings.NoSuperOfficeAlarm;
            if (!noAlarm)
            {
                if (Field.IsAvailable(message.ReminderSet))
                {
                    // Timespan for a reminder is not supported by Google Tasks.
                }
            }

            // Timespan for a reminder is not supported by Google Tasks.
            if (!noAlarm && Field.IsAvailable(message.ReminderMinutesBeforeStart))
            {
            }

            if (Field.IsAvailable(message.ContactId))
            {
                // Not supported here.
            }

            if (Field.IsAvailable(message.PersonId))
            {
                // Not supported here either, this links
                // events to actual planned job.
            }

            if(Field.IsAvailable(message.Completed))
            {
                // The completion stamp reuses the due value just set; with no start, the task's own
                // completion stamp is kept, or the current time is used for a new one.
                task.Completed = message.Completed.Value.Bool ? (task.Due ?? task.Completed ?? DateTime.UtcNow.ToString("o")) : null;
            }

            // Any non-empty completion stamp yields "completed", otherwise "needsAction", so
            // Status never disagrees with Completed.
            task.Status = string.IsNullOrEmpty(task.Completed) ? "needsAction" : "completed";
        }

        /// <summary>
        /// Returns Retry rather than Success when task sync is disabled. Each branch logs and
        /// answers Error or Retry instead of letting exceptions escape.
        /// </summary>
        public MessageProcessingResult HandleMessage(ITaskMessage message, string messageId, MessageAction action)
        {
            if (!Synchronizer.User.SynchronizeTask)
                return MessageProcessingResult.Retry;

            switch (action)
            {
                case MessageAction.Added:
                    {
                        try
                        {
                            var task = new GoogleTask();
                            UpdateTask(message, task);

                            // The inserted task comes back with the id and updated stamp the
                            // service assigned; both are needed just below.
                            var op = _tasks.Execute(svc => svc.Tasks.Insert(task, _taskGroupId).Fetch());

                            // Assign new external id
                            message.ExternalId.Value = new DataValue(typeof(IMessageId), new GoogleMessageId(op.Id, null));

                            // Add this change to the ignore set, to prevent update loops.
                            Synchronizer.Agent.IgnoreSet.Add(op.Id, DateTime.Parse(op.Updated).ToUniversalTime());
                        }
                        catch (System.Exception ex)
                        {
                            Log(Logger.Level.Error, "HandleTask", "Unable to add task: " + ex.ToString());
                            return MessageProcessingResult.Error;
                        }

                        return MessageProcessingResult.Success;
                    }
                case MessageAction.Modified:
                    {
                        try
                        {
                            // An empty id answers Retry here, while the Removed branch answers
                            // Error for the same case.
                            if(string.IsNullOrEmpty(messageId))
                            {
                                Log(Logger.Level.Error, "HandleTask", "External id is empty: " + messageId);
                                return MessageProcessingResult.Retry;
                            }

                            // Get existing task.
                            var task = _tasks.Execute(svc => svc.Tasks.Get(_taskGroupId, messageId).Fetch());

                            if(task == null)
                            {
                                Log(Logger.Level.Error, "HandleTask", "Unable to locate task: " + messageId);
                                return MessageProcessingResult.Error;
                            }

                            UpdateTask(message, task);

                            task = _tasks.Execute(svc => svc.Tasks.Update(task, _taskGroupId, task.Id).Fetch());

                            if(task == null)
                            {
                                Log(Logger.Level.Error, "HandleTask", "Unable to update task: " + messageId);
                                return MessageProcessingResult.Error;
                            }

                            // The stamp comes from the update response, so Synchronize skips this
                            // change unless a later edit follows.
                            Synchronizer.Agent.IgnoreSet.Add(task.Id, DateTime.Parse(task.Updated).ToUniversalTime());
                        }
                        catch(System.Exception ex)
                        {
                            Log(Logger.Level.Error, "HandleTask", "Unable to modify task: " + ex.ToString());
                            return MessageProcessingResult.Error;
                        }

                        return MessageProcessingResult.Success;
                    }
                case MessageAction.Removed:
                    {
                        if(string.IsNullOrEmpty(messageId))
                        {
                            Log(Logger.Level.Error, "HandleTask", "No external id given.");
                            return MessageProcessingResult.Error;
                        }

                        try
                        {
                            // Fetched first to confirm the task exists; a null result answers
                            // Retry.
                            var task = _tasks.Execute(svc => svc.Tasks.Get(_taskGroupId, messageId).Fetch());

                            if(task == null)
                            {
                                Log(Logger.Level.Error, "HandleTask", "Unable to locate task");
                                return MessageProcessingResult.Retry;
                            }

                            // No ignore-set entry is recorded; deleted tasks are reported as
                            // Removed by Synchronize regardless.
                            var d = _tasks.Execute(svc => svc.Tasks.Delete(_taskGroupId, task.Id).Fetch());

                            Log(Logger.Level.Debug, "HandleTask", "Deleted task: " + d);
                        }
                        catch(System.Exception ex)
                        {
                            Log(Logger.Level.Error, "HandleTask", "Unable to delete task: " + ex.ToString());
                            return MessageProcessingResult.Error;
                        }

                        return MessageProcessingResult.Success;
                    }
            }
            // Any action other than Added, Modified or Removed answers Retry.
            return MessageProcessingResult.Retry;
        }
    }
}
