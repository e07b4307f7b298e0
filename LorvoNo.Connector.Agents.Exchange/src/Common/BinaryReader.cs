/*
 * Reads little-endian integers and byte blocks in sequence from a byte array, using a cursor that
 * only moves forward. Each read first calls CheckAvailable, which checks the bounds and advances
 * the cursor in one step, so the value is then taken from the bytes just behind the new offset.
 */
using System;

namespace LorvoNo.Connector.Agents.Exchange.Common
{
    public class BinaryReader
    {
        private byte[] data;
        private int offset;

        public int Available { get { return data.Length - offset; } }
        public bool Eof { get { return Available < 1; } }
        /// <summary>
        /// Returns the whole backing array, not only the part that has not been read yet.
        /// </summary>
        public byte[] Data { get { return data; } }

        public BinaryReader(byte[] data)
        {
            this.data = data;
        }

        public int Read32()
        {
            this.CheckAvailable(4);
            // Example: bytes 01 02 03 04 give 0x04030201, and a last byte of 0x80 or more makes
            // the result negative.
            return (data[offset-4])
                 | (data[offset-3]<<8)
                 | (data[offset-2]<<16)
                 | (data[offset-1]<<24);
        }

        public int Read16()
        {
            this.CheckAvailable(2);
            return (data[offset - 2])
                 | (data[offset - 1] << 8);
        }

        public int Read8()
        {
            this.CheckAvailable(1);
            return data[offset - 1];
        }

        public byte[] Read(int amount)
        {
            this.CheckAvailable(amount);
            byte[] result = new byte[amount];
            Array.Copy(data, offset - amount, result, 0, amount);
            return result;
        }

        public void Skip(int amount)
        {
            CheckAvailable(amount);
        }

        private void CheckAvailable(int amount)
        {
            // When too few bytes remain, the exception is thrown before the offset moves, so the
            // cursor stays where it was.
            if (offset + amount > data.Length)
            {
                throw new Exception("Premature End-Of-File");
            }

            offset += amount;
        }
    }
}
