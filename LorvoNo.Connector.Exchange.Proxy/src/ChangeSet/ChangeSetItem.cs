/*
 * Mutable record of one detected change: the folder it happened in, the Exchange id of the
 * message, and whether it was added, modified, moved or removed.
 */
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Exchange.Proxy.ChangeSet
{
	public class ChangeSetItem
	{
		private ExchangeId id;
		private ChangeSetType action;
		private FolderType folder;

		public ExchangeId MessageId
		{
			get { return this.id; }
			set { this.id = value; }
		}

		public ChangeSetType Action
		{
			get { return this.action; }
			set { this.action = value; }
		}

		public FolderType Folder
		{
			get { return this.folder; }
			set { this.folder = value; }
		}

		/// <summary>
		/// The arguments go folder, id, action, which is not the order the properties are declared
		/// in.
		/// </summary>
		public ChangeSetItem(FolderType folder, ExchangeId id, ChangeSetType action)
		{
			this.folder = folder;
			this.id = id;
			this.action = action;
		}
	}
}
