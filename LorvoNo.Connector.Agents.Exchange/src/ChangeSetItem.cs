/*
 * Holds one reported change: the affected message's entry id and the action applied to it. Both
 * values can be reassigned after construction.
 */
using System;
using LorvoNo.Connector.Exchange.Interface;

namespace LorvoNo.Connector.Agents.Exchange
{
    public class ChangeSetItem
    {
        private EntryId id;
        private MessageAction action;

        public EntryId MessageId
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public MessageAction Action
        {
            get { return this.action; }
            set { this.action = value; }
        }

        public ChangeSetItem(EntryId id, MessageAction action)
        {
            this.id = id;
            this.action = action;
        }
    }
}
