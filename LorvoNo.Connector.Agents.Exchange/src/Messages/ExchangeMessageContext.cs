/*
 * Base for the Exchange message contexts: it holds the Exchange item and the connector message
 * built from it, reads registered fields through FieldGet, and releases the item in CloseMessage.
 */
using System;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Agents.Exchange.Messages
{

    /// <summary>
    /// An interface used in Exchange Connector. (template) Basic for all
    /// message context in exchange connector
    /// </summary>
    public abstract class ExchangeMessageContext:MessageContext, IMessageHandle
    {
        protected IExchangeMessage exchangeMessage;
        /// <summary>
        /// Set by each subclass's GetInterface and exposed through Message.
        /// </summary>
        protected IMessage connectorMessage;

        

        public IExchangeMessage ExchangeMessage
        {
            get
            {
                return exchangeMessage;
            }

            set
            {
                exchangeMessage = value;
            }
        }

        public IMessage Message
        {
            get
            {
                return connectorMessage;
            }

            set
            {
                connectorMessage = value;
            }
        }

        public ExchangeMessageContext(IExchangeMessage exchangeMessage)
        {
            this.exchangeMessage = exchangeMessage;
        }

        /// <summary>
        /// A failing getter yields a null value instead of an exception, so one unreadable field
        /// does not stop the rest; backend and null-reference errors are silent, and anything else
        /// is logged as a warning.
        /// </summary>
        protected override IDataValue FieldGet<TField>(FieldGetter<TField> fieldGetter)
        {
            try
            {
                DataValue value = new DataValue(0);
                value.SetValueStrong<TField>(fieldGetter());
                return value;
            }
            catch (BackendException)
            {
                return null;
            }
            catch (NullReferenceException)
            {
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(Logger.Level.Warning, "Unable to load field: " + fieldGetter + " error: " + ex.ToString());
                return null;
            }
        }

        public virtual void CloseMessage()
        {
            // Disposes the item once and clears the reference, so a second call does nothing.
            if(exchangeMessage != null)
            {
                exchangeMessage.Dispose();
                exchangeMessage = null;
            }
        }
    }
}
