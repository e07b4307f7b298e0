/*
 * Exposes a recurrence pattern's start and end dates, and yields its instances for a window given
 * as UTC start and end.
 */
using System;
using System.Collections.Generic;

using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Messages
{
	public interface IRecurrencePatternIterator
	{
		DateTime PatternStartDate { get; }
		DateTime PatternEndDate { get; }
		IEnumerable<IRecurrencePatternInstance> GetInstances(DateTime startUtc, DateTime endUtc);
	}
}
