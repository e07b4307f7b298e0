namespace LorvoNo.Connector
{
	/// <summary>
	/// Lifecycle phase reported for an engine's worker thread. Stopping is reported once the
	/// worker has left its loop.
	/// </summary>
	public enum EngineThreadState
	{
		Starting,
		Stopping
	}
}
