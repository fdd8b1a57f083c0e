/*
 * Stores values under a pair of keys by keeping one inner dictionary per first key inside an outer
 * dictionary. The two-key setter and Add create the inner dictionary on first use. Remove drops an
 * inner dictionary once its last entry goes, so emptied first keys do not linger. The one-key
 * setter can still store an empty inner dictionary. Enumeration yields only values, grouped by
 * first key.
 */
namespace Belmebex.Base.Collections
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// A Dictionary-esque object that provides storage/retrieval via two keys
	/// per single value.
	/// </summary>
	public class DoubleDictionary<TKey1, TKey2, TValue> : IEnumerable<TValue>
	{
		private Dictionary<TKey1, Dictionary<TKey2, TValue>> dictionary;

		public DoubleDictionary()
		{
			this.dictionary = new Dictionary<TKey1, Dictionary<TKey2, TValue>>();
		}

		/// <summary>
		/// Exposes the inner dictionary itself. The getter throws KeyNotFoundException for an
		/// unknown key, and the setter replaces the whole inner dictionary, even with an empty or
		/// null one.
		/// </summary>
		public Dictionary<TKey2, TValue> this[TKey1 key]
		{
			get { return dictionary[key]; }
			set { dictionary[key] = value; }
		}

		public TValue this[TKey1 key1, TKey2 key2]
		{
			// Throws KeyNotFoundException if either key is missing; TryGetValue avoids this.
			get { return this[key1][key2]; }
			set
			{
				// make sure an inner dictionary object exists to hold the value
				Dictionary<TKey2, TValue> innerDict;
				if (!this.TryGetInnerDictionary(key1, out innerDict))
				{
					innerDict = new Dictionary<TKey2, TValue>();
					dictionary.Add(key1, innerDict);
				}
				// Overwrites any existing value for the key pair, unlike Add.
				innerDict[key2] = value;
			}
		}

		public void Add(TKey1 key1, TKey2 key2, TValue value)
		{
			Dictionary<TKey2, TValue> innerDict = null;

			if (!this.TryGetInnerDictionary(key1, out innerDict))
			{
				innerDict = new Dictionary<TKey2, TValue>();
				dictionary.Add(key1, innerDict);
			}
			// Throws ArgumentException if the pair already exists, and any inner dictionary
			// created just above stays in place.
			innerDict.Add(key2, value);
		}

		public void Clear()
		{
			dictionary.Clear();
		}

		public bool ContainsKeyPair(TKey1 key1, TKey2 key2)
		{
			return (dictionary.ContainsKey(key1) && dictionary[key1].ContainsKey(key2));
		}

		public bool Remove(TKey1 key1, TKey2 key2)
		{
			bool removed = false;
			Dictionary<TKey2, TValue> innerDict;

			if (this.TryGetInnerDictionary(key1, out innerDict))
			{
				removed = innerDict.Remove(key2);
				if (removed)
				{
					// if that was the last value for key1, then remove key1 from the outer dictionary
					if (innerDict.Count == 0)
					{
						dictionary.Remove(key1);
					}
				}
			}
			return removed;
		}

		public bool TryGetInnerDictionary(TKey1 key, out Dictionary<TKey2, TValue> innerDict)
		{
			return this.dictionary.TryGetValue(key, out innerDict);
		}

		public bool TryGetValue(TKey1 key1, TKey2 key2, out TValue value)
		{
			bool retrieved = false;
			// value stays default(TValue) unless both keys are found.
			value = default(TValue);
			Dictionary<TKey2, TValue> innerDict;
			if (this.TryGetInnerDictionary(key1, out innerDict))
			{
				TValue innerValue = default(TValue);
				if (innerDict.TryGetValue(key2, out innerValue))
				{
					retrieved = true;
					value = innerValue;
				}
			}
			return retrieved;
		}

		#region IEnumerable<TValue> Members

		public IEnumerator<TValue> GetEnumerator()
		{
			foreach (KeyValuePair<TKey1, Dictionary<TKey2, TValue>> outerPair in dictionary)
			{
				foreach (KeyValuePair<TKey2, TValue> innerPair in outerPair.Value)
				{
					yield return innerPair.Value;
				}
			}
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion IEnumerable Members
	}
}
