// Stand-in for the native MAPI wrapper LorvoNo.Exchange.Native: incremental change sync (ICS) and
// folder notifications, both read from the folder's change log (see StoreFiles.cs), so changes
// made by another process are seen too.
using System;
using System.Collections.Generic;
using System.Threading;

namespace LorvoNo.Connector.Exchange.Interface
{
	public enum EventType { Create, Delete, Updated, Created = Create, Deleted = Delete }

	public delegate void ICSAgentEventDelegate(ICSAgent agent, EntryId entry, EventType type);

	/// <summary>
	/// Reports what changed in a folder since its State: created and changed messages by entry id,
	/// deleted ones by source key. The state is the position in the folder's change log.
	/// </summary>
	public class ICSAgent : IDisposable
	{
		private readonly MessageStore store;
		private readonly int folder;
		private readonly bool sweep;
		private long position;

		public event ICSAgentEventDelegate Changed;

		internal ICSAgent(MessageStore store, int folder, bool sweep)
		{
			this.store = store;
			this.folder = folder;
			this.sweep = sweep;
		}

		/// <summary>Null or empty starts from scratch; anything but 8 bytes is refused.</summary>
		public byte[] State
		{
			get { return BitConverter.GetBytes(position); }
			set
			{
				if (value != null && value.Length != 0 && value.Length != 8)
					throw new BackendException("Invalid ICS state");
				position = value == null || value.Length == 0 ? 0 : BitConverter.ToInt64(value, 0);
			}
		}

		/// <summary>
		/// False when the state lies past the log (a state of another folder store); a sweeping agent
		/// then reports every message as created.
		/// </summary>
		public bool Synchronize()
		{
			List<KeyValuePair<char, long>> log = store.ReadChanges(folder);
			long from = sweep ? 0 : position;
			if (from < 0 || from > log.Count)
			{
				position = log.Count;
				return false;
			}

			// Per message, in order of its first change: whether it was created after the state.
			Dictionary<long, bool> createdAfter = new Dictionary<long, bool>();
			List<long> order = new List<long>();
			for (int i = (int)from; i < log.Count; i++)
			{
				if (!createdAfter.ContainsKey(log[i].Value))
				{
					createdAfter[log[i].Value] = log[i].Key == 'C';
					order.Add(log[i].Value);
				}
			}

			foreach (long counter in order)
			{
				if (Changed == null) break;
				if (store.Exists(folder, counter))
					Changed(this, store.MessageId(folder, counter), createdAfter[counter] ? EventType.Create : EventType.Updated);
				else if (!createdAfter[counter])
					Changed(this, new EntryId(store.SourceKey(counter)), EventType.Delete);
			}

			position = log.Count;
			return true;
		}

		public void Dispose()
		{
			Changed = null;
		}
	}

	/// <summary>
	/// Raises Changed for each change made to a folder after it was opened, polling once a second:
	/// created and changed messages by entry id, deleted ones by source key, as ICSAgent does.
	/// </summary>
	public class AdviseSinkHandle : IDisposable
	{
		public delegate void AdviseSinkEventDelegate(AdviseSinkHandle handle, EntryId entry, EventType type);

		private readonly MessageStore store;
		private readonly int folder;
		private readonly Timer timer;
		private int seen;

		public event AdviseSinkEventDelegate Changed;

		internal AdviseSinkHandle(MessageStore store, int folder)
		{
			this.store = store;
			this.folder = folder;
			seen = store.ReadChanges(folder).Count;
			timer = new Timer(Poll, null, 1000, 1000);
		}

		private void Poll(object state)
		{
			lock (timer)
			{
				List<KeyValuePair<char, long>> log = store.ReadChanges(folder);
				for (; seen < log.Count; seen++)
				{
					EventType type = log[seen].Key == 'C' ? EventType.Create : log[seen].Key == 'D' ? EventType.Delete : EventType.Updated;
					AdviseSinkEventDelegate handler = Changed;
					if (handler != null)
						handler(this, type == EventType.Delete ? new EntryId(store.SourceKey(log[seen].Value)) : store.MessageId(folder, log[seen].Value), type);
				}
			}
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}
}
