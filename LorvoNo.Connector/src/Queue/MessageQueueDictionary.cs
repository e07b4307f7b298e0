/*
 * Indexes queued work items by message key for lookup. Each item has one MessageQueueKeyedEntry
 * with two linked-list nodes, one for a status list and one for a key bucket, so the item can sit
 * in both at the same time and be unlinked from either in constant time. MessageQueueDictionary
 * maps each key to a bucket list of entries, drops the bucket once it is empty, and answers
 * FindItems by filtering one bucket with EqualsFindItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace LorvoNo.Connector.Queue
{
	public class MessageQueueKeyedEntry : IEquatable<MessageQueueKeyedEntry>
	{
		private IMessageQueueKey key;
		private IMessageWorkItem value;
		
		private LinkedListNode<MessageQueueKeyedEntry> searchNode;
		private LinkedListNode<MessageQueueKeyedEntry> queueNode;

		public IMessageQueueKey Key
		{
			get
			{
				return this.key;
			}
		}

		public IMessageWorkItem Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		public LinkedListNode<MessageQueueKeyedEntry> SearchNode
		{ 
			get
			{
				return this.searchNode;
			}
			set
			{
				this.searchNode = value;
			}
		}

		public LinkedListNode<MessageQueueKeyedEntry> QueueNode
		{
			get
			{
				return this.queueNode;
			}
			set
			{
				this.queueNode = value;
			}
		}

		public MessageQueueKeyedEntry(IMessageQueueKey key)
		{
			this.key = key;

			// Both nodes carry this entry and stay the same for its whole life. The lists link and
			// unlink them, and no new nodes are created.
			this.searchNode = new LinkedListNode<MessageQueueKeyedEntry>(this);
			this.queueNode = new LinkedListNode<MessageQueueKeyedEntry>(this);
		}

		public MessageQueueKeyedEntry(IMessageQueueKey key, IMessageWorkItem value) :
			this(key)
		{
			this.value = value;
		}

		public bool Equals(MessageQueueKeyedEntry other)
		{
			// Equality compares only the keys, so two entries for different items with equal keys
			// are equal.
			return key.Equals(other.key);
		}

		public bool IsQueued()
		{
			// A node whose List is null is not linked into any status list.
			return queueNode.List != null;
		}
	}

	public class MessageQueueKeyedEntryList : LinkedList<MessageQueueKeyedEntry>
	{

	}

	public class MessageQueueDictionary
	{
		/// <summary>
		/// The number of distinct key buckets, not the number of entries.
		/// </summary>
		public int Count { get { return map.Count; } }

		IDictionary<IMessageQueueKey, MessageQueueKeyedEntryList> map = 
			new Dictionary<IMessageQueueKey, MessageQueueKeyedEntryList>();

		internal void AddItem(MessageQueueKeyedEntry entry)
		{
			// AddLast throws if the search node is already in a bucket, so each entry can be added
			// only once until it is removed.
			GetBucket(entry.Key).AddLast(entry.SearchNode);
		}

		internal void RemoveItem(MessageQueueKeyedEntry entry)
		{
			// GetBucket creates a bucket when the key is missing. The empty-bucket check below
			// then removes that bucket again.
			MessageQueueKeyedEntryList list = GetBucket(entry.Key);
			if(list == null)
			{
				return;
			}

			// The node is removed only if it sits in this key's bucket, so removing an entry twice
			// is harmless.
			if(entry.SearchNode.List == list)
			{
				list.Remove(entry.SearchNode);
			}

			if(list.Count < 1)
			{
				/* If all entries are removed, remove the entire bucket to conserve memory */
				map.Remove(entry.Key);
			}
		}

		internal MessageQueueKeyedEntryList GetBucket(IMessageQueueKey key)
		{
			MessageQueueKeyedEntryList list;

			if(!map.TryGetValue(key, out list))
			{
				list = new MessageQueueKeyedEntryList();
				map[key] = list;
			}

			return list;
		}

		public IEnumerable<IMessageWorkItem> FindItems(IMessageQueueKey key)
		{
			MessageQueueKeyedEntryList findList;

			// TryGetValue is used here instead of GetBucket, so a lookup never adds an empty
			// bucket.
			map.TryGetValue(key, out findList);

			if(findList != null)
			{
				foreach(MessageQueueKeyedEntry item in findList)
				{
					if(item.Key.EqualsFindItem(key))
					{
						yield return item.Value;
					}
				}
			}
		}
	}
}
