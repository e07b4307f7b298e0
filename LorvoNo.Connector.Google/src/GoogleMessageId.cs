/*
 * Stores Google string ids as UTF-8 bytes in the base MessageId key fields, and GetGoogleId reads
 * the id back.
 */
using System.Text;

namespace LorvoNo.Connector.Google
{
    public class GoogleMessageId : LorvoNo.Connector.MessageId
    {
        public GoogleMessageId(string id, string recurrenceId)
            : base(GetExtendedKey(id), GetExtendedKey(recurrenceId), new byte[] { })
        {
        }

        public static byte[] GetExtendedKey(string id)
        {
            // Null becomes an empty array, so a null id reads back as an empty string; "abc" gives
            // three bytes and round-trips to "abc".
            if (id == null) return new byte[] { };
            return Encoding.UTF8.GetBytes(id);
        }

        public static string GetGoogleId(LorvoNo.Connector.IMessageId id)
        {
            if (id.ExtendedKey != null)
                return System.Text.Encoding.UTF8.GetString(id.ExtendedKey.Value);
            else return string.Empty;
        }
    }
}
