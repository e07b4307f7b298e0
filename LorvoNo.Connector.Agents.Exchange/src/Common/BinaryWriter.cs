/*
 * Builds a byte buffer in memory by appending little-endian integers and raw byte blocks, which is
 * the same layout that BinaryReader reads back.
 */
using System.IO;

namespace LorvoNo.Connector.Agents.Exchange.Common
{
    public class BinaryWriter
    {
        private MemoryStream stream;

        public BinaryWriter()
        {
            stream = new MemoryStream();
        }

        public void Write8(int value)
        {
            // Only the low 8 bits are kept, so 0x1FF writes 0xFF.
            stream.WriteByte((byte)(value & 0xFF));
        }

        public void Write16(int value)
        {
            byte[] data = new byte[2];
            data[0] = (byte)(value & 0xFF);
            data[1] = (byte)((value >> 8) & 0xFF);
            stream.Write(data, 0, 2);
        }

        public void Write32(int value)
        {
            byte[] data = new byte[4];
            // Example: 0x04030201 is written as the bytes 01 02 03 04.
            data[0] = (byte)(value & 0xFF);
            data[1] = (byte)((value >> 8) & 0xFF);
            data[2] = (byte)((value >> 16) & 0xFF);
            data[3] = (byte)((value >> 24) & 0xFF);
            stream.Write(data, 0, 4);
        }

        public void Write(byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }

        public byte[] GetData()
        {
            stream.Flush();
            // ToArray copies the contents and leaves the stream open, so writing can continue
            // after this call.
            return stream.ToArray();
        }
    }
}
