using System;
using System.Collections.ObjectModel;

namespace CalbeNia.Extra.Collections
{
	/// <summary>
	/// Keyed collection whose key is taken from each item by a delegate.
	/// </summary>
	[Serializable]
	public class DelegatedKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>
	{
		private readonly Func<TItem, TKey> keySelector;

		public DelegatedKeyedCollection(Func<TItem, TKey> keySelector)
		{
			this.keySelector = keySelector;
		}

		protected override TKey GetKeyForItem(TItem item)
		{
			return keySelector(item);
		}
	}
}
