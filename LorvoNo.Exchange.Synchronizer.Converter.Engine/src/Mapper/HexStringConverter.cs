/*
 * Converts between byte arrays and hex text, using two characters per byte, so that binary values
 * can be stored or compared as strings.
 */
using System;
using System.Text;

namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper
{
    public static class HexStringConverter
    {
        public static string ToString(byte[] value)
        {
            StringBuilder buffer = new StringBuilder();
            // A null array gives an empty string.
            if (value != null)
            {
                foreach (byte b in value)
                {
                    // Pads each byte to two lowercase digits, for example 10 gives "0a" and 255
                    // gives "ff".
                    buffer.Append(b.ToString("x02"));
                }
            }

            return buffer.ToString();
        }

        public static byte[] ToByteArray(string hexString)
        {
            // A null input is treated as empty and gives an empty array.
            hexString = hexString ?? string.Empty;
            int length = hexString.Length;
            byte[] data = new byte[length / 2];

            for (int x = 0; x < length; x += 2)
            {
                // Reads each pair of characters as one byte in base 16, for example "0aff" gives
                // {10, 255}.
                data[x / 2] = System.Convert.ToByte(hexString.Substring(x, 2), 16);
            }

            return data;
        }
    }
}
