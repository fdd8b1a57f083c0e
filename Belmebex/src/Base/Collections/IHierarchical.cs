namespace Belmebex.Base.Collections
{
	using System;

	/// <summary>
	/// An object that has a key and a level within a hierarchy.
	/// </summary>
	public interface IHierarchical<TKey>
		where TKey : IEquatable<TKey>
	{
		#region Properties
		/// <summary>
		/// Key that identifies the item in the hierarchy; level gives its depth.
		/// </summary>
		TKey HierarchicalKey { get; }
		int HierarchicalLevel { get; }
		#endregion Properties
	}
}
