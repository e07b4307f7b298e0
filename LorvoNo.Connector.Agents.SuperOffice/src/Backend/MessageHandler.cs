using System;
using System.Collections.Generic;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Agents.SuperOffice.Backend.Handlers;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Plumbing;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
    /// <summary>
    /// Base for the handlers of one message type, giving them the agent, the provider and the
    /// owning processor.
    /// </summary>
    public abstract class MessageHandler<TMessage> : IMessageHandler<TMessage> where TMessage : IMessage
    {
        /// <summary>
        /// The agent which instantiated this message handler.
        /// </summary>
        protected DataAgent agent = null;

        /// <summary>
        /// Process a single message.
        /// </summary>
        /// <param name="message"></param>
        public abstract MessageProcessingResult ProcessMessage(TMessage message, MessageAction action);

        /// <summary>
        /// Agent property
        /// </summary>
        public DataAgent Agent { get { return agent; } set { agent = value; } }
        
        /// <summary>
        /// Data provider shortcut
        /// </summary>
        protected DataProvider Provider { get { return agent.Provider; } }

        /// <summary>
        /// Reference to the message processor which manages this message handler instance.
        /// </summary>
        protected MessageProcessor processor = null;

        /// <summary>
        /// Reference to the message processor which manages this message handler instance.
        /// </summary>
        protected MessageProcessor Processor { get { return processor; } }

        public MessageHandler(MessageProcessor processor, DataAgent agent)
        {
            this.agent = agent;
            this.processor = processor;
        }

        /// <summary>
        /// Insert a text block into the backend database and return the new text record.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        protected Text InsertText(string text, UserState user)
        {
            Text sotext = new Text();

            // The text is cut to 2045 characters; null becomes an empty string.
            sotext.TextValue = SafeString(text, 2045);
            sotext.Type = 4;
            // Local time is passed to the UTC conversion helper.
            sotext.Registered = SuperOfficeTools.ToUnixTimeUtc(DateTime.Now);
            sotext.RegisteredAssociateId = user.UserId;
            sotext.Seqno = 0;
            sotext.Lcid = 0;
            Provider.Catalog.Text.Insert(sotext);

            Provider.Log.Insert(sotext, user.UserId);
            return sotext;
        }

        /// <summary>
        /// Update an existing SuperOffice text record
        /// </summary>
        /// <param name="text"></param>
        /// <param name="updateLog"></param>
        /// <param name="associateId"></param>
        /// <returns></returns>
        protected bool UpdateAppointmentText(Text text, bool updateLog, int associateId)
        {
            Provider.Catalog.Text.Update(text);
            if (updateLog) 
                Provider.Log.Update(text, associateId);
            
            // Index failures are swallowed so the text update itself stands even if the free-text
            // index is not updated.
            var freeTextSearch = agent.FreeTextManager;
            if (freeTextSearch != null)
            {
                try
                {
                    // A text without owner is indexed with appointment id 0.
                    freeTextSearch.UpdateText(text.TextId, text.OwnerId.GetValueOrDefault(), text.TextValue ?? string.Empty);
                }
                catch { }
            }

            return true;
        }


        /// <summary>
        /// Delete an existing SuperOffice text record
        /// </summary>
        /// <param name="text"></param>
        /// <param name="appointmentId"></param>
        /// <param name="associateId"></param>
        /// <returns></returns>
        protected bool DeleteAppointmentText(Text text, int appointmentId, int associateId)
        {
            Provider.Catalog.Text.Delete(text.TextId);
            Provider.Log.Delete(text, associateId);

            // Index cleanup runs after the text row is deleted, and its failures are swallowed.
            var freeTextSearch = agent.FreeTextManager;
            if (freeTextSearch != null)
            {
                try
                {
                    freeTextSearch.DeleteTextReferences(text.TextId, appointmentId);
                }
                catch { }
            }

            return true;
        }

        /// <summary>
        /// Check string length and chop of extra characters if it exceeds.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected string SafeString(string value)
        {
            // The default limit is 250 characters.
            return SafeString(value, 250);
        }

        /// <summary>
        /// Check string length and chop of extra characters if it exceeds.
        /// </summary>
        protected string SafeString(string value, int length)
        {
            // Null and empty both come back as an empty string, never null.
            if (string.IsNullOrEmpty(value)) 
                return string.Empty;

            if (value.Length > length)
                return value.Substring(0, length);

            return value;
        }

    }
}
