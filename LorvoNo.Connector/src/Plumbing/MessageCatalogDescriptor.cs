/*
 * Immutable description of a message type in a catalog, with flags for whether it may be read and
 * written; all three values are fixed at construction.
 */
using System;

namespace LorvoNo.Connector
{
    public class MessageCatalogDescriptor
    {
        private Type type;
        private bool readable;
        private bool writable;

        public Type Type { get { return type; } }
        public bool Readable { get { return readable; } }
        public bool Writable { get { return writable; } }

        public MessageCatalogDescriptor(Type message, bool readable, bool writable)
        {
            type = message;
            this.readable = readable;
            this.writable = writable;
        }
    }
}
