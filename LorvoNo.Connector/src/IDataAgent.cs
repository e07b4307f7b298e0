/*
 * Contract for a data agent: identity, message catalog, journal source, and PostMessage returning
 * a processing result. In DataAgent, Initialize prepares what PostMessage needs, so Initialize
 * must run first there.
 */
using System;

namespace LorvoNo.Connector
{
	public interface IDataAgent : IServiceControllable
	{
		long AgentId { get; set; }
		string Name { get; }
		string Description { get; }
		IMessageCatalog Catalog { get; }
		CalbeNia.Journalling.IJournalSource JournalSource { get; }

		event MessageInitializeDelegate MessageInitialize;

		void Initialize();
		void Synchronize();
		void StartHousekeeping(DateTime utcLastRun);

		void RegisterEngine(Engine engine);
		void RegisterConnection(Connection connection);

		MessageProcessingResult PostMessage(IMessage message, MessageAction action);
	}
}
