/*
 * Copies a stream from its current position to its end in 4 KB chunks, without flushing or closing
 * either stream.
 */
using System.IO;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Common
{
	public static class StreamHelper
	{
		public static void CopyStream(Stream input, Stream output)
		{
			var buffer = new byte[4096];
			int read;
			while ((read = input.Read(buffer, 0, buffer.Length)) > 0) {
				output.Write(buffer, 0, read);
			}
		}
	}
}
