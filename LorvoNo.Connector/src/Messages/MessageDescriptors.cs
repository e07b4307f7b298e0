/*
 * Fixed registry that maps four message interfaces (task, user, appointment, contact) to
 * descriptors. Their proxy types are built by MessageProxy once, in the static constructor.
 */
using System;
using System.Collections.Generic;

namespace LorvoNo.Connector.Messages
{
	public static class MessageDescriptors
	{
		private static IDictionary<Type, MessageDescriptor> descriptors;
		private static MessageProxy proxy;

		/// <summary>
		/// Runs once before first use. If any proxy build throws, every later access to this class
		/// throws TypeInitializationException.
		/// </summary>
		static MessageDescriptors()
		{
			descriptors = new Dictionary<Type, MessageDescriptor>();

			proxy = new MessageProxy();

			descriptors[typeof(ITaskMessage)] = new MessageDescriptor(typeof(ITaskMessage),
				proxy.BuildMessage(typeof(ITaskMessage)));

			descriptors[typeof(IUserMessage)] = new MessageDescriptor(typeof(IUserMessage),
				proxy.BuildMessage(typeof(IUserMessage)));

			descriptors[typeof(IAppointmentMessage)] = new MessageDescriptor(typeof(IAppointmentMessage),
				proxy.BuildMessage(typeof(IAppointmentMessage)));

			descriptors[typeof(IContactMessage)] = new MessageDescriptor(typeof(IContactMessage),
				proxy.BuildMessage(typeof(IContactMessage)));
		}

		public static IEnumerable<MessageDescriptor> GetDescriptors()
		{
			foreach (MessageDescriptor descriptor in descriptors.Values)
				yield return descriptor;
		}

		/// <summary>
		/// Returns null for any interface not registered above, such as ICalendarMessage or
		/// IMessage.
		/// </summary>
		public static MessageDescriptor GetDescriptor(Type interfaceType)
		{
			MessageDescriptor descriptor = null;
			
			if (descriptors.TryGetValue(interfaceType, out descriptor))
				return descriptor;

			return null;
 		}
	}
}
