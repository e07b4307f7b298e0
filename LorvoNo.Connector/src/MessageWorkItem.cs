/*
 * Base for queue work items: it holds the delivery data the router and queue read (source agent,
 * connection, action, status, retry counters, queue slot) and turns it into journal records and
 * back. Serialize writes six values in the column order GetJournalDescriptors declares, and
 * Deserialize reads them back in that same order, so these three must change together.
 * MessageWorkItemJournalSource registers those columns and rebuilds items through a subclass
 * factory. A static generic holder caches one lazily built instance per type argument.
 */
using System;
using CalbeNia.Journalling;
using LorvoNo.Connector.Queue;

namespace LorvoNo.Connector
{
	public abstract class MessageWorkItem : IMessageWorkItem
	{
		public abstract IMessageQueueKey Key { get; }
		public abstract object UserRef { get; }

		/// <summary>
		/// Reassigned by the queue each time the item is requeued, including when it is restored
		/// from the journal, so it identifies the item only within the current run.
		/// </summary>
		protected int queueUid;

		protected IDataAgent source;
		protected IConnection connection;
		protected MessageAction action;
		protected MessageStatus status;
		protected Type messageType;

		private int numberOfRetries;
		private int retryInterval;
		private DateTime lastRetry;
		/// <summary>
		/// Links this item into one status list and one search bucket at the same time. The queue
		/// keeps reusing the same entry as the item moves between lists.
		/// </summary>
		private MessageQueueKeyedEntry keyedEntry;

		/// <summary>
		/// Greater than zero once the journal has stored the item. The queue sets it to -1 after
		/// deleting the record, so a later insert adds a fresh record instead of updating the old
		/// one.
		/// </summary>
		private long journalRecordId;
		
		public virtual Type MessageType { get { return this.messageType; } }

		public abstract IMessageHandle OpenMessage();
		public abstract void Processed(IMessageHandle handle, MessageProcessingResult result);

		public abstract string ToStringIdentifier();

		public override string ToString()
		{
			// base.ToString() here is object's default implementation, which yields the runtime
			// type name, so the MessageType label shows the concrete class.
			return "{ MessageType = " + base.ToString() + ", " +
				"UID = " + QueueUid + ", " +
				"JournalRID = " + this.journalRecordId + ", " + 
				ToStringIdentifier()  + " }";
		}

		public abstract bool IsMessageStillValid();

		#region property Status
		public MessageStatus Status
		{
			get { return this.status; } 
			set { this.status = value; }
		}
		#endregion
		#region property QueueUid
		public int QueueUid
		{
			get
			{
				return this.queueUid;
			}
			set
			{
				this.queueUid = value;
			}
		}
		#endregion
		#region property Source
		public IDataAgent Source 
		{
			get { return this.source; }
		}
		#endregion
		#region property Connection
		public IConnection Connection
		{
			get { return this.connection; }
		}
		#endregion
		#region property Action
		public MessageAction Action
		{
			get { return this.action; }
		}
		#endregion
		#region property KeyedEntry
		public MessageQueueKeyedEntry KeyedEntry
		{
			get { return this.keyedEntry; }
			set { this.keyedEntry = value; }
		}
		#endregion
		#region property NumberOfRetries
		public int NumberOfRetries
		{
			get { return this.numberOfRetries; }
			set { this.numberOfRetries = value; }
		}
		#endregion
		#region property RetryInterval
		public int RetryInterval
		{
			get { return this.retryInterval; }
			set { this.retryInterval = value; }
		}
		#endregion
		#region property LastRetry
		public DateTime LastRetry
		{
			get { return this.lastRetry; }
			set { this.lastRetry = value; }
		}
		#endregion
		#region property JournalRecordId
		public long JournalRecordId
		{
			get
			{
				return this.journalRecordId;
			}
			set
			{
				this.journalRecordId = value;
			}
		}
		#endregion

