/*
 * Holds the state for one Exchange message: its id, a change key, and the time of last access,
 * which the state stores refresh when the entry is read and use to expire idle entries.
 */
using System;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Agents.Exchange;

namespace LorvoNo.Connector.Agents.Exchange.MessageState
{
    public class MessageStateItem : IMessageState
    {
        private ExchangeId id;
        private ExchangeChangeId changeKey;
        private DateTime lastUsed;

        public ExchangeId Id
        {
            get { return id; }
            set { id = value; }
        }

        public ExchangeChangeId ChangeKey
        {
            get {return changeKey;}
            set {changeKey = value;}
        }

        public DateTime LastUsed
        {
            get { return lastUsed; }
            set { lastUsed = value; }
        }
    }
}
