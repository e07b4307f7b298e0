/*
 * Describes one deleted or shifted occurrence of a recurring item, with original and UTC times.
 */
using System;

namespace LorvoNo.Connector.Messages
{
	public interface IRecurrenceException
	{
		int Index { get; }
		bool Deleted { get; }
		DateTime OriginalDate { get; }
		DateTime OriginalDateUtc { get; }
		DateTime StartDateUtc { get; }
		DateTime EndDateUtc { get; }
		IMessageId ExternalId { get; }
	}
}
