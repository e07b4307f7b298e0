using System;
using System.Linq;
using System.IO;

namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper
{
	public static class StreamHelper
	{
		/// <summary>
		/// Copies from one stream to another
		/// </summary>
		/// <param name="input">Input stream</param>
		/// <param name="output">Output stream</param>
		public static void CopyStream(Stream input, Stream output)
		{
			// Copies until Read returns 0; neither stream is rewound, flushed or closed here.
			byte[] buffer = new byte[4096];
			int bytes;

			while ((bytes = input.Read(buffer, 0, buffer.Length)) > 0)
			{
				output.Write(buffer, 0, bytes);
			}
		}
	}
}
