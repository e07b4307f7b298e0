/*
 * Contract for processing one typed message under a given action and reporting the result.
 */
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Agents.SuperOffice.Backend.Dispatchers;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
    public interface IMessageHandler<TMessage> where TMessage : IMessage
    {
        MessageProcessingResult ProcessMessage(TMessage message, MessageAction action);
    }
}
