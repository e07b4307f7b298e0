using System;
using System.Text;

namespace LorvoNo.Connector.Exchange.Proxy.Common
{
	public static class HexStringConverter
	{
		/// <summary>
		/// Null gives an empty string; each byte becomes two lowercase digits, so {0xAB, 0x01}
		/// gives "ab01".
		/// </summary>
		public static string ToString(byte[] value) 
		{
			StringBuilder builder = new StringBuilder();

			if (value != null) 
			{
				foreach (byte b in value) 
				{
					//Append the hex value.
					builder.Append(b.ToString("x02"));
				}
			}

			return builder.ToString();
		}
	
		/// <summary>
		/// Null is treated as empty and gives an empty array.
		/// </summary>
		public static byte[] ToByteArray(string hexString) 
		{
			hexString = hexString ?? string.Empty;

			//Size of resulting byte array
			int length = hexString.Length;
			byte[] returnBytes = new byte[length / 2];

			//Parse through and write out the bytes
			for (int i = 0; i < length; i += 2)
			{
				// Every pair of characters must be hex digits, or Convert.ToByte throws; an odd
				// length also throws on the final single character.
				returnBytes[i / 2] = Convert.ToByte(hexString.Substring(i, 2), 16);
			}

			return returnBytes;
		}
	}
}
