/*
 * Message identifier that also converts values, exposing extended, instance and folder keys as
 * byte collections.
 */
namespace LorvoNo.Connector
{
	public interface IMessageId : IDataValueConverter
	{
		MessageIdByteCollection ExtendedKey { get; }
		MessageIdByteCollection InstanceKey { get; }
		MessageIdByteCollection FolderKey { get; }
	}
}
