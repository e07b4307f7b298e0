/*
 * Contract for an item synchronizer: set-up, a sync pass, housekeeping over a date range, and
 * opening a work item as a message handle.
 */
using LorvoNo.Connector.Messages;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using System;

namespace LorvoNo.Connector.Google.Synchronizer
{
	public interface IItemSynchronizer
	{
		void Initialize();
		void Synchronize();
        void SynchronizeHouseKeeping(DateTime startRange, DateTime endRange);

        IMessageHandle OpenMessage(GoogleMessageWorkItem workItem);
	}
}
