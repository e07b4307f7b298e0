/*
 * Immutable pairing of a message interface with the proxy type built for it, as created by
 * MessageDescriptors.
 */
using CalbeNia.Aspect;
using System;

namespace LorvoNo.Connector.Messages
{
	public class MessageDescriptor
	{
		private Type messageInterface;
		private AspectType messageProxy;

		public Type MessageInterface
		{
			get { return messageInterface; }
		}

		public AspectType MessageProxy
		{
			get { return messageProxy; }
		}

		public MessageDescriptor(Type messageInterface,AspectType messageProxy)
		{
			this.messageInterface = messageInterface;
			this.messageProxy = messageProxy;
		}
	}
}
