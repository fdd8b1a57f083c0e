namespace Belmebex.Base.Collections
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Maps ranges of keys to values. Ranges are not checked for overlap; a key in several ranges
	/// gets the value of the range added first.
	/// </summary>
	public class RangeMap<TKey, TValue> : IEnumerable<KeyValuePair<Range<TKey>, TValue>>
		where TKey : IComparable<TKey>
	{
		private List<KeyValuePair<Range<TKey>, TValue>> ranges = new List<KeyValuePair<Range<TKey>, TValue>>();

		public void Add(Range<TKey> range, TValue value)
		{
			ranges.Add(new KeyValuePair<Range<TKey>, TValue>(range, value));
		}

		/// <summary>
		/// The value of the first range that contains the key, or default(TValue) when none does.
		/// </summary>
		public TValue Lookup(TKey key)
		{
			foreach (KeyValuePair<Range<TKey>, TValue> pair in ranges)
			{
				if (pair.Key.Contains(key))
				{
					return pair.Value;
				}
			}
			return default(TValue);
		}

		#region IEnumerable Members

		/// <summary>
		/// Yields the ranges in the order they were added.
		/// </summary>
		public IEnumerator<KeyValuePair<Range<TKey>, TValue>> GetEnumerator()
		{
			return ranges.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion IEnumerable Members
	}
}
