/*
 * Holds a user number, a message number and a message type, and converts them to and from a text
 * token of the form "user#message#type". For example, user 12, message 345 and a type whose value
 * is 1 become "12#345#1", and Parse turns that back into the same three values.
 */
using System;

namespace LorvoNo.Connector.Lotus.Notes {
    public class LotusNotesMessageIdToken {
        protected LotusNotesMessageType type;
        protected Int32 userId;
        protected Int32 messageId;

        public LotusNotesMessageType MessageType {
            get {
                return type;
            }
            set {
                type = value;
            }
        }

        public Int32 UserId {
            get {
                return userId;
            }
            set {
                userId = value;
            }
        }

        public Int32 MessageId {
            get {
                return messageId;
            }
            set {
                messageId = value;
            }
        }

        public LotusNotesMessageIdToken() {
        }

        public LotusNotesMessageIdToken(Int32 userId, Int32 messageId, LotusNotesMessageType messageType) {
            type = messageType;
            this.userId = userId;
            this.messageId = messageId;
        }

        public override string ToString() {
            // The type is written as its integer value, so renumbering LotusNotesMessageType
            // changes the meaning of stored tokens.
            return userId + "#" + messageId + "#" + ((Int32)type);
        }

        /// <summary>
        /// A null token throws NullReferenceException from Split; a token with other than three
        /// parts throws ArgumentException.
        /// </summary>
        public static LotusNotesMessageIdToken Parse(string token) {
            string[] parts = token.Split(new char[] { '#' });
            if (parts == null || parts.Length != 3) {
                throw new ArgumentException("Unable to parse message token: " + token);
            }

            // A non-numeric part throws FormatException, and the enum cast accepts any integer
            // without checking it is a defined type.
            return new LotusNotesMessageIdToken() {
                userId = Int32.Parse(parts[0]),
                messageId = Int32.Parse(parts[1]),
                type = (LotusNotesMessageType)Int32.Parse(parts[2])
            };
        }
    }
}
