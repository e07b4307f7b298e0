/*
 * Reversibly scrambles strings by XORing each UTF-8 byte with a fixed seed and the previous
 * plaintext byte, then Base64-encoding the result; Descramble undoes this, so
 * Descramble(Scramble(s)) returns s, and null or empty input gives empty.
 */
namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper
{
    using System;
    using System.Text;

    public static class ExchangeScramble
    {
        public static string Descramble(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;
            const byte Seed = (byte)66;
            // Throws FormatException if value is not valid Base64.
            var bytes = Convert.FromBase64String(value);

            var last = (byte)0;
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)(bytes[i] ^ Seed);
                bytes[i] = (byte)(bytes[i] ^ last);
                last = bytes[i];
            }

            return Encoding.UTF8.GetString(bytes);
        }

        public static string Scramble(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;
            const byte Seed = (byte)66;
            var bytes = Encoding.UTF8.GetBytes(value);

            var last = (byte)0;
            for (var i = 0; i < bytes.Length; i++)
            {
                var orig = bytes[i];
                bytes[i] = (byte)(bytes[i] ^ last);
                bytes[i] = (byte)(bytes[i] ^ Seed);
                // The chain uses the previous plaintext byte, not the scrambled one, so Descramble
                // can rebuild it from its own output.
                last = orig;
            }

            return Convert.ToBase64String(bytes);
        }
    }
}
