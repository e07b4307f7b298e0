/*
 * Base for the Lotus Notes contexts: subclasses build a typed proxy in GetInterface and store it
 * in connectorMessage, which the Message property exposes.
 */
using System;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Lotus.Notes.Messages
{
    public abstract class LotusNotesMessageContext : MessageContext, IMessageHandle
    {
        protected IMessage connectorMessage;

        public abstract IMessageHandle GetInterface();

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

        /// <summary>
        /// A getter that throws is swallowed here, and null is returned instead of a DataValue.
        /// </summary>
        protected override IDataValue FieldGet<TField>(FieldGetter<TField> fieldGetter)
        {
            try
            {
                var result = new DataValue(0);
                result.SetValueStrong(fieldGetter());
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public virtual void CloseMessage()
        {
        }
    }
}