		public static JournalRecordColumnDescriptor[] GetJournalDescriptors()
		{
			return new JournalRecordColumnDescriptor[] {
				JournalRecordColumnDescriptor.Build("uid", JournalRecordColumnType.Integer),
				JournalRecordColumnDescriptor.Build("action", JournalRecordColumnType.Integer),
				JournalRecordColumnDescriptor.Build("status", JournalRecordColumnType.Integer),
				JournalRecordColumnDescriptor.Build("number_of_retries", JournalRecordColumnType.Integer),
				JournalRecordColumnDescriptor.Build("retry_interval", JournalRecordColumnType.Integer),
				JournalRecordColumnDescriptor.Build("last_retry", JournalRecordColumnType.Integer),
			};
		}

		public virtual JournalRecordBuilder Serialize()
		{
			// lastRetry is stored as its Ticks count, and Deserialize rebuilds it with new
			// DateTime(ticks), so the instant comes back exactly. Passing journalRecordId lets the
			// journal match an update to the existing row.
			return JournalRecordBuilder.Build(this.source.JournalSource, this.journalRecordId, new object[] {
					queueUid,					//	uid
					(long)this.action,			//	action
					(long)this.status,			//	status
					(long)this.numberOfRetries,	//	number_of_retries
					(long)this.retryInterval,	//	retry_interval
					this.lastRetry.Ticks,		//	last_retry
				});
		}

		public virtual void Deserialize(JournalRecordReader reader)
		{
			JournalRecordTupleReader record = reader.Record;

			// Taking the id from the source record means later updates and deletes made by the
			// queue reach the same journal row.
			this.journalRecordId = reader.SourceRecord.RecordId;
			// Reads must follow the Serialize order: uid, action, status, retries, interval, last
			// retry.
			this.queueUid = (int)record.NextInteger();
			this.action = (MessageAction) record.NextInteger();
			this.status = (MessageStatus) record.NextInteger();

			this.numberOfRetries = (int) record.NextInteger();
			this.retryInterval = (int) record.NextInteger();
			this.lastRetry = new DateTime(record.NextInteger());
		}

		public virtual JournalRecord GetIdentityRecord()
		{
			// An empty tuple carrying only the record id is enough for the journal to find and
			// delete the row.
			JournalRecord record = JournalRecord.Build(this.source.JournalSource, new object[]{ });
			record.RecordId = this.journalRecordId;
			return record;
		}
	}

	public abstract class MessageWorkItemJournalSource : JournalSource
	{
		public MessageWorkItemJournalSource() :
			base()
		{
			// Every concrete source gets the six base columns first, in the order Serialize writes
			// them.
			Extend(MessageWorkItem.GetJournalDescriptors());
		}

		/// <summary>
		/// Subclasses supply an empty item of the right concrete type, which Deserialize then fills
		/// from the record.
		/// </summary>
		public abstract IMessageWorkItem CreateWorkItem();

		/// <summary>
		/// The queue installs this single status column as the journal's status record descriptor
		/// when a journal is assigned.
		/// </summary>
		public static JournalRecordDescriptor GetJournalStatusDescriptor()
		{
			return JournalRecordDescriptor.Build(new JournalRecordColumnDescriptor[]{
					JournalRecordColumnDescriptor.Build("status", JournalRecordColumnType.Integer),
				});
		}

		public override object Deserialize(JournalRecord record)
		{
			JournalRecordReader reader = new JournalRecordReader(record);

			IMessageWorkItem item = CreateWorkItem();
			item.Deserialize(reader);

			return item;
		}
	}
	
	public static class SingletonCollection<TInstance>
		where TInstance : class
	{
		private static TInstance instance;

		public delegate TInstance ConstructorDelegate();

		/// <summary>
		/// The first call runs the constructor and caches its result, and later calls ignore their
		/// argument and return the cached instance. If the constructor returns null, the next call
		/// runs a constructor again. Each type argument has its own cached instance.
		/// </summary>
		public static TInstance Instance(ConstructorDelegate constructor)
		{
			if(instance == null)
			{
				instance = constructor();
			}

			return instance;
		}
	}
}
