// Stand-in for the old Google Tasks v1 client (Google.Apis.Tasks.v1 beta) and the tasks server: task lists
// and tasks of each account kept in tasks.json of the account's store folder (see StandIn.cs). A new account
// has one list (also reached as "@default"). Deleted tasks stay with Deleted = true and are
// listed when ShowDeleted is asked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Google.Apis.Authentication;
using Google.Apis.Requests;
using Google.Apis.Tasks.v1.Data;
using Google.Apis.Util;
using Task = Google.Apis.Tasks.v1.Data.Task;

namespace Google.Apis.Tasks.v1.Data
{
    public class Task
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Notes { get; set; }
        public string Due { get; set; }
        public string Completed { get; set; }
        public string Status { get; set; }
        public string Updated { get; set; }
        public bool? Deleted { get; set; }
    }

    public class Tasks
    {
        public IList<Task> Items { get; set; }
    }

    /// <summary>
    /// Only the id is kept: the Tasks API's task list also has a title and an updated time, so a
    /// list read here never has a name.
    /// </summary>
    public class TaskList
    {
        public string Id { get; set; }
    }

    public class TaskLists
    {
        public IList<TaskList> Items { get; set; }
    }
}

namespace Google.Apis.Tasks.v1
{
    public class TasksService : IRequestProvider
    {
        public enum Scopes
        {
            [StringValue("https://www.googleapis.com/auth/tasks")]
            Tasks,
            [StringValue("https://www.googleapis.com/auth/tasks.readonly")]
            TasksReadonly,
        }

        public TasksService(IAuthenticator authenticator)
        {
            Tasklists = new TasklistsResource(authenticator);
            Tasks = new TasksResource(authenticator);
        }

        public TasklistsResource Tasklists { get; private set; }
        public TasksResource Tasks { get; private set; }
    }

    public class TasklistsResource
    {
        readonly IAuthenticator _auth;
        internal TasklistsResource(IAuthenticator auth) { _auth = auth; }

        public ServiceRequest<TaskLists> List()
        {
            return new ServiceRequest<TaskLists>(_auth, account => TaskStore.Use(account, false, store => new TaskLists
            {
                Items = store.Lists.Select(l => new TaskList { Id = l.Id }).ToList()
            }));
        }
    }

    public class TasksResource
    {
        readonly IAuthenticator _auth;
        internal TasksResource(IAuthenticator auth) { _auth = auth; }

        public ServiceRequest<Task> Get(string tasklist, string task)
        {
            return new ServiceRequest<Task>(_auth, account => TaskStore.Use(account, false, store => StandIn.Copy(store.Find(tasklist).Find(task))));
        }

        public ListRequest List(string tasklist)
        {
            return new ListRequest(_auth, tasklist);
        }

        public ServiceRequest<Task> Insert(Task body, string tasklist)
        {
            return new ServiceRequest<Task>(_auth, account => TaskStore.Use(account, true, store =>
            {
                var list = store.Find(tasklist);
                var item = TaskStore.In(body, null);
                item.Id = StandIn.NewId();
                item.Deleted = null;
                // The new task always goes at the end of the list; the Tasks API's parent and
                // previous options for placing it are not offered here.
                list.Items.Add(item);
                return StandIn.Copy(item);
            }));
        }

        public ServiceRequest<Task> Update(Task body, string tasklist, string task)
        {
            return new ServiceRequest<Task>(_auth, account => TaskStore.Use(account, true, store =>
            {
                var list = store.Find(tasklist);
                var old = list.Find(task);
                var item = TaskStore.In(body, old);
                item.Id = old.Id;
                item.Deleted = old.Deleted;
                list.Items[list.Items.IndexOf(old)] = item;
                return StandIn.Copy(item);
            }));
        }

        /// <summary>Marks the task deleted; a task already deleted stays as it is.</summary>
        public ServiceRequest<string> Delete(string tasklist, string task)
        {
            return new ServiceRequest<string>(_auth, account => TaskStore.Use(account, true, store =>
            {
                var item = store.Find(tasklist).Find(task);
                if (item.Deleted != true)
                {
                    item.Deleted = true;
                    item.Updated = StandIn.Stamp(DateTime.UtcNow);
                }
                return string.Empty;
            }));
        }

        /// <summary>
        /// Of the Tasks API's list options only these four exist; there is no max results, page
        /// token, show completed or show hidden, and every matching task comes back in one answer.
        /// </summary>
        public class ListRequest : ServiceRequest<Data.Tasks>
        {
            internal ListRequest(IAuthenticator auth, string tasklist) : base(auth)
            {
                Run = account => TaskStore.Use(account, false, store =>
                {
                    var dueMin = StandIn.Utc(DueMin);
                    var dueMax = StandIn.Utc(DueMax);
                    var updatedMin = StandIn.Utc(UpdatedMin);
                    var items = store.Find(tasklist).Items
                        .Where(t => ShowDeleted == true || t.Deleted != true)
                        .Where(t => !dueMin.HasValue || StandIn.Utc(t.Due) >= dueMin.Value)
                        .Where(t => !dueMax.HasValue || StandIn.Utc(t.Due) <= dueMax.Value)
                        .Where(t => !updatedMin.HasValue || StandIn.Utc(t.Updated) >= updatedMin.Value);
                    return new Data.Tasks { Items = items.Select(StandIn.Copy).ToList() };
                });
            }

            public bool? ShowDeleted { get; set; }
            public string DueMin { get; set; }
            public string DueMax { get; set; }
            public string UpdatedMin { get; set; }
        }
    }

    internal class TaskStore : IStoreFile
    {
        public List<StoredTaskList> Lists = new List<StoredTaskList>();

        public bool Init(string account)
        {
            if (Lists.Count > 0) return false;
            Lists.Add(new StoredTaskList { Id = StandIn.NewId() });
            return true;
        }

        public static R Use<R>(string account, bool write, Func<TaskStore, R> work)
        {
            return StandIn.Use(account, "tasks", write, work);
        }

        public StoredTaskList Find(string tasklist)
        {
            var list = tasklist == "@default" ? Lists.FirstOrDefault() : Lists.FirstOrDefault(l => l.Id == tasklist);
            StandIn.Require(list != null, HttpStatusCode.NotFound, "Not Found");
            return list;
        }

        /// <summary>The stored form of a written task: due as a date, completion kept in step with the status.</summary>
        public static Task In(Task body, Task old)
        {
            StandIn.Require(body != null, HttpStatusCode.BadRequest, "Invalid Value");
            var item = StandIn.Copy(body);
            var due = StandIn.Utc(item.Due);
            item.Due = due.HasValue ? StandIn.Stamp(due.Value.Date) : null;
            if (item.Status == "completed" || item.Status == null && item.Completed != null)
            {
                item.Status = "completed";
                var completed = StandIn.Utc(item.Completed) ?? StandIn.Utc(old == null ? null : old.Completed) ?? DateTime.UtcNow;
                item.Completed = StandIn.Stamp(completed);
            }
            else
            {
                item.Status = "needsAction";
                item.Completed = null;
            }
            item.Updated = StandIn.Stamp(DateTime.UtcNow);
            return item;
        }
    }

    internal class StoredTaskList
    {
        public string Id;
        public List<Task> Items = new List<Task>();

        public Task Find(string task)
        {
            var item = Items.FirstOrDefault(t => t.Id == task);
            StandIn.Require(item != null, HttpStatusCode.NotFound, "Not Found");
            return item;
        }
    }
}
