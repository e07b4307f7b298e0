using System;

namespace LorvoNo.Connector.Exchange.Messages
{
	/// <summary>
	/// writes the global object id.
	/// 
	/// The written layout is
	/// 
	///		16				bytes		blobId
	///		2				bytes		Year (0 when clean)
	///		1				bytes		Month (0 when clean)
	///		1				bytes		Day (0 when clean)
	///		8				bytes		Creation (file time)
	///		8				bytes		0
	///		4				bytes		size of associated data
	///		<associated>	bytes		associated data
	/// </summary>
	public static class GlobalObjectIdWriter
	{
		public static byte[] Write(GlobalObjectId guid)
		{
			return Write(guid, false);
		}

		public static byte[] WriteClean(GlobalObjectId guid)
		{
			return Write(guid, true);
		}

		private static byte[] Write(GlobalObjectId guid, bool clean)
		{
			LorvoNo.Connector.Agents.Exchange.Common.BinaryWriter wr = new Agents.Exchange.Common.BinaryWriter();
			wr.Write(guid.BlobId);
			// Clean form writes four zero bytes, keeping the layout the same size as the dated
			// form.
			if (clean)
			{
				// no year/month/dat (4bytes)
				wr.Write32(0);
			}
			else
			{
				wr.Write16(guid.Year);
				wr.Write8(guid.Month);
				wr.Write8(guid.Day);
			}
			// ToFileTime converts to UTC file time, so a local or unspecified CreationDate is
			// shifted before writing.
			Int64 ticks = guid.CreationDate.ToFileTime();
			Int64 high = ticks >> 32;
			wr.Write32((Int32)(ticks & 0xFFFFFFFF));
			wr.Write32((Int32)(high & 0xFFFFFFFF));

			wr.Write32(0);
			wr.Write32(0);

			// Null data is written as length zero with no payload.
			if (guid.Data == null)
			{
				wr.Write32(0);
			}
			else
			{
				wr.Write32(guid.Data.Length);
				wr.Write(guid.Data);
			}

			return wr.GetData();
		}
	}
}
