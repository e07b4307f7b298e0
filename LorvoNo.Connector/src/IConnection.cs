/*
 * Links a source agent and a sink agent and accepts posted messages, optionally along with the
 * sending agent.
 */
namespace LorvoNo.Connector
{
	public interface IConnection
	{
		IDataAgent Source { get; }
		IDataAgent Sink { get; }

		MessageProcessingResult PostMessage(IMessage message, MessageAction action);
		MessageProcessingResult PostMessage(IDataAgent sender, IMessage message, MessageAction action);
	}
}
