// Stand-in for the native MAPI wrapper LorvoNo.Exchange.Native: MAPI entry ids as byte arrays.
// The stand-in's layouts: a store id is 38 bytes; on an Exchange store a folder id is 46 bytes and
// a message id 70 (flags, store guid, type, then folder and message source keys); on a personal
// store folder and message ids are 24 bytes (flags, store guid, 4-byte node id); a source key is
// 22 bytes (store guid, 6-byte counter).
using System.Linq;
using System.Text;

namespace LorvoNo.Connector.Exchange.Interface
{
	public enum EntryIdType { Unknown, Store, Folder, Message }

	public class EntryId
	{
		public byte[] Id { get; private set; }

		public EntryId()
		{
			Id = new byte[0];
		}

		public EntryId(byte[] id)
		{
			Id = id ?? new byte[0];
		}

		public EntryIdType Type
		{
			get
			{
				switch (Id.Length)
				{
					case 38: return EntryIdType.Store;
					case 46: return EntryIdType.Folder;
					case 24:
					case 70: return EntryIdType.Message;
					default: return EntryIdType.Unknown;
				}
			}
		}

		public override bool Equals(object obj)
		{
			EntryId other = obj as EntryId;
			return other != null && Id.SequenceEqual(other.Id);
		}

		public override int GetHashCode()
		{
			return Id.Aggregate(17, (hash, b) => hash * 31 + b);
		}

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			foreach (byte b in Id)
				builder.Append(b.ToString("X2"));
			return builder.ToString();
		}
	}
}
