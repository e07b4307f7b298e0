/*
 * Callback signature reporting an engine's worker thread entering a lifecycle state.
 */
namespace LorvoNo.Connector
{
	public delegate void EngineThreadStateDelegate(Engine engine, EngineThreadState state);
}
