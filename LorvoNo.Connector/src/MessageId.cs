/*
 * Represents a message identity made of up to three byte keys (extended, instance and folder),
 * each wrapped in a collection that converts between raw bytes and lowercase hex text. A MessageId
 * can be built from bytes or from hex strings. As a data value converter, it hands out its
 * extended key as bytes, as hex, or as itself.
 */
using LorvoNo.Connector.Plumbing;
using System;
using System.Text;

namespace LorvoNo.Connector
{
    public class MessageIdByteCollection
    {
        private byte[] value;

        public byte[] Value
        {
            get { return value; }
        }

        public MessageIdByteCollection(byte[] value)
        {
            this.value = value;
        }

        public MessageIdByteCollection(string value)
        {
            // Parses hex text, two characters per byte.
            this.value = ToByteArray(value);
        }

        /// <summary>
        /// Lets a collection be used where a byte array is expected; a null collection yields null
        /// rather than throwing.
        /// </summary>
        public static implicit operator byte[](MessageIdByteCollection collection)
        {
            if (collection != null)
            {
                return collection.value;
            }

            return null;
        }

        /// <summary>
        /// Writes two lowercase hex digits per byte, so {0x0A, 0x1F} gives "0a1f"; a null array
        /// gives an empty string.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            if (value != null)
            {
                foreach (var item in value)
                    builder.Append(item.ToString("x02"));
            }
            return builder.ToString();
        }

        public static byte[] ToByteArray(string hexString)
        {
            // Null is treated as empty and yields an empty array.
            hexString = hexString ?? string.Empty;
            var numberChars = hexString.Length;
            // An even length is required: for "0a1" the array has one slot and the second pass
            // asks Substring for two characters from index 2, which throws; non-hex characters
            // make Convert.ToByte throw FormatException.
            var bytes = new byte[numberChars / 2];
            for (var i = 0; i < numberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hexString.Substring(i, 2), 16);
            return bytes;
        }
    }

    /// <summary>
    /// Message Id type such as TFS Work Item Identifier
    /// </summary>
    public class MessageId : IMessageId, IDataValueConverter
    {
        private MessageIdByteCollection extendedKey;
        private MessageIdByteCollection instanceKey;
        private MessageIdByteCollection folderKey;

        public MessageIdByteCollection ExtendedKey
        {
            get { return extendedKey;}
        }

        public MessageIdByteCollection InstanceKey
        {
            get { return instanceKey;  }
        }

        public MessageIdByteCollection FolderKey
        {
            get { return folderKey; }
        }

        public MessageId(byte[] extendedKey,byte[] instanceKey,byte[] folderKey)
        {
            // Each key is wrapped even when its array is null, so these properties are not null
            // after this constructor, though Value may be.
            this.extendedKey = new MessageIdByteCollection(extendedKey);
            this.instanceKey = new MessageIdByteCollection(instanceKey);
            this.folderKey = new MessageIdByteCollection(folderKey);
        }

        public MessageId(string extendedKey,string instanceKey)
        {
            // Null or empty strings leave the key null rather than wrapping an empty array; the
            // folder key stays null with this constructor.
            if (!string.IsNullOrEmpty(extendedKey))
            {
                this.extendedKey = new MessageIdByteCollection(extendedKey);
            }

            if (!string.IsNullOrEmpty(instanceKey))
            {
                this.instanceKey = new MessageIdByteCollection(instanceKey);
            }
        }

        object IDataValueConverter.ConvertTo(Type sourceType, object source, Type destinationType)
        {
            if (destinationType == typeof(MessageId) || destinationType == typeof(IMessageId))
            {
                return this;
            }

            // Byte and string requests both return null when there is no extended key.
            if (destinationType == typeof(byte[]))
            {
                if (extendedKey != null)
                {
                    return extendedKey.Value;
                }

                return null;
            }

            if (destinationType == typeof(string))
            {
                if (extendedKey != null)
                {
                    return extendedKey.ToString();
                }

                return null;
            }

            // Any other target type is given the extended key collection object itself, not its
            // bytes or text.
            return DataValueDefaultConverter.Instance.ConvertTo(sourceType, extendedKey, destinationType);
        }
    }
}
