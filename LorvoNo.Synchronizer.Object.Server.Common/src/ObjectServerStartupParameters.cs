/*
 * Packs the server id and parent process id into one command-line token and back: each value is
 * base64 of its UTF-16 bytes, joined with '|', which base64 never contains.
 */
using System;
using System.Text;

namespace LorvoNo.Synchronizer.Object.Server.Common
{
    public class ObjectServerStartupParameters
    {
        public string ServerId;
        public int ParentProcessId;

        public ObjectServerStartupParameters() { }

        public static ObjectServerStartupParameters Load(string serialized) {
            // Return if not a valid serialization
            string[] vals = (serialized ?? string.Empty).Split('|');
            // Null, empty or single-part input returns null; parts past the second are decoded but
            // ignored.
            if (vals.Length < 2) return null;

            // Decode all
            for (int i = 0; i < vals.Length; i++) {
                // Bad base64 or a non-numeric process id throws instead of returning null.
                var encodedBytes = System.Convert.FromBase64String(vals[i]);
                vals[i] = System.Text.Encoding.Unicode.GetString(encodedBytes);
            }
            
            return new ObjectServerStartupParameters()
            {
                ServerId = vals[0],
                ParentProcessId = int.Parse(vals[1])
            };
        }

        /// <summary>
        /// Example: ServerId "a" and ParentProcessId 5 give "YQA=|NQA=".
        /// </summary>
        public string Save() { 
            StringBuilder result = new StringBuilder();
            result.Append(GetEncodedString(ServerId));
            result.Append("|");
            result.Append(GetEncodedString(ParentProcessId.ToString()));
            return result.ToString();
        }

        public static string GetEncodedString(string value) {
            return System.Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(value ?? String.Empty));
        }

    }
}
