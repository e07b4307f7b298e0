/*
 * Accumulates values as raw bytes in a memory buffer and turns them into an MD5 digest, either as
 * bytes or as lowercase hex, so equal sequences of Add calls give equal hashes. Call order matters
 * and values are not separated, so adding "ab" then "c" yields the same bytes as "a" then "bc". As
 * a data value converter it yields itself or its hex digest.
 */
using LorvoNo.Connector.Plumbing;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LorvoNo.Connector
{
    public class MessageHasher : IDataValueConverter, ICloneable
    {
        private MemoryStream stream = new MemoryStream();

        public MessageHasher() { }

        public void Add(string value)
        {
            // A null string adds no bytes, so it hashes the same as skipping the call; other
            // strings are encoded as UTF-16.
            if (value != null)
            {
                Write(Encoding.Unicode.GetBytes(value));
            }
        }

        public void Add(bool value)
        {
            // Booleans go in as a four-byte int, 1 or 0.
            Add(value?1:0);
        }

        public void Add(int value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Add(int? value)
        {
            // A null value adds the same bytes as zero.
            Add(value.GetValueOrDefault());
        }

        public void Add(long value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Add(long? value)
        {
            Add(value.GetValueOrDefault());
        }

        public void Add(short value)
        {
            Write(BitConverter.GetBytes(value));
        }

        public void Add(short? value)
        {
            Add(value.GetValueOrDefault());
        }

        public void Add(DateTime value)
        {
            // Dates contribute only their tick count; the Kind is not included.
            Add(value.Ticks);
        }

        public void Add(byte[] data)
        {
            Write(data);
        }

        public void Add(byte data)
        {
            Write(new[] { data });
        }

        private void Write(byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }

        public byte[] ComputeHash()
        {
            var hasher = MD5.Create();

            stream.Flush();

            // ToArray copies the whole buffer regardless of the stream position, so hashing
            // consumes nothing and more Add calls can follow.
            var hash = hasher.ComputeHash(stream.ToArray());

            return hash;
        }

        public string ComputeHashString()
        {
            var builder = new StringBuilder();
            foreach (var @byte in ComputeHash())
                builder.Append(@byte.ToString("x02"));

            var result = builder.ToString();

            return result;
        }

        object IDataValueConverter.ConvertTo(Type sourceType, object source, Type destinationType)
        {
            // Asking for the hasher type returns this instance; every other target gets the hex
            // digest, converted from string.
            if (destinationType == typeof(MessageHasher))
                return this;

            var result = DataValueDefaultConverter.Instance.ConvertTo(sourceType,ComputeHashString(), destinationType);

            return result;
        }

        public object Clone()
        {
            var result = this.MemberwiseClone() as MessageHasher;

            stream.Flush();
            // The clone gets its own buffer holding a copy of the bytes so far, so bytes added to
            // the original afterwards do not appear in the clone.
            result.stream = new MemoryStream(stream.ToArray());

            return result;
        }
    }
}
