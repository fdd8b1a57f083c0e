namespace Belmebex.Base.Collections
{
	using System.Collections.Generic;

	/// <summary>
	/// A dictionary whose values are sets. Adding under a key creates its set on first use, and a
	/// value already in a key's set is not added twice.
	/// </summary>
	public class SetDictionary<TKey, TValue> : Dictionary<TKey, HashSet<TValue>>
	{
		public void Add(TKey key, TValue value)
		{
			GetOrAddSet(key).Add(value);
		}

		/// <summary>
		/// Adds every value to the key's set; with no values the key still gets an empty set.
		/// </summary>
		public void AddRange(TKey key, IEnumerable<TValue> values)
		{
			GetOrAddSet(key).UnionWith(values);
		}

		private HashSet<TValue> GetOrAddSet(TKey key)
		{
			HashSet<TValue> set;
			if (!TryGetValue(key, out set))
			{
				set = new HashSet<TValue>();
				Add(key, set);
			}
			return set;
		}
	}
}
