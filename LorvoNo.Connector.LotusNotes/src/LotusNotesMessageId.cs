/*
 * Builds message IDs from hexadecimal Notes IDs and reads them back. The extended key is the bytes
 * of the parent ID. The child key is the eight-byte tick count of the instance's original start
 * followed by the bytes of the child ID. The static getters reverse these layouts from ExtendedKey
 * and InstanceKey, so GetChildKey and GetNotesChildId/GetNotesChildOriginalDateTime must change
 * together.
 */
using System;
using System.IO;
using System.Linq;

using HexStringConverter = LorvoNo.Connector.Exchange.Proxy.Common.HexStringConverter;

namespace LorvoNo.Connector.Lotus.Notes {
    public class LotusNotesMessageId : MessageId {
        public LotusNotesMessageId(string notesId)
            : base(LotusNotesMessageId.GetExtendedKey(notesId), new byte[0], new byte[0]) {
        }

        public LotusNotesMessageId(string notesId, string childId, DateTime originalDateTime)
            : base(LotusNotesMessageId.GetExtendedKey(notesId), LotusNotesMessageId.GetChildKey(childId, originalDateTime), new byte[0]) {
        }

        public static byte[] GetExtendedKey(string notesId) {
            // A null ID yields an empty key instead of an exception.
            return notesId == null ? new byte[] { } : HexStringConverter.ToByteArray( notesId );
        }

        public static byte[] GetChildKey(string notesId, DateTime originalDateTime) {
            MemoryStream memoryStream;
            BinaryWriter writer;

            if (notesId == null) {
                return  new byte[] { };
            }
            // cache the original date time of the child.
            // we need this to map the child to the proper recurrence pattern instance.
            memoryStream = new MemoryStream();
            writer = new BinaryWriter(memoryStream);
            // BinaryWriter writes the Int64 ticks as exactly 8 bytes, which is the fixed prefix
            // length the readers below rely on.
            writer.Write(originalDateTime.Ticks);
            writer.Write(HexStringConverter.ToByteArray(notesId));
            writer.Flush();

            return memoryStream.ToArray();
        }

        public static string GetNotesId(IMessageId id) {
            // When there is no extended key, the result is an empty string rather than null.
            return id.ExtendedKey == null ? string.Empty : HexStringConverter.ToString( id.ExtendedKey.Value );
        }

        public static string GetNotesChildId(IMessageId id) {
            if ( id.InstanceKey != null ) {
				MemoryStream memoryStream = new MemoryStream(id.InstanceKey.Value);
				BinaryReader reader = new BinaryReader(memoryStream);
				// Reading the 8 tick bytes first leaves the reader positioned at the ID bytes; a
				// key shorter than 8 bytes throws EndOfStreamException.
				DateTime origDate = new DateTime(reader.ReadInt64());
				// Everything after the 8-byte prefix is the child ID, so the remaining length is
				// the total length minus 8.
				return HexStringConverter.ToString(reader.ReadBytes((int)memoryStream.Length - 8));
            } else {
                return string.Empty;
            }
        }

        public static DateTime GetNotesChildOriginalDateTime(IMessageId id) {
            if ( id.InstanceKey != null ) {
                // Only ticks are stored, so the returned DateTime always has Kind Unspecified,
                // whatever Kind the original value had.
                return new DateTime(new BinaryReader(new MemoryStream(id.InstanceKey.Value)).ReadInt64());
            } else {
                return DateTime.MinValue;
            }
        }
    }
}
