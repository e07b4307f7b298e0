/*
 * Looks up a message's fields by name; MessageContext backs this with a field container.
 */
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector
{
	public interface IMessageContext
	{
		IField GetField(string name);
	}
}
