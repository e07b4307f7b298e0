/*
 * Lists the message descriptors an agent declares, as DataAgent does for tasks.
 */
using System.Collections.Generic;

namespace LorvoNo.Connector
{
	public interface IMessageCatalog
	{
		IEnumerable<MessageCatalogDescriptor> Descriptors { get; }
	}
}
