/*
 * Defines the change kinds and two ways changes reach a caller: a provider that reports each
 * ChangeSetItem through the Synchronize callback and keeps a separate SaveState call, and a
 * disposable notifier that raises events.
 */
using System;

namespace LorvoNo.Connector.Exchange.Proxy.ChangeSet
{
	public delegate void ChangeSetChangedDelegate(ChangeSetItem item);

	public enum ChangeSetType 
	{ 
		Added, 
		
		Modified, 
		
		Moved, 
		
		Removed 
	};

	public interface IChangeSetProvider
	{
		void Synchronize(ChangeSetChangedDelegate postback);

		void SaveState();
	}

	public interface IChangeNotifier : IDisposable
	{
		event EventHandler TableChanged;

		event EventHandler<ChangeSetEventArgs> ItemChanged;
	}
}
