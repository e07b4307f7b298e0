/*
 * Parses a buffer laid out as GlobalObjectIdWriter writes it, reading each field in order; the
 * one-byte month and day are widened to Int16, and the data length comes from a 4-byte count.
 */
using System;

namespace LorvoNo.Connector.Exchange.Messages
{
	using LorvoNo.Connector.Agents.Exchange.Common;

	public static class GlobalObjectIdReader
	{
		public static GlobalObjectId Parse(byte[] buffer)
		{
			BinaryReader reader = new BinaryReader(buffer);
			GlobalObjectId result = new GlobalObjectId()
			{
				BlobId = reader.Read(16),
				Year = (Int16)reader.Read16(),
				Month = (Int16)reader.Read8(),
				Day = (Int16)reader.Read8()
			};

			Int64 temp = reader.Read32();
			// The low half comes first, so low 0x00000001 and high 0x00000002 give file time
			// 0x0000000200000001.
			Int64 ticks = ((Int64)reader.Read32()) << 32 | temp ;
			result.CreationDate = DateTime.FromFileTimeUtc(ticks);

			reader.Skip(8);
			result.Data = reader.Read(reader.Read32());
			return result;
		}
	}
}
