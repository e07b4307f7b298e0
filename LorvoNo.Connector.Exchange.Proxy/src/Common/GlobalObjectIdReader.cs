/*
 * Parses the byte layout that GlobalObjectIdWriter.Write produces back into a GlobalObjectId.
 */
using System;

namespace LorvoNo.Connector.Exchange.Proxy.Common
{
	public static class GlobalObjectIdReader
	{
		public static GlobalObjectId Parse(byte[] buffer)
		{
			BinaryReader reader = new BinaryReader(buffer);
			GlobalObjectId result = new GlobalObjectId();
			result.BlobId = reader.Read(16);
			result.Year = (short)reader.Read16();
			result.Month = (short)reader.Read8();
			result.Day = (short)reader.Read8();
			long tl = reader.Read32();
			long th = reader.Read32();
			// Joins two 32-bit halves into a 64-bit FILETIME; masking the low half keeps a
			// negative value from filling the high 32 bits with ones.
			long ft = (th << 32) | (tl & 0xFFFFFFFFL);

			result.CreationDate = DateTime.FromFileTimeUtc(ft);
			
			// Skips the 8 reserved bytes, which the writer fills with zeros.
			reader.Skip(8);
			// A 32-bit length prefix gives the number of data bytes that follow.
			result.Data = reader.Read(reader.Read32());

			return result;
		}
	}
}
