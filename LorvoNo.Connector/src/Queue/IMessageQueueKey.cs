/*
 * Queue key tied to a data agent, with a separate find-item equality check.
 */
using System;

namespace LorvoNo.Connector.Queue
{
	public interface IMessageQueueKey
		:IEquatable<IMessageQueueKey>
	{
		IDataAgent Agent { get; }
		bool EqualsFindItem(IMessageQueueKey other);
	}
}
