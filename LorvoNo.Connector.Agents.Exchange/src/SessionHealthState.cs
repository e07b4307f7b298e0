/*
 * Session health levels and the callback that reports an agent's new level.
 */
namespace LorvoNo.Connector.Agents.Exchange
{
	public enum SessionHealthState
	{
		Healthy, Faulty, Fatal
	}

	public delegate void SessionHealthStateChangedDelegate(DataAgent agent, SessionHealthState healthState);
}
