/*
 * Gives access to an opened message, plus a call to close it.
 */
namespace LorvoNo.Connector
{
	public interface IMessageHandle
	{
		IMessage Message { get; }
		void CloseMessage();
	}
}
