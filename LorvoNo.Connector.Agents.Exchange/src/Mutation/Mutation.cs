/*
 * Holds one message change: the affected item's EntryId and the MessageAction taken on it. Both
 * setters are internal, so only this assembly fills them in.
 */
using System;
using LorvoNo.Connector.Exchange.Interface;

namespace LorvoNo.Connector.Agents.Exchange.Mutation
{
  public class Mutation
  {
    private EntryId messageId;
    private MessageAction action;

    public EntryId MessageId
    {
      get { return this.messageId; }
      internal set { this.messageId = value; }
    }

    public MessageAction Action
    {
      get { return this.action; }
      internal set { this.action = value; }
    }
  }
}
