/*
 * Exposes a task appointment as a task message by registering named field sources on the base
 * context. GetInterface wraps the context in the ITaskMessage proxy taken from the message
 * descriptor.
 */
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.Backend;
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Agents.SuperOffice.Messages
{
    public class TaskMessageContext : AppointmentMessageContextBase
    {
        protected Syncsotask syncsoTask = null;
        public TaskMessageContext(DataAgent agent, Appointment msg, UserState user) : base(agent, msg, user)
        {
            Initialize(msg);
        }

        /// <summary>
        /// GetExternalId uses the supplied sync row instead of a database lookup.
        /// </summary>
        public TaskMessageContext(DataAgent agent, Appointment msg, UserState user, Syncsotask syncsoTask) 
            : base(agent, msg, user)
        {
            this.syncsoTask = syncsoTask;
            Initialize(msg);
        }

        public void Initialize(Appointment msg)
        {
            RegisterFieldSource<string>("ExternalId", GetExternalId, SetExternalId);
            // Completed is true only when Status equals AppointmentStatus.Completed; a null status
            // reads as 0.
            RegisterFieldSource<bool>("Completed", () => { return (message.Status.GetValueOrDefault() == (short)AppointmentStatus.Completed); });
            RegisterFieldSource<DateTime>("CompletedDate", () => {
                // A Done value of 0 means not done and yields DateTime.MinValue.
                return (message.Done != 0) ? SuperOfficeTools.ToDateTime(message.Done) : DateTime.MinValue;
            });
            RegisterFieldSource<string>("Categories", GetCategories);
        }

        public void GetExternalId(out IDataValue value)
        {
            // Without a supplied sync row it looks up the one for this user and appointment; when
            // no row exists the value is null.
            var syncsoTask = this.syncsoTask ?? agent.Provider.Catalog.Syncsotask.SelectAppointment(user.UserId, message.AppointmentId);
            if (syncsoTask != null)
                value = new DataValue(typeof(IMessageId), new MessageId(syncsoTask.ExternalId, syncsoTask.ExternalInstanceId));
            else value = null;

        }

        public void SetExternalId(IDataValue value)
        {
            var messageId = value.GetValue<IMessageId>();
            user.UpdateTask(agent.Provider, message, messageId, null);
        }

        public string GetCategories()
        {
            // When CategoryTaskUseSO is off, the configured TaskCategory is returned for every
            // task, or an empty string if it is null. Otherwise the result is the name of the task
            // type with id TaskIdx, or empty if none is found.
            if (!user.Config.ExternalSettings.CategoryTaskUseSO)
                return user.Config.ExternalSettings.TaskCategory ?? string.Empty;


            if (message == null) return String.Empty;

            var so = agent.Provider.Catalog.Task.SelectTask(message.TaskIdx);
            if (so != null)
            {
                return so.Name;
            }
            else
            {
                return String.Empty;
            }
        }

        protected MessageDescriptor descriptor = MessageDescriptors.GetDescriptor(typeof(ITaskMessage));
        public ITaskMessage GetInterface()
        {
            return descriptor.MessageProxy.CreateInstance(this) as ITaskMessage;
        }
    }
}
