using System;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Connector.Agents.SuperOffice.Backend.Handlers;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
    /// <summary>
    /// This class is used as a nexus for all the messages being read or processed.
    /// </summary>
    public class MessageProcessor
    {
        IMessageHandler<IAppointmentMessage> appointmentHandler = null;
        IMessageHandler<IAppointmentMessage> recurringAppointmentHandler = null;
        IMessageHandler<ITaskMessage> taskHandler = null;
        IMessageHandler<ITaskMessage> recurringTaskHandler = null;
        IMessageHandler<IContactMessage> contactHandler = null;

        DataAgent agent;

        /// <summary>
        /// Construct a new message processor
        /// </summary>
        /// <param name="agent"></param>
        public MessageProcessor(DataAgent agent)
        {
            this.agent = agent;

            InitializeHandlers();
        }

        /// <summary>
        /// One handler per kind of message; the redirect methods reuse the same instances.
        /// </summary>
        private void InitializeHandlers()
        {
            appointmentHandler = new AppointmentHandler(this, agent);
            recurringAppointmentHandler = new RecurringAppointmentHandler(this, agent);
            taskHandler = new TaskHandler(this, agent);
            recurringTaskHandler = new RecurringTaskHandler(this, agent);
            contactHandler = new ContactHandler(this, agent);
        }

        /// <summary>
        /// Pass a single message to the handler for its type.
        /// </summary>
        /// <param name="message"></param>
        public MessageProcessingResult ProcessMessage(IMessage message, MessageAction action)
        {
            // Handle task messages.
            if (message is ITaskMessage)
            {
                var task = message as ITaskMessage;
                
                // Is it a recurring task?
                if (Field.IsAvailable(task.IsRecurring) && task.IsRecurring.Value.Bool)
                {
                    // Only recurring tasks whose provider source is exactly "LotusNotes" go to the
                    // recurring handler; other recurring tasks are handled as normal tasks.
                    if (Field.IsAvailable(task.ProviderSource) && task.ProviderSource.Value.String == "LotusNotes")
                    {
                        return recurringTaskHandler.ProcessMessage(task, action);    
                    } 
                }
                
                return taskHandler.ProcessMessage(message as ITaskMessage, action);
            }
            else if (message is IAppointmentMessage)
            {
                var app = message as IAppointmentMessage;
                // Is it a recurring appointment?
                if (Field.IsAvailable(app.IsRecurring) && app.IsRecurring.Value.Bool)
                {
                   
                    return recurringAppointmentHandler.ProcessMessage(app, action);
                }

                return appointmentHandler.ProcessMessage(app, action);
            }
            else if (message is IContactMessage)
            {
                var contact = message as IContactMessage;
                return contactHandler.ProcessMessage(contact, action);
            }


            // Messages of any other type are reported as not handled, not as an error.
            return MessageProcessingResult.Skip;
        }

        /// <summary>
        /// A provider can use this method to re-direct a message processing request to another handler.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        internal MessageProcessingResult RedirectMessageAsRecurringAppointment(IAppointmentMessage message, MessageAction action)
        {
            return recurringAppointmentHandler.ProcessMessage(message, action);
        }

        /// <summary>
        /// A provider can use this method to re-direct a message processing request to another handler.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        internal MessageProcessingResult RedirectMessageAsRecurringTask(ITaskMessage message, MessageAction action)
        {
            return recurringTaskHandler.ProcessMessage(message, action);
        }

        /// <summary>
        /// A provider can use this method to re-direct a message processing request to another handler.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        internal MessageProcessingResult RedirectMessageAsNormalAppointment(IAppointmentMessage message, MessageAction action)
        {
            return appointmentHandler.ProcessMessage(message, action);
        }

        /// <summary>
        /// A provider can use this method to re-direct a message processing request to another handler.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        internal MessageProcessingResult RedirectMessageAsNormalTask(ITaskMessage message, MessageAction action)
        {
            return taskHandler.ProcessMessage(message, action);
        }
    }
}
