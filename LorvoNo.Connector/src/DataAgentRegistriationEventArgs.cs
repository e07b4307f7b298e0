/*
 * Callback signature taking an engine and a data agent, for agent registration.
 */
namespace LorvoNo.Connector
{
	public delegate void DataAgentRegistriationDelegate(Engine engine, IDataAgent agent);
}
