namespace Belmebex.Base.Collections
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Defines the interface to an object that contains other objects - accessible by keys.
	/// </summary>
	public interface IKeyedCollection<TKey, TItem> : ICollection<TItem>
	{
		#region Properties
		TItem this[TKey key] { get; }
		#endregion Properties

		#region Methods
		/// <summary>
		/// Checks by key rather than by item.
		/// </summary>
		bool Contains(TKey key);

		/// <summary>
		/// Returns the set of keys held.
		/// </summary>
		HashSet<TKey> GetKeys();
		#endregion Methods
	}
}
