using System;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Messages;

namespace LorvoNo.Connector.Exchange.MessagingApi.Messages
{
    /// <summary>
    /// Extends ExchangeTask so it's only Messaging API responsibility.
    /// </summary>
    public class MessagingApiTask : MessagingApiMessage, IExchangeTask
    {
        /// <summary>
        /// The constructor only accepts a TaskMessage, so this cast holds as long as _message is
        /// not replaced with another message type.
        /// </summary>
        protected TaskMessage Task => (TaskMessage) _message;

        /// <summary>Id of message stored in Exchange.</summary>
        public override IMessageId MessageId => _user.Session.Resolver.Resolve(_user, FolderType.Task, this);

        /// <summary>
        /// Tell Exchange to skip the reminder.
        /// </summary>
        public bool SkipReminder { get; set; }

        /// <summary>
        /// Specifies whether the task is recurring.
        /// </summary>
        public bool IsRecurring
        {
            get { return Task.GetIsRecurring(false); }
            set { Task.SetIsRecurring(value); }
        }

        /// <summary>
        /// External Id (UInt32).
        /// </summary>
        public int ExternalId
        {
            get { return Task.GetExternalId(); }
            set { Task.SetExternalId(value);}
        }

        /// <summary>
        /// Body of the task. (2kb)
        /// </summary>
        public string Body
        {
            get { return Task.GetBody(); }
            set {
                // The limit is checked against the body already stored, not the new value. A short
                // current body lets a longer value through; a current body over 2045 characters
                // blocks every update.
                var size = Task.GetBodyLength();
                if (size > 2045)
                {
                    Logger.Log(Logger.Level.Warning, "UpdateTask", $"Not setting body of Task, current body larger than {size} characters");
                    // The new value is dropped with only a warning, so callers get no error when
                    // the body stays unchanged.
                    return;
                }

                Task.SetBody(value);
            }
        }

        /// <summary>
        /// Specifies task subject.
        /// </summary>
        public string Subject
        {
            get { return Task.GetSubject(); }
            set { Task.SetSubject(value); }
        }

        /// <summary>
        /// Task categories.
        /// </summary>
        public string[] Categories
        {
            get { return Task.GetCategories(); }
            set { Task.SetCategories(value); }
        }

        /// <summary>
        /// Task contacts.
        /// </summary>
        public string[] Contacts => Task.GetContacts();

        /// <summary>
        /// Contact link entry.
        /// </summary>
        public byte[] ContactLinkEntry => Task.GetContactLinkEntry();

        /// <summary>
        /// Retrieves contact link name.
        /// </summary>
        public string ContactLinkName => Task.GetContactLinkName();

        /// <summary>
        /// Task start.
        /// </summary>
        public DateTime Start
        {
            get { return Task.GetStart(); }
            set { Task.SetStart(value); }
        }

        /// <summary>
        /// Task end.
        /// </summary>
        public DateTime End
        {
            get { return Task.GetEnd(); }
            set { Task.SetEnd(value); }
        }

        /// <summary>
        /// Specifies whether the reminder is set.
        /// </summary>
        public bool ReminderSet
        {
            get { return Task.GetReminderSet(); }
            set { Task.SetReminderSet(value); }
        }

        /// <summary>
        /// Specifies when Exchange will display task subject with red bar.
        /// </summary>
        public DateTime ReminderSignalTime
        {
            get { return Task.GetReminderSignalTime(); }
            set { Task.SetReminderSignalTime(value); }
        }

        /// <summary>
        /// Specifies reminder time.
        /// </summary>
        public DateTime ReminderTime
        {
            get { return Task.GetReminderTime(); }
            set { Task.SetReminderTime(value); }
        }

        /// <summary>
        /// Reminder time in minutes before the start of the task.
        /// </summary>
        public int ReminderMinutesBeforeStart
        {
            get { return Task.GetReminderMinutesBeforeStart(); }
            set { Task.SetReminderMinutesBeforeStart(value); }
        }

        /// <summary>
        /// This is a UInt32 value.
        /// Specifies the task sensitivity.
        /// </summary>
        public int Sensitivity
        {
            get { return Task.GetSensitivity(); }
            set { Task.SetSensitivity(value); }
        }

        /// <summary>
        /// Specifies whether the task is completed.
        /// </summary>
        public bool Completed
        {
            get { return Task.GetTaskComplete(); }
            set
            {
                
                // Status, complete flag and percentage are always written together so the three
                // never disagree.
                if (value) // task completed
                {
                    Task.SetTaskStatus(2); //Complete
                    Task.SetTaskComplete(true); //Completed
                    // Percent complete is a fraction, so 1 means 100%.
                    Task.SetPercentComplete(1); //100%
                }
                else // task not started
                {
                    // Clearing completion always resets to not started, so an earlier partial
                    // percentage such as 0.5 becomes 0.
                    Task.SetTaskStatus(0); //not started
                    Task.SetTaskComplete(false); //Not completed
                    Task.SetPercentComplete(0); //0%
                }
            }
        }

        public MessagingApiTask(MessagingApiUserSession user, TaskMessage message) : base(user, message)
        {
        }

        /// <summary>
        /// Creates a new task item.
        /// </summary>
        public override void Create()
        {
            // Create only sets properties on the item; nothing is stored until Save is called.
            Task.SetIsRecurring(false);
            Task.SetMessageFlags(1); //Read
        }

        /// <summary>
        /// Saves the task.
        /// </summary>
        public override void Save()
        {
            Task.Save();
        }
    }
}
