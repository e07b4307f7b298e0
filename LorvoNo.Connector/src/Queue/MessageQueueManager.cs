/*
 * Holds one status list of work items as a linked list of keyed entries, together with per-agent
 * counts for that list. Enqueue reuses the item's existing entry node and stamps the list's status
 * onto the item, Dequeue takes from the head, and RemoveItem unlinks an entry from the middle.
 * Each of these keeps the agent counters in step with the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorvoNo.Connector.Queue
{
	public class MessageQueueManager
	{
		/// <summary>
		/// It holds each entry's QueueNode. A node can be linked into only one list, so an item
		/// must leave its old list before it can be enqueued in another.
		/// </summary>
		private LinkedList<MessageQueueKeyedEntry> queue = new LinkedList<MessageQueueKeyedEntry>();
		private MessageQueueAgentCounters counters = new MessageQueueAgentCounters();

		private MessageStatus type;
		#region public MessageStatus Type { get; set; }
		public MessageStatus Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}
		#endregion
		#region public int Count { get; }
		public int Count
		{
			get
			{
				return this.queue.Count;
			}
		}
		#endregion

		public MessageQueueManager(MessageStatus type)
		{
			this.type = type;
		}

		public void Enqueue(IMessageWorkItem workItem)
		{
			// The entry is created only the first time an item is enqueued. Later moves reuse the
			// same entry and nodes, so the search-map link stays valid.
			MessageQueueKeyedEntry entry = workItem.KeyedEntry;
			if(entry == null)
			{
				entry = new MessageQueueKeyedEntry(workItem.Key, workItem);
			}
			
			this.queue.AddLast(entry.QueueNode);
			workItem.KeyedEntry = entry;
			// Entering a list is what sets the item's status. Callers rely on this to keep Status
			// matched to the list that holds the item.
			workItem.Status = this.type;

			this.counters.Increment(workItem.Source);
		}

		public IMessageWorkItem Dequeue()
		{
			if(queue.Count < 1)
			{
				return null;
			}

			// Removes only from the head of the list. The item's Status is left unchanged until
			// the caller moves it into another list.
			MessageQueueKeyedEntry entry = queue.First.Value;
			queue.RemoveFirst();

			counters.Decrement(entry.Value.Source);

			return entry.Value;
		}

		public void RemoveItem(IMessageWorkItem workItem)
		{
			// Only a node that is linked into this list is removed, and only then is the agent
			// counter decremented.
			if(workItem.KeyedEntry.QueueNode.List == this.queue)
			{
				this.queue.Remove(workItem.KeyedEntry.QueueNode);
				this.counters.Decrement(workItem.Source);
			}
		}

		public IEnumerable<MessageQueueKeyedEntry> GetItems()
		{
			foreach(MessageQueueKeyedEntry entry in queue)
			{
				yield return entry;
			}
		}

		public int QueueCountForAgent(IDataAgent agent)
		{
			// Reading the count for an unseen agent adds a zero counter for that agent.
			return this.counters[agent]; 
		}
	}

	/// <summary>
	/// A plain pair of previous and next values of any type, holding no linking logic of its own.
	/// </summary>
	public struct MessageQueueNode<TNode>
	{
		TNode previous;
		TNode next;

		public TNode Previous
		{
			get
			{
				return this.previous;
			}
			set
			{
				this.previous = value;
			}
		}

		public TNode Next
		{
			get
			{
				return this.next;
			}
			set
			{
				this.next = value;
			}
		}
	}
}
