using System;

namespace CalbeNia.Extra.Collections
{
	/// <summary>
	/// Event argument of an <see cref="IEventEnabledList{TType}"/>: the item and its index.
	/// </summary>
	/// <typeparam name="TType">generic type</typeparam>
	public class EventEnabledListEventArgs<TType> : EventArgs
	{
		public EventEnabledListEventArgs(TType item, int index)
		{
			Item = item;
			Index = index;
		}

		public TType Item { get; private set; }

		public int Index { get; private set; }
	}
}
