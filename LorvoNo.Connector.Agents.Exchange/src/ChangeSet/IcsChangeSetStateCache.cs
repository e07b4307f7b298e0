using System;
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.Exchange.ChangeSet
{
	/// <summary>
	/// Keeps in memory the recent ICS states per user and folder.
	/// </summary>
	public class IcsChangeSetStateCache
	{
		public static readonly IcsChangeSetStateCache Instance = new IcsChangeSetStateCache();

		public class Item
		{
			public DateTime TimeStamp
			{
				get;
				set;
			}

			public byte[] State
			{
				get;
				set;
			}
		}

		public class ItemCollection : List<Item>
		{
			/// <summary>
			/// Keeps at most 10 items, dropping the oldest first.
			/// </summary>
			public void AddAndRotate(Item item)
			{
				if (this.Count >= 10)
				{
					this.RemoveAt(0);
				}

				this.Add(item);
			}
		}

		protected Dictionary<string, ItemCollection> _itemMap = new Dictionary<string, ItemCollection>();


		/// <summary>
		/// Gets the items.
		/// </summary>
		/// <param name="userId">The user id.</param>
		/// <param name="folderId">The folder id.</param>
		/// <returns></returns>
		public List<Item> GetItems(int userId, int folderId)
		{
			List<Item> copy = new List<Item>();

			lock (_itemMap)
			{
				ItemCollection coll;

				if (_itemMap.TryGetValue(GetKey(userId, folderId), out coll))
				{
					copy.AddRange(coll);
				}
			}

			// Newest first.
			copy.Sort((a, b) =>
			{
				return b.TimeStamp.CompareTo(a.TimeStamp);
			});

			return copy;
		}

		/// <summary>
		/// Adds the item.
		/// </summary>
		/// <param name="userId">The user id.</param>
		/// <param name="folderId">The folder id.</param>
		/// <param name="state">The state.</param>
		public void AddItem(int userId, int folderId, byte[] state)
		{
			lock (_itemMap)
			{
				ItemCollection coll;

				if (!_itemMap.TryGetValue(GetKey(userId, folderId), out coll))
				{
					_itemMap[GetKey(userId, folderId)] = coll = new ItemCollection();
				}
				// Uses AddAndRotate, so this path caps the list.
				coll.AddAndRotate(new Item() { TimeStamp = DateTime.Now, State = state });
			}
		}

		protected string GetKey(int userId, int folderId)
		{
			return userId + "@@" + folderId;
		}
	}
}
