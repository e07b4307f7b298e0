/*
 * Callback signature receiving a data agent and a message.
 */
namespace LorvoNo.Connector
{
	public delegate void MessageInitializeDelegate(IDataAgent agent, IMessage message);
}
