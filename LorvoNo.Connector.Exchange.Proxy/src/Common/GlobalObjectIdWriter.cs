/*
 * Serializes a GlobalObjectId as: blob id, 4 date bytes or zeros, the creation FILETIME as two
 * 32-bit halves, 8 reserved zero bytes, then a 32-bit length and the data.
 */
namespace LorvoNo.Connector.Exchange.Proxy.Common
{
	public static class GlobalObjectIdWriter
	{
		/// <summary>
		/// When clean is true, the year, month and day bytes become zeros, so the date parts do not
		/// affect the output.
		/// </summary>
		static byte[] Write(GlobalObjectId guid, bool clean)
		{
			// join everything into a buffer for EWS
			BinaryWriter writer = new BinaryWriter();
			writer.Write(guid.BlobId);

			if (clean)
			{
				writer.Write32(0);
			}
			else
			{
				// Year keeps its low 16 bits; month and day keep their low 8 bits each.
				writer.Write16(guid.Year);
				writer.Write8(guid.Month);
				writer.Write8(guid.Day);
			}

			// file time filetimes
			var ft = guid.CreationDate.ToFileTime();
			var th = ft >> 32;
			writer.Write32((int)(ft & 0xFFFFFFFF));
			writer.Write32((int)(th & 0xFFFFFFFF));

			// reserved
			writer.Write32(0);
			writer.Write32(0);

			// Null Data is written as a zero length with no bytes after it.
			if (guid.Data == null)
			{
				writer.Write32(0);
			}
			else
			{
				writer.Write32(guid.Data.Length);
				writer.Write(guid.Data);
			}

			return writer.GetData();
		}

		public static byte[] Write(GlobalObjectId guid)
		{
			return Write(guid, false);
		}

		public static byte[] WriteClean(GlobalObjectId guid)
		{
			return Write(guid, true);
		}
	}
}
