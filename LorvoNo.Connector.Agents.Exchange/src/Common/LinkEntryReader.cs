/*
 * Reads a buffer laid out as a 32-bit entry count, a second 32-bit value that is skipped, then
 * entries that each carry a 32-bit size and are padded to four bytes. HasMore and NextEntry share
 * the index field, and NextEntry returns null once Count entries have been read.
 */
using System;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Agents.Exchange.Common
{
    public class LinkEntryReader
    {
        private BinaryReader reader;
        private int count;
        private int index;

        public int Count { get { return count; } }
        public int Index { get { return index; } }

        public LinkEntryReader(byte[] entryData)
        {
            reader = new BinaryReader(entryData);
            InitializeReader();
        }

        protected void InitializeReader()
        {
            count = reader.Read32();
            reader.Read32();
        }

        public bool HasMore()
        {
            return index < count;
        }

        public ExchangeId NextEntry()
        {
            if (index >= count)
            {
                return null;
            }

            int size = reader.Read32();
            ExchangeId id = ParseEntryId(reader.Read(size));

            // Entries are padded to a multiple of four bytes. For example, a size of 10 gives rest
            // 2, so 2 bytes are skipped before the next size is read.
            int rest = size & 3;
            if (rest > 0)
            {
                reader.Skip(4 - rest);
            }

            index++;

            return id;
        }

        protected ExchangeId ParseEntryId(byte[] data)
        {
            var reader = new BinaryReader(data);
            // The id sits after a fixed 32-byte prefix, stored as a 32-bit length followed by that
            // many bytes.
            reader.Skip(32);
            int length = reader.Read32();

            return new ExchangeId(reader.Read(length));
        }
    }
}
