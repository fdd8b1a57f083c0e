namespace Belmebex.Base.Collections
{
	using System;
	using System.Collections.ObjectModel;

	/// <summary>
	/// A list of items in outline order, each with a key and a level. The parent of an item is the
	/// nearest item before it whose level is lower than its own; an item with no such item is at
	/// the top.
	/// </summary>
	public class HierarchicalCollection<TKey, TItem> : Collection<TItem>, IHierarchicalCollection<TKey, TItem>
		where TKey : IEquatable<TKey>
		where TItem : IHierarchical<TKey>
	{
		#region Properties
		/// <summary>
		/// Looks up an item by its hierarchical key; throws KeyNotFoundException when none has it.
		/// </summary>
		public TItem this[TKey key]
		{
			get
			{
				TItem item;
				if (!TryGetItem(key, out item))
				{
					throw new System.Collections.Generic.KeyNotFoundException();
				}
				return item;
			}
		}
		#endregion Properties

		#region Methods
		/// <summary>
		/// The item's ancestors, at most depth of them, nearest parent last (outline order). An
		/// unknown key gives an empty collection.
		/// </summary>
		public HierarchicalCollection<TKey, TItem> GetAncestors(TKey itemKey, int depth)
		{
			var ancestors = new HierarchicalCollection<TKey, TItem>();
			int index = IndexOfKey(itemKey);

			while ((index >= 0) && (ancestors.Count < depth))
			{
				index = IndexOfParent(index);
				if (index >= 0)
				{
					ancestors.Insert(0, this[index]);
				}
			}
			return ancestors;
		}

		/// <summary>
		/// All of the item's ancestors, the top-most first.
		/// </summary>
		public HierarchicalCollection<TKey, TItem> GetAncestors(TKey itemKey)
		{
			return GetAncestors(itemKey, int.MaxValue);
		}

		/// <summary>
		/// The item's parent, or default(TItem) for a top item or an unknown key.
		/// </summary>
		public TItem GetParent(TKey itemKey)
		{
			int index = IndexOfKey(itemKey);
			if (index >= 0)
			{
				index = IndexOfParent(index);
			}
			return (index >= 0) ? this[index] : default(TItem);
		}

		public bool TryGetItem(TKey key, out TItem item)
		{
			int index = IndexOfKey(key);
			item = (index >= 0) ? this[index] : default(TItem);
			return index >= 0;
		}

		private int IndexOfKey(TKey key)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].HierarchicalKey.Equals(key))
				{
					return i;
				}
			}
			return -1;
		}

		private int IndexOfParent(int index)
		{
			int level = this[index].HierarchicalLevel;
			for (int i = index - 1; i >= 0; i--)
			{
				if (this[i].HierarchicalLevel < level)
				{
					return i;
				}
			}
			return -1;
		}
		#endregion Methods
	}
}
