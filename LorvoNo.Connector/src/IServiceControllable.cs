/*
 * Start and stop control for services; IDataAgent inherits it.
 */
namespace LorvoNo.Connector
{
	public interface IServiceControllable
	{
		void Start();
		void Stop();
	}
}
