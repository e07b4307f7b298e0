/*
 * Adds no behavior of its own; both constructors only pass their arguments to the ChangeSetItem
 * base.
 */
using LorvoNo.Connector.Exchange.Interface;

namespace LorvoNo.Connector.Agents.Exchange.ChangeSet
{
	public class SequentialChangeSetMutation : ChangeSetItem
	{
		/// <summary>
		/// Gives the base a null id and MessageAction.None.
		/// </summary>
		public SequentialChangeSetMutation()
		: base(null, MessageAction.None)
		{
		}

		public SequentialChangeSetMutation(EntryId id, MessageAction action)
			: base(id, action)
		{
		}
	}
}
