/*
 * Finds changes in a calendar, task or contact folder by comparing message modification times with
 * the user's configuration. Synchronize reads the last saved timestamp and the set of known
 * message ids. It reports each message modified since that time as Modified if it was known, or
 * Added if it was not. Any known id not seen in that pass is checked against the store and
 * reported as Removed if deleted. The newest modification time seen is held until SaveState writes
 * it back to the configuration, so SaveState should follow a Synchronize run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Agents.Exchange.Identification;
using LorvoNo.Connector.Messages;
using LorvoNo.Synchronizer;

namespace LorvoNo.Connector.Agents.Exchange.ChangeSet
{
	public class SequentialChangeSetProvider : IChangeSetProvider
	{
		public int StateId
		{
			get;
			set;
		}

		private UserStoreTracker user;
		private EntryId folder;
		private FolderSynchronizer.FolderType folderType;
		private Type messageType;
		/// <summary>
		/// Before the first Synchronize this is default(DateTime), which is DateTime.MinValue;
		/// SaveState would store that value.
		/// </summary>
		private DateTime state;

		public SequentialChangeSetProvider(UserStoreTracker user, EntryId folder, FolderSynchronizer.FolderType folderType)
		{
			this.user = user;
			this.folder = folder;
			this.folderType = folderType;
			this.messageType = this.DetermineMessageType(folderType);
		}

		/// <summary>
		/// Folder types other than the three listed give null, and that null is then used as the
		/// key for configuration lookups.
		/// </summary>
		private Type DetermineMessageType(FolderSynchronizer.FolderType folderType)
		{
			switch (folderType)
			{
				case FolderSynchronizer.FolderType.Calendar:
					return typeof(IAppointmentMessage);

				case FolderSynchronizer.FolderType.Task:
					return typeof(ITaskMessage);

				case FolderSynchronizer.FolderType.Contact:
					return typeof(IContactMessage);
			}
			return null;
		}

		public void SaveState()
		{
			this.user.Config.SetMessageLastModified(this.messageType, state);
		}

		public void Synchronize(ChangeSetChangedDelegate postback)
		{
			DateTime lastModified = this.user.Config.GetMessageLastModified(this.messageType);

			DateTime latestTimestamp = lastModified;

			IDictionary<IMessageId, bool> messageIdDictionary = this.user.Config.GetMessageStates(this.messageType);

			FolderSynchronizer folderSynchronizer = this.user.GetFolder(this.folderType);

			// Create dictionary of messages we know about from the configuration
			IDictionary<byte[], bool> config = new Dictionary<byte[],bool>(new ByteArrayComparer());

			foreach (IMessageId id in messageIdDictionary.Keys)
			{
				EntryId eid = this.user.Resolver.MakeEntryId(folderSynchronizer, id);

				if (eid != null)
				{
					config[eid.Id] = true;
				}
			}

			List<SequentialChangeSetMutation> items = new List<SequentialChangeSetMutation>();

			// Fetch modified messages in our folder of interest

			foreach (var item in new List<MessageTableItem>(this.GetModified(lastModified)))
			{
				SequentialChangeSetMutation mutation = new SequentialChangeSetMutation();
				mutation.MessageId = item.Id;
				
				EntryId keyID = item.Id;
				// For Exchange stores the message is reopened to get its entry id, because that is
				// the form the configuration lookup matches against; the reported MessageId stays
				// item.Id.
				if (user.Agent.ProviderType == ProviderType.Exchange)
				{
					using (Message m = user.Store.OpenMessage(keyID))
					{
						if (m != null)
						{
							keyID = m.GetEntryId(false);
						}
						else
						{
							Logger.Log(Logger.Level.Warning, "Unable to open message item in folder: " + this.folderType + " id: " + keyID);
						}
					}
				}

				// Remove both classifies the message and takes it out of the set, so what remains
				// afterwards is known messages not modified since the last run.
				if (config.Remove(keyID.Id))
				{
					mutation.Action = MessageAction.Modified;
				}
				else
				{
					mutation.Action = MessageAction.Added;
				}

				items.Add(mutation);

				// Keeps the latest modification time; for example, with a start of 10:00 and items
				// modified at 10:05 and 10:20, the state becomes 10:20.
				if (item.LastModified.Ticks > latestTimestamp.Ticks)
				{
					latestTimestamp = item.LastModified;
				}
			}

			this.state = latestTimestamp;

			// Fetch records we know about the config which could longer be in the
			// folder.  



			foreach (byte[] id in config.Keys)
			{
				EntryId msgId = new EntryId(id);
				// Only ids the store reports as deleted become removals; unchanged messages still
				// present produce nothing.
				if (user.Store.IsMessageDeleted(folder, msgId))
				{
					SequentialChangeSetMutation mutation = new SequentialChangeSetMutation();

					mutation.MessageId = msgId;
					mutation.Action = MessageAction.Removed;

					items.Add(mutation);
				}
			}

			// Pass the list of mutations we found on to the callback

			foreach (SequentialChangeSetMutation mutation in items)
			{

				// All Added and Modified items are delivered before any Removed items.
				postback(mutation);
			}

			items.Clear();
		}

		/// <summary>
		/// Returns items lazily, 20 per batch, until a batch comes back empty; if the store gives
		/// no iterator, the sequence is empty.
		/// </summary>
		public IEnumerable<MessageTableItem> GetModified(DateTime afterDate)
		{
			using (MessageTableIterator iterator = this.user.Store.FindModifiedMessages(this.folder, afterDate))
			{
				if (iterator == null)
				{
					yield break;
				}

				int i;

				do
				{
					MessageTableItem[] array = iterator.NextMessageBatch(20);

					i = array.Length;

					foreach (MessageTableItem message in array)
					{
						yield return message;
					}

				} while (i > 0);
			}
		}
	}
}
