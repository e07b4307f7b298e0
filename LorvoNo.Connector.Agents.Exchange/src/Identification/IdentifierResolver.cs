/*
 * Base for provider-specific mapping between store messages and message ids, both for live
 * messages and for deleted ones known only by key. GetResolver picks the implementation. An
 * Outlook provider whose id equals InterstorProviderId gets the Interstor resolver, and any other
 * Outlook provider gets the Outlook one. Exchange gets its own resolver, and other provider types
 * get null. Splice is the shared byte-cutting helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Synchronizer;

namespace LorvoNo.Connector.Agents.Exchange.Identification
{
	public abstract class IdentifierResolver
	{
		public static EntryId InterstorProviderId = new EntryId(MessageIdByteCollection.ToByteArray("e92feb759650448683b87de522aa4948"));
		public abstract IMessageId Resolve(FolderSynchronizer folder, Message message);

		public abstract IMessageId ResolveDeleted(FolderSynchronizer folder, EntryId messageKey);

		public abstract EntryId MakeEntryId(FolderSynchronizer folder, IMessageId messageId);

		public virtual bool IsValid(FolderSynchronizer folder, EntryId messageKey)
		{
			return true;
		}

		/// <summary>
		/// Cuts value at each offset in turn and then appends the remainder if it is not empty; an
		/// offset past the end stops the cutting. For example, 24 bytes at {20} give 20 and 4
		/// bytes, 10 bytes at {16} give one 10-byte part, and 16 bytes at {16} give one part.
		/// </summary>
		public static byte[][] Splice(byte[] value, params int[] offsets)
		{
			List<byte[]> spliced = new List<byte[]>(offsets.Length + 1);

			int initialOffset = 0;

			foreach (int offset in offsets)
			{
				if (offset > value.Length)
					break;

				byte[] splicedPart = new byte[offset - initialOffset];

				Array.Copy(value, initialOffset, splicedPart, 0, splicedPart.Length);

				spliced.Add(splicedPart);

				initialOffset = offset;
			}

			if (value.Length - initialOffset > 0)
			{
				byte[] splicedPart = new byte[value.Length - initialOffset];

				Array.Copy(value, initialOffset, splicedPart, 0, splicedPart.Length);

				spliced.Add(splicedPart);
			}

			return spliced.ToArray();
		}

		public static IdentifierResolver GetResolver(ProviderType provider, EntryId providerId)
		{
			switch (provider)
			{
				case ProviderType.Outlook:
					// Uses object.Equals, so the match depends on how EntryId defines equality.
					if (object.Equals(providerId, InterstorProviderId))
						return new InterstorIdentifierResolver();
					else
						return new OutlookIdentifierResolver();

				case ProviderType.Exchange:
					return new ExchangeIdentifierResolver();
			}

			return null;
		}
	}

}
