// Stand-in for the native MAPI wrapper LorvoNo.Exchange.Native: a message store with its calendar,
// contact and task folders, kept in files (see StoreFiles.cs), with ids as EntryId.cs describes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace LorvoNo.Connector.Exchange.Interface
{
	public class IPMFolder
	{
		public EntryId Id { get; internal set; }
		public EntryId SourceKey { get; internal set; }
		public string ContainerClass { get; internal set; }
	}

	public class MessageTableItem
	{
		public EntryId Id { get; internal set; }
		public DateTime StartDate { get; internal set; }
		public DateTime EndDate { get; internal set; }
		public bool IsRecurring { get; internal set; }
		public DateTime LastModified { get; internal set; }
	}

	public class MessageTableIterator : IDisposable
	{
		private readonly List<MessageTableItem> rows;
		private int position;

		internal MessageTableIterator(IEnumerable<MessageTableItem> rows)
		{
			this.rows = rows.ToList();
		}

		public MessageTableItem[] NextMessageBatch(int count)
		{
			MessageTableItem[] batch = rows.Skip(position).Take(count).ToArray();
			position += batch.Length;
			return batch;
		}

		public void Dispose()
		{
		}
	}

	public class MessageStore : IDisposable
	{
		private static readonly byte[] Flags = new byte[4];
		private static readonly byte[] Pad = new byte[2];

		internal readonly byte[] Guid;
		internal readonly ProviderType Provider;
		internal readonly string Directory;

		internal MessageStore(string storeName, ProviderType provider)
		{
			Guid = StoreFiles.StoreGuid(storeName);
			Provider = provider;
			Directory = Path.Combine(StoreFiles.Root, "stores", new EntryId(Guid).ToString());
			foreach (string folder in StoreFiles.FolderNames)
				System.IO.Directory.CreateDirectory(Path.Combine(Directory, folder));
		}

		internal EntryId StoreId
		{
			get { return new EntryId(StoreFiles.Concat(Flags, Guid, Pad, Guid)); }
		}

		#region Ids

		internal byte[] SourceKey(long counter)
		{
			byte[] key = StoreFiles.Concat(Guid, new byte[6]);
			StoreFiles.WriteCounter(key, 16, counter, 6);
			return key;
		}

		/// <summary>Folder numbers are 1 to 3 (Calendar, Contacts, Tasks).</summary>
		internal EntryId FolderId(int folder)
		{
			if (Provider != ProviderType.Exchange)
				return new EntryId(NodeId(folder + 1));
			return new EntryId(StoreFiles.Concat(Flags, Guid, new byte[] { 1, 0 }, SourceKey(folder + 1), Pad));
		}

		internal EntryId MessageId(int folder, long counter)
		{
			if (Provider != ProviderType.Exchange)
				return new EntryId(NodeId(counter));
			return new EntryId(StoreFiles.Concat(Flags, Guid, new byte[] { 7, 0 }, SourceKey(folder + 1), Pad, SourceKey(counter), Pad));
		}

		private byte[] NodeId(long counter)
		{
			byte[] id = StoreFiles.Concat(Flags, Guid, new byte[4]);
			StoreFiles.WriteCounter(id, 20, counter, 4);
			return id;
		}

		/// <summary>The counter of a folder or message id, a source key or a node id; -1 if not of this store.</summary>
		private long Counter(EntryId id)
		{
			byte[] bytes = id == null ? new byte[0] : id.Id;
			switch (bytes.Length)
			{
				case 22: return bytes.Take(16).SequenceEqual(Guid) ? StoreFiles.ReadCounter(bytes, 16, 6) : -1;
				case 24: return bytes.Skip(4).Take(16).SequenceEqual(Guid) ? StoreFiles.ReadCounter(bytes, 20, 4) : -1;
				case 46: return bytes.Skip(4).Take(16).SequenceEqual(Guid) ? StoreFiles.ReadCounter(bytes, 38, 6) : -1;
				case 70: return bytes.Skip(4).Take(16).SequenceEqual(Guid) ? StoreFiles.ReadCounter(bytes, 62, 6) : -1;
				default: return -1;
			}
		}

		internal int FolderOf(EntryId folderId)
		{
			long counter = Counter(folderId);
			if (counter < 1 || counter > StoreFiles.FolderNames.Length)
				throw new BackendException("Folder not found: " + folderId);
			return (int)counter - 1;
		}

		private string FolderDirectory(int folder)
		{
			return Path.Combine(Directory, StoreFiles.FolderNames[folder]);
		}

		internal string ItemPath(int folder, long counter)
		{
			return Path.Combine(FolderDirectory(folder), counter.ToString("x12") + ".item");
		}

		/// <summary>The folder holding a message, found by its id or source key; -1 if none does.</summary>
		private int FindFolder(long counter)
		{
			for (int folder = 0; counter > 0 && folder < StoreFiles.FolderNames.Length; folder++)
				if (File.Exists(ItemPath(folder, counter)))
					return folder;
			return -1;
		}

		#endregion

		#region Folders

		public EntryId[] GetDefaultIPMFolders()
		{
			return Enumerable.Range(0, StoreFiles.FolderNames.Length).Select(FolderId).ToArray();
		}

		public IPMFolder[] GetIPMFolders()
		{
			return Enumerable.Range(0, StoreFiles.FolderNames.Length).Select(f => new IPMFolder
			{
				Id = FolderId(f),
				SourceKey = new EntryId(SourceKey(f + 1)),
				ContainerClass = StoreFiles.ContainerClasses[f]
			}).ToArray();
		}

		public EntryId GetSpecialFolderCalendar() { return FolderId(0); }

		public EntryId GetSpecialFolderContact() { return FolderId(1); }

		public EntryId GetSpecialFolderTask() { return FolderId(2); }

		public EntryId GetFolderSourceKey(EntryId folderId)
		{
			return new EntryId(SourceKey(FolderOf(folderId) + 1));
		}

		/// <summary>The message id of a source key in a folder; null when no such message is there.</summary>
		public EntryId ConvertSourceKeyToEntryId(EntryId folderSourceKey, EntryId sourceKey)
		{
			int folder = FolderOf(folderSourceKey);
			long counter = Counter(sourceKey);
			return counter > 0 && File.Exists(ItemPath(folder, counter)) ? MessageId(folder, counter) : null;
		}

		public EntryId[] ConvertSourceKeyToEntryIdArray(EntryId folderSourceKey, EntryId[] sourceKeys)
		{
			return sourceKeys.Select(key => ConvertSourceKeyToEntryId(folderSourceKey, key)).ToArray();
		}

		#endregion

		#region Messages

		public AppointmentMessage OpenAppointmentMessage(EntryId id) { return Open(id, (f, c) => new AppointmentMessage(this, f, c)); }

		public ContactMessage OpenContactMessage(EntryId id) { return Open(id, (f, c) => new ContactMessage(this, f, c)); }

		public TaskMessage OpenTaskMessage(EntryId id) { return Open(id, (f, c) => new TaskMessage(this, f, c)); }

		public Message OpenMessage(EntryId id) { return Open(id, (f, c) => new Message(this, f, c)); }

		public AppointmentMessage CreateAppointmentMessage(EntryId folderId) { return new AppointmentMessage(this, FolderOf(folderId), 0); }

		public ContactMessage CreateContactMessage(EntryId folderId) { return new ContactMessage(this, FolderOf(folderId), 0); }

		public TaskMessage CreateTaskMessage(EntryId folderId) { return new TaskMessage(this, FolderOf(folderId), 0); }

		/// <summary>Null when no message has that id.</summary>
		private T Open<T>(EntryId id, Func<int, long, T> create) where T : Message
		{
			long counter = Counter(id);
			return StoreFiles.Locked(Directory, () =>
			{
				int folder = FindFolder(counter);
				if (folder < 0) return null;
				T message = create(folder, counter);
				message.Read(File.ReadAllLines(ItemPath(folder, counter)));
				return message;
			});
		}

		/// <summary>Writes a message and logs it as created or changed, giving it a new change key.</summary>
		internal void Save(Message message)
		{
			StoreFiles.Locked(Directory, () =>
			{
				bool created = message.Counter == 0;
				if (created) message.Counter = StoreFiles.NextCounter(Directory);
				message.Props["ChangeKey"] = SourceKey(StoreFiles.NextCounter(Directory));
				message.Props["LastModified"] = DateTime.UtcNow;
				File.WriteAllLines(ItemPath(message.Folder, message.Counter), message.Write());
				AppendChange(message.Folder, created ? 'C' : 'M', message.Counter);
				return true;
			});
		}

		public bool DeleteMessage(EntryId folderId, EntryId id)
		{
			int folder = FolderOf(folderId);
			long counter = Counter(id);
			return StoreFiles.Locked(Directory, () =>
			{
				if (counter <= 0 || !File.Exists(ItemPath(folder, counter))) return false;
				File.Delete(ItemPath(folder, counter));
				AppendChange(folder, 'D', counter);
				return true;
			});
		}

		public bool IsMessageDeleted(EntryId folderId, EntryId id)
		{
			long counter = Counter(id);
			return counter <= 0 || !File.Exists(ItemPath(FolderOf(folderId), counter));
		}

		#endregion

		#region Tables

		private List<MessageTableItem> Rows(EntryId folderId, bool isTask)
		{
			int folder = FolderOf(folderId);
			return StoreFiles.Locked(Directory, () => System.IO.Directory.GetFiles(FolderDirectory(folder), "*.item").Select(path =>
			{
				Message message = new Message(this, folder, long.Parse(Path.GetFileNameWithoutExtension(path), NumberStyles.HexNumber));
				message.Read(File.ReadAllLines(path));
				bool recurring = message.GetIsRecurring(false);
				// A task without a start date is listed by its due date.
				DateTime start = message.Props.ContainsKey("Start") || !isTask ? message.GetStart(false) : message.GetEnd(false);
				return new MessageTableItem
				{
					Id = MessageId(folder, message.Counter),
					StartDate = start,
					EndDate = recurring && message.Props.ContainsKey("ClipEnd") ? (DateTime)message.Props["ClipEnd"] : message.GetEnd(false),
					IsRecurring = recurring,
					LastModified = message.GetLastModified(false)
				};
			}).ToList());
		}

		/// <summary>Items starting in [start, end), by start date.</summary>
		public MessageTableIterator FindMessagesTimespan(EntryId folderId, DateTime start, DateTime end, bool isTask)
		{
			return new MessageTableIterator(Rows(folderId, isTask).Where(r => r.StartDate >= start && r.StartDate < end).OrderBy(r => r.StartDate));
		}

		/// <summary>Recurring items whose series overlaps [start, end), by start date.</summary>
		public MessageTableIterator FindMessagesTimespanRecurring(EntryId folderId, DateTime start, DateTime end)
		{
			return new MessageTableIterator(Rows(folderId, false).Where(r => r.IsRecurring && r.StartDate < end && r.EndDate >= start).OrderBy(r => r.StartDate));
		}

		/// <summary>Items changed after a date, oldest change first.</summary>
		public MessageTableIterator FindModifiedMessages(EntryId folderId, DateTime after)
		{
			return new MessageTableIterator(Rows(folderId, false).Where(r => r.LastModified > after).OrderBy(r => r.LastModified));
		}

		#endregion

		#region Change tracking

		private string ChangeLog(int folder)
		{
			return Path.Combine(FolderDirectory(folder), "changes.log");
		}

		private void AppendChange(int folder, char kind, long counter)
		{
			File.AppendAllText(ChangeLog(folder), kind + " " + counter.ToString("x12") + Environment.NewLine);
		}

		/// <summary>The folder's change log: kind and message counter, one entry a change.</summary>
		internal List<KeyValuePair<char, long>> ReadChanges(int folder)
		{
			return StoreFiles.Locked(Directory, () => File.Exists(ChangeLog(folder))
				? File.ReadAllLines(ChangeLog(folder)).Where(l => l.Length > 2)
					.Select(l => new KeyValuePair<char, long>(l[0], long.Parse(l.Substring(2), NumberStyles.HexNumber))).ToList()
				: new List<KeyValuePair<char, long>>());
		}

		internal bool Exists(int folder, long counter)
		{
			return File.Exists(ItemPath(folder, counter));
		}

		public ICSAgent OpenICSAgent(EntryId folderId, bool sweep)
		{
			return new ICSAgent(this, FolderOf(folderId), sweep);
		}

		public AdviseSinkHandle OpenAdviseSink(EntryId folderId, bool exchange)
		{
			return new AdviseSinkHandle(this, FolderOf(folderId));
		}

		#endregion

		public void Dispose()
		{
		}
	}
}
