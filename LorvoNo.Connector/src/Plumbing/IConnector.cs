namespace LorvoNo.Connector.Plumbing
{
	/// <summary>
	/// A set of agents and the connections between them, as Connector keeps them.
	/// </summary>
	public interface IConnector
	{
		IDataAgent[] Agents { get; }
		IConnection[] Connections { get; }

		void AddAgent(IDataAgent agent);
		void RemoveAgent(IDataAgent agent);
		void AddConnection(IConnection connection);
		void RemoveConnection(IConnection connection);
	}
}
