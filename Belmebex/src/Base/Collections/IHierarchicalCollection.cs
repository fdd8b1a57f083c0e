/*
 * Declares a list of hierarchical items that can also be looked up by key. It adds queries for an
 * item's parent and ancestors, with the ancestor query optionally taking a depth.
 */
namespace Belmebex.Base.Collections
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// An object that contains other objects in a hierarchical structure.
	/// </summary>
	public interface IHierarchicalCollection<TKey, TItem> : IList<TItem>
		where TKey : IEquatable<TKey>
		where TItem : IHierarchical<TKey>
	{
		#region Properties
		TItem this[TKey key] { get; }
		#endregion Properties

		#region Methods
		HierarchicalCollection<TKey, TItem> GetAncestors(TKey itemKey, int depth);
		HierarchicalCollection<TKey, TItem> GetAncestors(TKey itemKey);
		TItem GetParent(TKey itemKey);
		bool TryGetItem(TKey key, out TItem item);
		#endregion Methods
	}
}
