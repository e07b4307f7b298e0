/*
 * Keeps a per-agent item count for one status list, updated with Interlocked operations. The
 * counters map is a sorted per-agent dictionary that creates a zero counter the first time any
 * agent is touched, including by a read.
 */
using System.Collections.Generic;
using System.Threading;

namespace LorvoNo.Connector.Queue
{
	public class MessageQueueAgentCounter
	{
		private int count;

		public int Count { get { return this.count; } set { Interlocked.Exchange(ref this.count,value); } }

		public void Increment()
		{
			Interlocked.Increment(ref this.count);
		}

		public void Decrement()
		{
			Interlocked.Decrement(ref this.count);
		}
	}

	public class MessageQueueAgentCounters : MessageQueueAgentDictionary<MessageQueueAgentCounter>
	{
		public int this[IDataAgent key]
		{ 
			get
			{ 
				// GetCounter adds a counter for an unseen agent, so even reading a count inserts
				// an entry with the value 0.
				return this.GetCounter(key).Count;
			} 
		}

		protected MessageQueueAgentCounter GetCounter(IDataAgent key) 
		{
			MessageQueueAgentCounter counter = null;
			if(this.agents.TryGetValue(key, out counter))
			{
				return counter;
			}

			counter = new MessageQueueAgentCounter();
			this.agents[key] = counter;

			return counter;
		}

		public void Increment(IDataAgent key)
		{
			GetCounter(key).Increment();
		}

		public void Decrement(IDataAgent key)
		{
			GetCounter(key).Decrement();
		}
	}
}
