/*
 * Per-user synchronization state kept for each folder: a last-modified time, a dictionary of
 * per-message flags and a change-set state byte array, plus switches for which folder kinds to
 * synchronize.
 */
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Exchange.Proxy
{
	public interface IExchangeUserSessionState
	{
		void SetMessageLastModified(FolderType folder, DateTime value);

		DateTime GetMessageLastModified(FolderType folder);

		IDictionary<IMessageId, Boolean> GetMessageStates(FolderType folder);

		byte[] GetFolderChangeSetState(FolderType folder);

		void SetFolderChangeSetState(FolderType folder, byte[] state);

		bool SynchronizeCalendar { get; }

		bool SynchronizeTask { get; }

		bool SynchronizeContact { get; }
	}
}
