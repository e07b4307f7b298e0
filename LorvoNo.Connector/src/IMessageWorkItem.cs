/*
 * A queued unit of routing work: queue key and entry, status and retry bookkeeping, source agent,
 * connection, action and journal record id. OpenMessage yields a handle, and Processed receives
 * that handle back together with the result. Serialize, Deserialize and GetIdentityRecord carry
 * the item to and from journal records.
 */
using System;

namespace LorvoNo.Connector
{
	using CalbeNia.Journalling;
	using Queue;

	public interface IMessageWorkItem
	{
		IMessageQueueKey Key { get; }
		MessageQueueKeyedEntry KeyedEntry { get; set; }

		MessageStatus Status { get; set; }
		object UserRef { get; }
		Type MessageType { get; }
		int NumberOfRetries { get; set; }
		int RetryInterval { get; set; }
		DateTime LastRetry { get; set; }
		int QueueUid { get; set; }

		IDataAgent Source { get; }
		IConnection Connection { get; }

		MessageAction Action { get; }

		long JournalRecordId { get; set; }

		bool IsMessageStillValid();
		IMessageHandle OpenMessage();

		void Processed(IMessageHandle handle, MessageProcessingResult result);

		JournalRecordBuilder Serialize();
		void Deserialize(JournalRecordReader reader);
		JournalRecord GetIdentityRecord();
	}
}
