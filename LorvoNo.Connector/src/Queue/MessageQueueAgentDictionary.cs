/*
 * Provides the per-agent dictionary base: a SortedDictionary ordered by the agent's AgentId, so
 * two agent objects with the same id share one slot. MessageQueueAgentMap layers a null-returning
 * lookup on top of it, for the per-agent search maps.
 */
using System;
using System.Collections.Generic;


namespace LorvoNo.Connector.Queue
{
	public class MessageQueueAgentDictionary<TModel> : IComparer<IDataAgent>
	{
		protected IDictionary<IDataAgent, TModel> agents;

		public MessageQueueAgentDictionary() 
		{
			this.agents = new SortedDictionary<IDataAgent, TModel>(this);
		}

		// Dictionary compare function
		public int Compare(IDataAgent x, IDataAgent y)
		{
			// The difference is clamped into the int range, so only its sign survives. For
			// example, ids 5000000000 and 1 give Int32.MaxValue, and so compare as greater.
			Int64 retval = x.AgentId - y.AgentId;

			if (retval < Int32.MinValue)
			{
				return Int32.MinValue;
			}
			else if (retval > Int32.MaxValue)
			{
				return Int32.MaxValue;
			}
			else
			{
				return (Int32) retval;
			}
		}
	}

	public class MessageQueueAgentMap : MessageQueueAgentDictionary<MessageQueueDictionary>
	{
		public MessageQueueDictionary this[IDataAgent key]
		{ 
			get
			{ 
				MessageQueueDictionary retval = null;

				if(this.agents.TryGetValue(key, out retval))
				{
					return retval;
				}

				// A missing agent yields null instead of throwing. Callers create and store a new
				// map themselves.
				return null;
			} 
			set
			{
				this.agents[key] = value;
			}
		}
	}
}
