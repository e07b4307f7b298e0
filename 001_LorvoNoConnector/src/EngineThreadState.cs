namespace LorvoNo.Connector
{
	/// <summary>
	/// Lifecycle phase reported for an engine's worker thread.
	/// </summary>
	public enum EngineThreadState
	{
		Starting,
		Stopping
	}
}
