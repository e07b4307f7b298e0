/*
 * Base class for the Google message contexts. It holds the connector message proxy behind Message
 * and overrides FieldGet, so that each registered getter's result is wrapped in a DataValue typed
 * by the field.
 */
using System;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using Google.Apis.Http;

namespace LorvoNo.Connector.Google.Messages
{
	public abstract class GoogleMessageContext : MessageContext, IMessageHandle
	{
		protected IMessage connectorMessage;

		public IMessage Message { get { return this.connectorMessage; } set { this.connectorMessage = value; } }

		// Register fields for reading in Initialize()

		public GoogleMessageContext() : base()
		{
		}

        protected override IDataValue FieldGet<TField>(FieldGetter<TField> fieldGetter)
        {
            try
            {
                var output = new DataValue(typeof(TField), null);
                output.SetValueStrong(fieldGetter());

                return output;
            }
            catch (Exception)
            {
                // Any exception from the getter, such as a missing nested value, yields null
                // instead of propagating.
                return null;
            }
        }

        public abstract IMessageHandle GetInterface();

        public virtual void CloseMessage() { }
    }
}
