using System;

using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Messages
{
	/// <summary>
	/// Represents an instance of ta recurring event.
	/// </summary>
	public interface IRecurrencePatternInstance
	{
		/// <summary>
		/// Local and UTC start and end are both kept, so callers need not convert.
		/// </summary>
		DateTime StartDate { get; }
		DateTime EndDate { get; }
		DateTime StartDateUtc { get; }
		DateTime EndDateUtc { get; }

		/// <summary>
		/// When IsException is true, Exception holds the replacing exception for this occurrence.
		/// </summary>
		Boolean IsException { get; }
		IRecurrenceException Exception { get; }
	}
}
