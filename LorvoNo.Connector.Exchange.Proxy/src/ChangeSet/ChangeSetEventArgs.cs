/*
 * Event data carrying one ChangeSetItem, used by IChangeNotifier.ItemChanged.
 */
using System;

namespace LorvoNo.Connector.Exchange.Proxy.ChangeSet
{
	public class ChangeSetEventArgs : EventArgs
	{
		public ChangeSetItem Change
		{
			get;
			set;
		}
	}
}
