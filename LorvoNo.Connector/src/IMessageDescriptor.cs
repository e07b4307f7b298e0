/*
 * Gives a message descriptor a name, and requires nothing more.
 */
namespace LorvoNo.Connector
{
	public interface IMessageDescriptor
	{
		string Name { get; }
	}
}
