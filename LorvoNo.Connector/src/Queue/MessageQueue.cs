/*
 * Keeps every pending work item in one of three per-status lists (Queued, Retry, Processing),
 * mirrors each item into a per-agent, per-key search map, and, when a journal is set, persists it
 * so RestoreQueue can rebuild the lists after a restart. Enqueue and RetryItem put items in.
 * NextItem hands out the next item, preferring a due retry over the head of Queued, and moves it
 * to Processing. RemoveItem or RetryItem then finishes it. All list and map changes happen under
 * queueLock, and Changed fires after the lock is released. A 15-second timer signals
 * ItemsAvailableEvent again whenever a retry item becomes due.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using CalbeNia.Journalling;

namespace LorvoNo.Connector.Queue
{
	public class MessageQueue
	{
		private Engine engine;
		/// <summary>
		/// The last uid handed out. Requeue pre-increments it, so uids start at 1 and rise by one
		/// per enqueue or restore.
		/// </summary>
		private int queueUid;

		/// <summary>
		/// A retry result that pushes NumberOfRetries past this value drops the item. With 16, the
		/// seventeenth retry result removes the item instead of rescheduling it.
		/// </summary>
		private int maxRetries = 16;
		/// <summary>
		/// Indexed by NumberOfRetries, with the index clamped to the last entry. RetryItem
		/// increments the count before rescheduling, so a first retry waits 30 s, and any count of
		/// 8 or more waits 8 h.
		/// </summary>
		private TimeSpan[] retryTimes = {
			TimeSpan.FromSeconds(0),
			TimeSpan.FromSeconds(30),
			TimeSpan.FromMinutes(1),
			TimeSpan.FromMinutes(5),
			TimeSpan.FromMinutes(10),
			TimeSpan.FromMinutes(30),
			TimeSpan.FromHours(1),
			TimeSpan.FromHours(4),
			TimeSpan.FromHours(8)
		};

		/// <summary>
		/// Set when Queued gains items or a retry is due, and reset by NextItem once Queued is
		/// empty. The router waits on it.
		/// </summary>
		public EventWaitHandle ItemsAvailableEvent { get { return this.itemsAvailable; } }

		/// <summary>
		/// Per-agent search maps keyed by message key. They span all three status lists, so an item
		/// stays findable while it moves between them.
		/// </summary>
		private MessageQueueAgentMap agents = new MessageQueueAgentMap();
		private IDictionary<IMessageQueueKey, MessageQueueKeyedEntry> searchMap = 
				new Dictionary<IMessageQueueKey, MessageQueueKeyedEntry>();

		private object queueLock = new object();
		private ManualResetEvent itemsAvailable = new ManualResetEvent(false);

		/// <summary>
		/// Indexed by the integer value of MessageStatus. Only the Processing, Queued and Retry
		/// slots get a manager, so any other status used as an index yields null.
		/// </summary>
		private MessageQueueManager[] queues;
		private System.Timers.Timer retryTimer;

		#region public delegate void MessageQueueChangedDelegate(IMessageWorkItem item, MessageStatus queue, bool deleted)
		public delegate void MessageQueueChangedDelegate(IMessageWorkItem item, MessageStatus queue, bool deleted);
		#endregion
		#region public event MessageQueueChangedDelegate Changed;
		private MessageQueueChangedDelegate changedDelegate;
		public event MessageQueueChangedDelegate Changed
		{
			add
			{
				this.changedDelegate += value;
			}
			remove
			{
				this.changedDelegate -= value;
			}
		}
		#endregion
		#region public JournalManager Journal { get; set; }
		private JournalManager journal;
		public JournalManager Journal 
		{
			get
			{
				return this.journal;
			}
			set
			{
				SetJournalManager(value);
			}
		}
		#endregion
		#region public TimeSpan[] RetryTimes { get; set; }
		public TimeSpan[] RetryTimes
		{
			get
			{
				return this.retryTimes;
			}
			set
			{
				this.retryTimes = value;
			}
		}
		#endregion
		#region public int MaxRetries { get; set; }
		public int MaxRetries
		{
			get
			{
				return this.maxRetries;
			}
			set
			{
				this.maxRetries = value;
			}
		}
		#endregion

		public MessageQueue(Engine engine)
		{
			this.engine = engine;

			InitializeQueues();
			InitializeEngine();

			// The timer ticks every 15 s, which caps how long a due retry item waits when Queued
			// is empty and the items-available event has been reset.
			this.retryTimer = new System.Timers.Timer(15000);
			this.retryTimer.Elapsed += this.RetryTimer_Elapsed;
			this.retryTimer.Start();
		}

		private void InitializeQueues()
		{
			// The array is sized to the highest MessageStatus value plus one, so each status can
			// index it directly.
			this.queues = new MessageQueueManager[EnumHelper.GetHighestValue(typeof(MessageStatus))+1];
			this.queues[(int)MessageStatus.Processing]	= new MessageQueueManager(MessageStatus.Processing);
			this.queues[(int)MessageStatus.Queued]		= new MessageQueueManager(MessageStatus.Queued);
			this.queues[(int)MessageStatus.Retry]		= new MessageQueueManager(MessageStatus.Retry);
		}

		private void InitializeEngine()
		{
			this.engine.DataAgentRegistered += Engine_DataAgentRegistered;
			this.engine.DataAgentRemoved += Engine_DataAgentRemoved;
		}

		private void SetJournalManager(JournalManager manager)
		{
			this.journal = manager;
			// The status descriptor must be in place before Initialize runs on the journal.
			this.journal.StatusRecordDescriptor = MessageWorkItemJournalSource.GetJournalStatusDescriptor();
			this.journal.Initialize();
		}

		private void Engine_DataAgentRegistered(Engine engine, IDataAgent agent)
		{
		}

		private void Engine_DataAgentRemoved(Engine engine, IDataAgent agent)
		{
		}

		private void FireChangedDelegate(IMessageWorkItem workItem, MessageStatus status, bool deleted)
		{
			if(this.changedDelegate != null)
			{
				this.changedDelegate(workItem, status, deleted);
			}
		}

		private MessageQueueManager GetQueue(MessageStatus statusQueue)
		{
			return queues[(int)statusQueue];
		}

		/// <summary>
		/// Does nothing until Journal is set. It runs entirely under queueLock, so no item can be
		/// handed out while the lists are being rebuilt.
		/// </summary>
		public void RestoreQueue()
		{
			if(this.journal == null)
			{
				return;
			}

			lock(this.queueLock)
			{
				try
				{
					foreach(JournalRecord record in this.journal.ReadRecords())
					{
						IMessageWorkItem workItem = null;

						try
						{
							// A record that throws or does not deserialize to a work item is
							// logged and skipped, and the rest of the journal is still restored.
							workItem = record.Source.Deserialize(record) as IMessageWorkItem;
						}
						catch(Exception ex)
						{
							Logger.Log(Logger.Level.Debug, "MessageQueue", "RestoreQueue", "Error during deserialization of journal record: "+record.RecordId + " error: " + ex.Message);
							Logger.Log(Logger.Level.Debug, "MessageQueue", "RestoreQueue", "Stacktrace: " + ex);
						}

						if(workItem == null)
						{
							Logger.Log(Logger.Level.Info, "MessageQueue", "RestoreQueue", "Unable to deserialize journalled record: "+ record.RecordId + " source: "+record.Source.ToString());
							continue;
						}

						switch(workItem.Status)
						{
							// An item that was in progress when the process stopped goes back to
							// Queued, so it is delivered again from the start.
							case MessageStatus.Processing:
								workItem.Status = MessageStatus.Queued;
							break;
							case MessageStatus.Retry:
								// RescheduleItem resets LastRetry to now. Because the status then
								// becomes Queued, the restored item is placed in the Queued list
								// rather than the Retry list, and it is handed out like any fresh
								// item.
								RescheduleItem(workItem);
								workItem.Status = MessageStatus.Queued;
							break;
						}

						// Requeue also writes the item back to the journal. Its record id is
						// already set, so the existing row is updated with the new uid and status.
						Requeue(workItem);

						Logger.Log(Logger.Level.Info, "MessageQueue", "RestoreQueue", "Enqueued new work item: "+workItem.ToString());
					}

					// The event is set explicitly because Requeue alone never signals it.
					if (Count > 0)
					{
						itemsAvailable.Set();
					}
				}
				catch(Exception ex)
				{
					Logger.Log(Logger.Level.Warning, "MessageQueue", "RestoreQueue", "Unable to restore all work items, please delete the journal.db3 file");
					Logger.Log(Logger.Level.Debug, "MessageQueue", "RestoreQueue", "Stacktrace: " + ex);
				}	
			}
		}

		#region property Count
		public int Count 
		{
			// Counts only the Queued list. Items waiting in Retry or being processed are not
			// included.
			get { return queues[(int)MessageStatus.Queued].Count; }
		}
		#endregion

		/// <summary>
		/// Callers must set Status to Processing, Queued or Retry first, because it selects the
		/// target list. The caller must also hold queueLock.
		/// </summary>
		private void Requeue(IMessageWorkItem item)
		{
			item.QueueUid = ++this.queueUid;
			queues[(int)item.Status].Enqueue(item);
			InsertSearchDictionary(item);
		}

		public void Enqueue(IMessageWorkItem item)
		{
			lock(this.queueLock)
			{
				// The status is forced to Queued, whatever the item carried before.
				item.Status = MessageStatus.Queued;
			
				Requeue(item);

				Logger.Log(Logger.Level.Info, "MessageQueue", "Enqueue", "Queued new workitem: "+item.ToString());
				
				itemsAvailable.Set();
			}

			FireChangedDelegate(item, item.Status, false);
		}

		protected void RescheduleItem(IMessageWorkItem item)
		{
			// Example: NumberOfRetries 3 gives index 3, which is 5 minutes, so RetryInterval
			// becomes 300. A count of 12 clamps to index 8, which is 8 hours, or 28800 s. A
			// negative count uses index 0.
			int idx = item.NumberOfRetries;
			if(idx < 0)
			{
				idx = 0;
			}
			else if(idx >= retryTimes.Length)
			{
				idx = retryTimes.Length-1;
			}
			item.RetryInterval = (int)retryTimes[idx].TotalSeconds;
			Logger.Log(Logger.Level.Info, "MessageQueue", "RescheduleItem", "New timeout for queue item: UID = "+item.QueueUid+" timeout: " + retryTimes[idx]);
			// The wait is measured from this moment, in UTC, to match IsRetryable.
			item.LastRetry = DateTime.UtcNow;
		}

		public void RetryItem(IMessageWorkItem item)
		{
			lock(this.queueLock)
			{
				// Called while the item is still in the Processing list. The count is raised
				// first, so it both picks the delay and is checked against maxRetries.
				item.NumberOfRetries++;

				if(item.NumberOfRetries > maxRetries)
				{
					/* The item has exceeded the maximum number
					of retries, drop the item */
					Logger.Log(Logger.Level.Info, "MessageQueue", "RetryItem", "Dropping work item, maximum number of retries reached: UID = "+item.QueueUid+" Item: "+item.ToString());
					RemoveItemInternal(item);
				}
				else
				{
					/* Schedule the work item for retry at a later point */
					RescheduleItem(item);
					SwitchTo(item, MessageStatus.Retry);
				}
			}

			FireChangedDelegate(item, item.Status, false);
		}

		public IMessageWorkItem NextItem()
		{
			IMessageWorkItem item = null;

			lock(this.queueLock)
			{
				// Due retry items take priority over fresh ones. A due item is found only by a
				// linear scan of the Retry list.
				item = NextRetryableItem();
				if(item == null)
				{
					// Dequeue unlinks the entry, so StartProcessing sees it as not queued and only
					// adds it to Processing.
					item = queues[(int)MessageStatus.Queued].Dequeue();
				}

				// This is keyed to Queued alone. Waiting retry items do not keep the event set,
				// and the retry timer signals it again when one becomes due.
				if(queues[(int)MessageStatus.Queued].Count < 1)
				{
					itemsAvailable.Reset();
				}

				if(item == null)
				{
					return null;
				}

				// StartProcessing takes the retry item out of the Retry list, or adds the dequeued
				// item to Processing, and records the new status in the journal.
				item = StartProcessing(item);
			}

			if(item != null)
			{
				FireChangedDelegate(item, item.Status, false);
			}

			return item;
		}

		private IMessageWorkItem NextRetryableItem()
		{
			// The scan stops at the first due entry in list order, which is the order in which
			// items entered Retry.
			MessageQueueManager retryQueue = queues[(int)MessageStatus.Retry];
			MessageQueueKeyedEntry itemEntry = null;

			foreach(MessageQueueKeyedEntry entry in retryQueue.GetItems())
			{
				IMessageWorkItem item = entry.Value;

				if(IsRetryable(item))
				{
					itemEntry = entry;
					break;
				}
			}

			if(itemEntry == null)
			{
				return null;
			}
			else
			{
				return itemEntry.Value;
			}
		}

		public void RemoveItem(IMessageWorkItem item)
		{
			lock(this.queueLock)
			{
				RemoveItemInternal(item);
			}

			FireChangedDelegate(item, item.Status, true);
		}

		protected void RemoveItemInternal(IMessageWorkItem item)
		{
			// Only an entry still linked into a list is unlinked from the list for its current
			// status. The search map and the journal record are cleared either way.
			if(item.KeyedEntry != null && item.KeyedEntry.IsQueued())
			{
				queues[(int)item.Status].RemoveItem(item);
			}

			RemoveSearchDictionary(item);
		}

		/// <summary>
		/// Returns false, and changes nothing, when the item is linked into the Processing list,
		/// that is, while the router is handling it. Otherwise it removes the item from its status
		/// list, the search map and the journal.
		/// </summary>
		public bool RemoveItemWaiting(IMessageWorkItem item)
		{
			lock(this.queueLock)
			{
				if(item.KeyedEntry != null)
				{
					if(item.KeyedEntry.IsQueued() &&
						item.Status == MessageStatus.Processing)
					{
						return false;
					}

					// MessageQueueManager.RemoveItem checks that the node belongs to this
					// particular list, so an item that has already been dequeued is left alone
					// here.
					queues[(int)item.Status].RemoveItem(item);
				}

				RemoveSearchDictionary(item);
			}

			FireChangedDelegate(item, item.Status, true);

			return true;
		}

		#region public int QueueCountForAgent(IDataAgent agent)
		/// <summary>
		/// Counts the distinct keys in the agent's search map, across all three status lists.
		/// Several items that share one key count once.
		/// </summary>
		public int QueueCountForAgent(IDataAgent agent)
		{
			lock(this.queueLock)
			{
				MessageQueueDictionary agentQueue = this.agents[agent];
				if(agentQueue == null)
				{
					return 0;
				}

				return agentQueue.Count;
			}
		}
		#endregion
		#region public int QueueCountForAgentAndQueue(IDataAgent agent, params MessageStatus[] queues)
		/// <summary>
		/// Sums the per-agent counters of the given status lists. Only Processing, Queued and Retry
		/// have lists to query.
		/// </summary>
		public int QueueCountForAgentAndQueue(IDataAgent agent, params MessageStatus[] queues)
		{
			lock(this.queueLock)
			{
				int items = 0;
				foreach(MessageStatus queue in queues)
				{
					items += this.GetQueue(queue).QueueCountForAgent(agent);
				}

				return items;
			}
		}
		#endregion

		public IMessageWorkItem[] FindItems(IMessageQueueKey key)
		{
			List<IMessageWorkItem> retval = new List<IMessageWorkItem>();

			lock(this.queueLock)
			{
				// Items are grouped first by the key's agent and then by the key.
				// MessageQueueDictionary.FindItems then filters the bucket with EqualsFindItem.
				MessageQueueDictionary search = this.agents[key.Agent];
				
				if(search != null)
				{
					// The lazy iterator is drained into a list while the lock is held, so callers
					// get a snapshot they can use after the lock is released.
					foreach(IMessageWorkItem item in search.FindItems(key))
					{
						retval.Add(item);
					}
				}
			}

			return retval.ToArray();

		}

		public IMessageWorkItem[] GetQueuedItems(IDataAgent agent)
		{
			List<IMessageWorkItem> retval = new List<IMessageWorkItem>();

			lock(this.queueLock)
			{
			    MessageQueueManager queueManager = queues[(int)MessageStatus.Queued];

				foreach(MessageQueueKeyedEntry entry in queueManager.GetItems())
				{
					// A linear scan of the Queued list. Items waiting in Retry or being processed
					// are not returned.
					if(object.Equals(entry.Value.Key.Agent, agent))
					{
						retval.Add(entry.Value);
					}
				}
			}

			return retval.ToArray();
		}

		private void InsertSearchDictionary(IMessageWorkItem workItem)
		{
			MessageQueueDictionary agentQueue = this.agents[workItem.Key.Agent];
			if(agentQueue == null)
			{
				agentQueue = new MessageQueueDictionary();
				this.agents[workItem.Key.Agent] = agentQueue;
			}

			agentQueue.AddItem(workItem.KeyedEntry);

			if(this.journal != null)
			{
				try
				{
					JournalRecord record = workItem.Serialize().ToRecord();

					// A positive id means the record already exists, so it is updated. Otherwise a
					// new record is added, and the id assigned by the journal is stored on the
					// item. Journal failures are only logged, and the in-memory queue stays as it
					// is.
					if(workItem.JournalRecordId > 0)
					{
						record.RecordId = workItem.JournalRecordId;
						this.journal.UpdateRecord(record);
					}
					else
					{
						this.journal.AddRecord(record);
						workItem.JournalRecordId = record.RecordId;
					}
				}
				catch(Exception ex)
				{
					Logger.Log(Logger.Level.Warning, "MessageQueue", "InsertSearchDictionary", "Unable to update journal: "+ex.Message+" rid: " + workItem.JournalRecordId);
					Logger.Log(Logger.Level.Debug, "MessageQueue", "Stacktrace: " + ex);
				}
			}
		}

		private void RemoveSearchDictionary(IMessageWorkItem workItem)
		{
			MessageQueueDictionary agentQueue = this.agents[workItem.Key.Agent];
			if(agentQueue == null)
			{
				return;
			}

			agentQueue.RemoveItem(workItem.KeyedEntry);

			if(this.journal != null && workItem.JournalRecordId > 0)
			{
				try
				{
					JournalRecord record = workItem.GetIdentityRecord();
					this.journal.DeleteRecord(record);
					// Resetting the id makes a later InsertSearchDictionary add a new record
					// instead of updating the deleted one.
					workItem.JournalRecordId = -1;
				}
				catch(Exception ex)
				{
					Logger.Log(Logger.Level.Warning, "MessageQueue", "RemoveSearchDictionary", "Unable to update journal: "+ex.Message+" rid: " + workItem.JournalRecordId);
					Logger.Log(Logger.Level.Debug, "MessageQueue", "Stacktrace: " + ex);
				}
			}
		}

		private void RetryTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			lock(this.queueLock)
			{
				/* If there's a retryable item, set the retry event */
				if(NextRetryableItem() != null)
				{
					this.itemsAvailable.Set();
				}
			}
		}

		private bool IsRetryable(IMessageWorkItem item)
		{
			// Math.Abs makes a LastRetry that lies in the future count as elapsed time too. The
			// seconds are truncated, so 299.9 s elapsed against an interval of 300 is not yet due.
			double seconds = Math.Abs((DateTime.UtcNow - item.LastRetry).TotalSeconds);

			return (long)seconds >= item.RetryInterval;
		}

		private IMessageWorkItem StartProcessing(IMessageWorkItem item)
		{
			SwitchTo(item, MessageStatus.Processing);

			return item;
		}

		/// <summary>
		/// Callers must hold queueLock. Unlinking before adding matters because a LinkedListNode
		/// cannot belong to two lists. Enqueue also sets Status to the destination, which is what
		/// the journal update then records.
		/// </summary>
		private void SwitchTo(IMessageWorkItem item, MessageStatus destination)
		{	
			if(item.KeyedEntry != null && item.KeyedEntry.IsQueued())
			{
				queues[(int)item.Status].RemoveItem(item);
			}

			queues[(int)destination].Enqueue(item);

			if(this.journal != null)
			{
				try
				{
					JournalRecord record = item.Serialize().ToRecord();

					this.journal.UpdateRecord(record);
				}
				catch(Exception ex)
				{
					Logger.Log(Logger.Level.Warning, "MessageQueue", "SwitchTo", "Unable to update journal: "+ex.Message+" rid: " + item.JournalRecordId);
					Logger.Log(Logger.Level.Debug, "MessageQueue", "Stacktrace: " + ex);
				}
			}
		}
	}
}
