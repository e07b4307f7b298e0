using System;

namespace LorvoNo.Connector.Exchange.Proxy.Common
{
    public class BinaryReader
    {
        private byte[] data;

        private int offset;

        /// <summary>
        /// How many octets (bytes) of data are still available for reading
        /// </summary>
        public int Available
        {
            get { return data.Length - offset; }
        }

        /// <summary>
        /// Whether we have reached the end of the data
        /// </summary>
        public bool Eof
        {
            get { return Available < 1; }
        }

        /// <summary>
        /// Underlying data (read-only)
        /// </summary>
        public byte[] Data
        {
            get { return data; }
        }

        #region interface methods

        /// <summary>
        /// Initialize a new BinaryReader using the given binary data
        /// </summary>
        /// <param name="data"></param>
        public BinaryReader(byte[] data)
        {
            this.data = data;
        }

        /// <summary>
        /// Read the next little-endian encoded 32-bit/4-octet unsigned integer
        /// </summary>
        /// <returns></returns>
        public int Read32()
        {
            CheckAvailable(4);
            // CheckAvailable has already moved offset forward, so the bytes just consumed sit at
            // offset minus 4 through offset minus 1. If byte 3 is 0x80 or higher, the result is
            // negative, because it is stored as a signed int.
            return (data[offset - 4] | data[offset - 3] << 8 | data[offset - 2] << 16 | data[offset - 1] << 24);
        }

        /// <summary>
        /// Read the next little-endian encoded 16-bit/2-octet unsigned integer
        /// </summary>
        /// <returns></returns>
        public int Read16()
        {
            CheckAvailable(2);
            return (data[offset - 2] | data[offset - 1] << 8);
        }

        /// <summary>
        /// Read the next 8-bit/1-octet unsigned integer
        /// </summary>
        /// <returns></returns>
        public int Read8()
        {
            CheckAvailable(1);
            return (data[offset - 1]);
        }

        /// <summary>
        /// Read the next segment of data
        /// </summary>
        /// <param name="amount">no. of octets to read</param>
        /// <returns>The next segment of data as a byte array</returns>
        public byte[] Read(int amount)
        {
            CheckAvailable(amount);

            var result = new byte[amount];

            Array.Copy(data, offset - amount, result, 0, amount);

            return result;
        }

        /// <summary>
        /// Continue reading data, but skip over a given amount of data
        /// </summary>
        /// <param name="amount"></param>
        public void Skip(int amount)
        {
            // Skipping simply advances the offset; it fails with the same error when too few bytes
            // remain.
            CheckAvailable(amount);
        }

        /// <summary>
        /// Throws an exception if we don't have the requested amount of data available
        /// </summary>
        /// <param name="amount"></param>
        private void CheckAvailable(int amount)
        {
            if (offset + amount > data.Length)
                throw new Exception("Premature End-Of-File");

            offset += amount;
        }

        #endregion
    }
}
