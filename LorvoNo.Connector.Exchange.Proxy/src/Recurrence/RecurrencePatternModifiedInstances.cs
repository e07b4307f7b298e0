using System.Collections.Generic;

namespace LorvoNo.Connector.Exchange.Proxy.Recurrence
{
	/// <summary>
	/// Collection of modified instances.
	/// </summary>
	public class RecurrencePatternModifiedInstances : List<RecurrencePatternModifiedInstance>
	{
	}
}
