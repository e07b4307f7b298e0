/*
 * Contract for sources that report folder changes through a callback and persist their progress.
 */
namespace LorvoNo.Connector.Agents.Exchange
{
	public delegate void ChangeSetChangedDelegate(ChangeSetItem item);

	public interface IChangeSetProvider
	{
		int StateId { get; }
		void Synchronize(ChangeSetChangedDelegate postback);
		void SaveState();
	}
}
