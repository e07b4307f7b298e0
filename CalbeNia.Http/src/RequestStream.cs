/*
 * Buffered wrapper around the client stream: ReadLine pulls bytes one at a time from a 4096-byte
 * read-ahead buffer, and Read serves the body from the same buffer, so bytes fetched past the
 * headers are not lost. Writes go straight to the underlying stream; seeking and length changes
 * are not supported.
 */
using System;
using System.IO;
using System.Text;

namespace CalbeNia.Http
{
    /// <summary>
    /// Utilty class for reading line
    /// </summary>
    public class RequestStream : Stream
    {
        private Stream stream;
        private Encoding encoding;
        private byte[] buffer = new byte[4096];
        /// <summary>
        /// buffer[position..length) is the unread part; both start at 0, so the first read finds
        /// nothing buffered and refills.
        /// </summary>
        private int position;
        private int length;

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            // Writing is forwarded unbuffered, so this depends on the wrapped stream.
            get { return stream.CanWrite; }
        }

        public override void Flush()
        {
            stream.Flush();
        }

        public override long Length
        {
            get { return stream.Length; }
        }

        public override long Position
        {
            get
            {
                return stream.Position;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="stream">Stream</param>
        public RequestStream(Stream stream)
            : this(stream, Encoding.ASCII)
        {
        }

        public RequestStream(Stream stream, Encoding encoding)
        {
            this.stream = stream;
            this.encoding = encoding;
        }

        /// <summary>
        /// Buffered Read
        /// </summary>
        /// <param name="into">receiving buffer</param>
        /// <param name="offset">receiving buffer offset</param>
        /// <param name="count">number of bytes to read</param>
        /// <returns>size actually read</returns>
        protected int ReadBuffered(byte[] into, int offset, int count)
        {
            int wrote = 0;
            while (count > 0)
            {
                // For example, count 10 with 3 bytes buffered copies 3, refills, then copies 7 on
                // the next pass.
                int copySize = Math.Min(count, length - position);
                Buffer.BlockCopy(buffer, position, into, offset + wrote, copySize);
                position += copySize;
                count -= copySize;
                wrote += copySize;

                if (count > 0)
                {
                    length = stream.Read(buffer, 0, buffer.Length);
                    // At end of stream this returns the partial count, possibly 0.
                    if (length <= 0)
                        return wrote;

                    position = 0;
                }
            }

            return wrote;
        }

        /// <summary>
        /// Read single character
        /// </summary>
        /// <returns>converted value</returns>
        protected int ReadBufferedChar()
        {
            // read single byte
            byte[] ch = new byte[1];
            if (ReadBuffered(ch, 0, ch.Length) < ch.Length)
                return -1;

            // Each byte becomes one character; with the default ASCII encoding a byte above 127
            // becomes '?'.
            return encoding.GetChars(ch, 0, 1)[0];
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return ReadBuffered(buffer, offset, count);
        }

        /// <summary>
        /// Read one line
        /// </summary>
        /// <returns>Whole Line</returns>
        public string ReadLine()
        {
            StringBuilder builder = new StringBuilder();
            int ch;
            while ((ch = ReadBufferedChar()) != -1)
            {
                // LF ends the line and is not kept; a trailing CR is trimmed below.
                if (ch == 10)
                    break;

                builder.Append((char)ch);
            }

            // Nothing read means end of stream or a bare LF, both reported as null. A CR LF blank
            // line reaches here as "\r" and comes back as an empty string.
            if (builder.Length < 1)
                return null;

            return builder.ToString().TrimEnd("\r\n".ToCharArray());
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            stream.Write(buffer, offset, count);
        }
    }
}
