/*
 * Provides the byte-splitting helper that both identifier resolvers inherit and use to cut ids
 * into fixed-size parts.
 */
using System.Collections.Generic;

namespace LorvoNo.Connector.Exchange.MessagingApi.Identification
{
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
    public abstract class IdentifierResolver
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
    {

        #region Public methods

        /// <summary>
        /// Offsets are absolute positions in ascending order. Each part runs from the previous
        /// offset to the current one, and any bytes after the last offset form a final part.
        /// Example: 24 bytes with offset 20 gives {20 bytes, 4 bytes}. A smaller offset after a
        /// larger one yields a negative array size and throws.
        /// </summary>
        public static byte[][] Splice(byte[] value, params int[] offsets)
        {
            var splicedArrays = new List<byte[]>(offsets.Length + 1);
            int previousOffset = 0;


            foreach (var offset in offsets)
            {
                // An offset past the end stops the splitting, and the rest of the value goes into
                // the tail part.
                if (offset > value.Length)
                {
                    break;
                }

                var splicedArray = new byte[offset - previousOffset];
                System.Array.Copy(value, previousOffset, splicedArray, 0, splicedArray.Length);

                splicedArrays.Add(splicedArray);

                previousOffset = offset;
            }

            // The tail is added only if bytes remain, so an offset equal to the length produces no
            // empty last part.
            if ((value.Length - previousOffset) > 0)
            {
                var splicedArray = new byte[value.Length - previousOffset];
                System.Array.Copy(value, previousOffset, splicedArray, 0, splicedArray.Length);

                splicedArrays.Add(splicedArray);
            }

            return splicedArrays.ToArray();
        }
        #endregion
    }
}
