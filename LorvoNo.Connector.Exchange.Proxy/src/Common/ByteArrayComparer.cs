/*
 * Compares byte arrays by content rather than by reference, so arrays with equal bytes act as the
 * same dictionary or set key.
 */
using System.Collections.Generic;

namespace LorvoNo.Connector.Exchange.Proxy.Common
{
	public class ByteArrayComparer : IEqualityComparer<byte[]>
	{
		public bool Equals(byte[] x, byte[] y)
		{
			if (x.Length != y.Length)
			{
				return false;
			}
			
			for (int i = 0; i < x.Length; i++)
			{
				if (x[i] != y[i])
				{
					return false;
				}
			}

			return true;
		}

		public int GetHashCode(byte[] obj)
		{
			int result = 0;

			for (int i = 0; i < obj.Length; i++)
			{
				// Rolling hash over every byte; {1, 2} gives 1 * 37 + 2 = 39. Long arrays overflow
				// int, which wraps in the default unchecked context.
				result = (result * 37) + obj[i];
			}

			return result;
		}
	}
}
