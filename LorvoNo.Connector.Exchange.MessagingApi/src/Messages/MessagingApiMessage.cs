/*
 * Wraps a messaging-API Message and the user session it came from behind the IExchangeMessage
 * interface, with subclasses supplying MessageId, Save and Create. Id, ChangeKey and SourceKey
 * convert the message's raw keys through IdConverter, while ChangeId depends on the session's
 * provider type. Activate is the factory that picks a concrete wrapper for a requested interface
 * type. Dispose releases the wrapped message, after which members that read _message cannot be
 * used.
 */
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using LorvoNo.Connector.Exchange.Interface;

namespace LorvoNo.Connector.Exchange.MessagingApi.Messages
{
    public abstract class MessagingApiMessage : IExchangeMessage, IDisposable
    {
        protected Message _message;
        protected MessagingApiUserSession _user;

        /// <summary>
        /// Keyed by the exact interface requested from Activate; appointments and appointment
        /// exceptions share one wrapper class.
        /// </summary>
        private static readonly IDictionary<Type, Type> _mappedTypes = new Dictionary<Type, Type>
        {
            { typeof(IExchangeAppointment), typeof(MessagingApiAppointment) },
            { typeof(IExchangeAppointmentException), typeof(MessagingApiAppointment) },
            { typeof(IExchangeContact), typeof(MessagingApiContact) },
            { typeof(IExchangeTask), typeof(MessagingApiTask) }
        };

        public abstract IMessageId MessageId { get; }

        public abstract void Save();
        public abstract void Create();

        public Message Message
        {
            get { return _message; }
        }

        public ExchangeId Id
        {
            get { return IdConverter.ToExchangeId(_message.GetEntryId()); }
        }

        public virtual ExchangeChangeId ChangeId
        {
            get
            {
                // Exchange providers use the change key as the change id; any other provider falls
                // back to the message's last-modified value.
                if(((MessagingApiSession)_user.Session).ProviderType == ProviderType.Exchange)
                    return new ExchangeChangeId(ChangeKey);
                else
                    return new ExchangeChangeId(_message.GetLastModified(false));
            }
        }

        public ExchangeId ChangeKey
        {
            get { return IdConverter.ToExchangeId(_message.GetChangeKey()); }
        }

        public ExchangeId SourceKey
        {
            get { return IdConverter.ToExchangeId(_message.GetSourceKey()); }
        }

        public void SetCustomField(string fieldName, int value)
        {
            _message.SetCustomProperty(fieldName, value);
        }

        public int GetCustomField(string fieldName)
        {
            return _message.GetCustomProperty(fieldName);
        }

        public virtual void Dispose()
        {
            // The null check and reset make a second Dispose call do nothing.
            if (_message != null)
            {
                _message.Dispose();
                _message = null;
            }
        }

        public MessagingApiMessage(MessagingApiUserSession user, Message message)
        {
            _user = user;
            _message = message;
        }

        public static TMessage Activate<TMessage>(MessagingApiUserSession user, Message message)
            where TMessage : IExchangeMessage
        {
            Type messageType = typeof(TMessage);
            Type outlookMessageType;

            // Lookup is by exact type, so an interface that is not a key here, even one derived
            // from a mapped one, reaches the throw below.
            if(_mappedTypes.TryGetValue(messageType, out outlookMessageType))
                return (TMessage)Activator.CreateInstance(outlookMessageType, user, message);

            throw new ArgumentException("Unable to locate message of type: " + typeof(TMessage).Name);
        }
    }
}
