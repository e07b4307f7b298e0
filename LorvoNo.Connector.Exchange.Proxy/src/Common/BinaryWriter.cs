/*
 * Builds a byte buffer in memory by appending little-endian integers or raw byte arrays; GetData
 * returns a copy of everything written so far.
 */
using System.IO;

namespace LorvoNo.Connector.Exchange.Proxy.Common
{
	public class BinaryWriter
	{
		readonly MemoryStream stream;

		public BinaryWriter()
		{
			this.stream = new MemoryStream();
		}

		/// <summary>
		/// Only the low 8 bits are kept, so 0x1FF writes the single byte 0xFF.
		/// </summary>
		public void Write8(int value)
		{
			this.stream.WriteByte((byte)(value & 0xFF));
		}

		/// <summary>
		/// Only the low 16 bits are kept; 0x1234 is written as the bytes 34 12.
		/// </summary>
		public void Write16(int value)
		{
			byte[] temp = new byte[] 
				{
					// Little-endian
					(byte)(value & 0xFF),
					(byte)((value >> 8) & 0xFF),
				};
			this.stream.Write(temp, 0, 2);
		}

		public void Write32(int value)
		{
			byte[] temp = new byte[] 
				{
					// Little-endian
					(byte)(value & 0xFF),
					(byte)((value >> 8) & 0xFF),
					(byte)((value >> 16) & 0xFF),
					(byte)((value >> 24) & 0xFF),
				};
			this.stream.Write(temp, 0, 4);
		}

		public void Write(byte[] data)
		{
			// The data array cannot be null, because its Length is read.
			this.stream.Write(data, 0, data.Length);
		}

		/// <summary>
		/// The stream is not reset, so writes after GetData append to the same buffer.
		/// </summary>
		public byte[] GetData()
		{
			this.stream.Flush();
			return this.stream.ToArray();
		}
	}
}
