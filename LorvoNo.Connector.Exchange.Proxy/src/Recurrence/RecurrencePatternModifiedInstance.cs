using System;

namespace LorvoNo.Connector.Exchange.Proxy.Recurrence
{
	/// <summary>
	/// Used internally by RecurrencePattern for tracking.
	/// </summary>
	public class RecurrencePatternModifiedInstance
	{
		/// <summary>
		/// Position of the occurrence within the series, matching the Index of
		/// RecurrencePatternInstanceException.
		/// </summary>
		public int Index { get; set; }

		/// <summary>
		/// Gets or sets the original start date.
		/// </summary>
		/// <value>The original start date.</value>
		public DateTime OriginalStartDate { get; set; }

		/// <summary>
		/// Gets or sets the start.
		/// </summary>
		/// <value>The start.</value>
		public DateTime Start { get; set; }

		/// <summary>
		/// Gets or sets the end.
		/// </summary>
		/// <value>The end.</value>
		public DateTime End { get; set; }
	}
}
