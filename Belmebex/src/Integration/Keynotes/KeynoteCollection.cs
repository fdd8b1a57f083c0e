using System;
using System.Collections.Generic;
using System.Linq;
using Belmebex.Utilities;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Represents an ordered collection of Keynotes with the same suffix.
	/// </summary>
	public class KeynoteCollection : System.Collections.Generic.IEnumerable<Keynote>
	{
		private List<Keynote> keynotes;
		private string suffix;
		private KeynoteSuffixDictionary dictionary;
		
		#region Constructors

		/// <summary>
		/// Initializes an empty instance.
		/// </summary>
		public KeynoteCollection()
			: this(null, string.Empty)
		{
		}

		/// <summary>
		/// Initializes an empty instance.
		/// </summary>
		public KeynoteCollection(KeynoteSuffixDictionary suffixDictionary, string suffix)
		{
			dictionary = suffixDictionary;
			this.suffix = suffix;
			keynotes = new List<Keynote>();
		}

		#endregion

		#region Public properties

		/// <summary>Gets the number of Keynotes in the collection.</summary>
		public int Count
		{
			get { return keynotes.Count; }
		}

		/// <summary>Gets the owning dictionary.</summary>
		public KeynoteSuffixDictionary Dictionary
		{
			get { return dictionary; }
		}

		/// <summary>Gets the Keynote suffix shared by all Keynotes in the collection.</summary>
		public string Suffix
		{
			get { return suffix; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Adds the specified Keynote to the collection, and placed in its proper sorted order.
		/// If the specified Keynote is already part of another collection, an Exception is thrown.
		/// </summary>
		/// <param name="keynote">The Keynote to add to the collection.</param>
		public void Add(Keynote keynote)
		{
			// Setting Collection first throws when the keynote already belongs to another
			// collection, so the list is never touched in that case; adding the same keynote twice
			// to this collection passes the check and leaves a duplicate entry.
			keynote.Collection = this;
			// The keynote takes this collection's suffix, so every member shares one suffix and
			// sorting falls back to the modifier alone.
			keynote.Suffix = Suffix; // KSD-883
			keynotes.Add(keynote);
			// The whole list is re-sorted on each add, keeping the last element the largest
			// modifier, which GetNextSuffixModifier relies on.
			keynotes.Sort();
		}

		/// <summary>Gets the Keynote in the collection at the specified index.</summary>
		public Keynote this[int index]
		{
			get { return keynotes[index]; }
		}

		/// <summary>
		/// Gets the first Keynote in the collection with the given suffix modifier.  Null
		/// is returned if no Keynote is found.
		/// </summary>
		/// <param name="modifier">The suffix modifier to search for.</param>
		public Keynote GetBySuffixModifier(int modifier)
		{
			foreach (Keynote keynote in this)
			{
				if (keynote.SuffixModifier == modifier)
				{
					return keynote;
				}
			}
			return null;
		}

		/// <summary>
		/// Determines if the collection contains any Keynote with the same value string as the
		/// specified string.  The comparison is case-insensitive.
		/// </summary>
		/// <param name="value">The Keynote value to search for.</param>
		public bool ContainsValue(string value)
		{
			string s = value.ToUpper();
			foreach (Keynote keynote in this)
			{
				if (keynote.Value.ToUpper() == s)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets a sorted list of all the integers between one and at least 99 that
		/// are not used as suffix modifiers by a Keynote in the collection.
		/// </summary>
		public int[] GetAvailableSuffixModifiers()
		{
			int max = GetNextSuffixModifier();
			// The range always reaches at least 99, so an empty collection or one holding only low
			// modifiers still offers 1 to 99; past that it runs up to the next modifier, at most
			// 999.
			max = max > Keynote.SuffixModifierMaxNormalValue ? max : Keynote.SuffixModifierMaxNormalValue;

			List<int> result = NumberUtilities.GetRange(
				Keynote.DefaultSuffixModifier, max);

			foreach (Keynote keynote in keynotes)
			{
				// Removing from the full range leaves the gaps; for modifiers 1, 2 and 5 the
				// result starts 3, 4, 6.
				result.Remove(keynote.SuffixModifier);
			}
			return result.ToArray();
		}

		/// <summary>
		/// Gets the next available suffix modifier.  If the collection has no Keynotes, then
		/// the the first suffix modifier is returned.  If the collection's largest modified
		/// is that of the last possible Keynotes, the the returned value is the last possible
		/// modifier, indicating that no other Keynote can be added to the collection.
		/// </summary>
		public int GetNextSuffixModifier()
		{
			// An empty collection starts at the default modifier 1, not at 0, which is kept for
			// the section title keynote.
			if (Count == 0)
			{
				return Keynote.DefaultSuffixModifier;
			}

			// Reads the last element as the largest modifier, which holds only while the list is
			// sorted.
			int result = keynotes[keynotes.Count - 1].SuffixModifier + 1;
			if (result > Keynote.SuffixModifierMaxValue)
			{
				// Capped at 999, so a full collection keeps returning 999, a value already in use;
				// callers cannot tell it is free from this value alone.
				result = Keynote.SuffixModifierMaxValue;
			}
			return result;
		}

		/// <summary>
		/// Gets a sorted list of the suffix modifiers for all the Keynotes in this collection
		/// that are greater than or equal to the specified first integer.
		/// </summary>
		/// <param name="first">The desired lower limit of the returned modifiers.</param>
		public int[] GetSuffixModifiersStartingFrom(int first)
		{
			List<int> result = new List<int>();
			foreach (Keynote keynote in this)
			{
				int modifier = keynote.SuffixModifier;
				if (modifier >= first)
				{
					result.Add(modifier);
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Determines if the given suffix modifier is a valid one for this Keynote suffix dictionary.
		/// </summary>
		/// <param name="modifier">The modifier to test.</param>
		/// <returns>True if the modifier is available and valid.</returns>
		public bool IsSuffixModifierAvailable(int modifier)
		{
			// Only the upper bound is checked here; negative values pass if unused.
			if (modifier > Keynote.SuffixModifierMaxValue)
			{
				return false;
			}

			foreach (Keynote keynote in keynotes)
			{
				if (keynote.SuffixModifier == modifier)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>Sorts the Keynotes in the collection.</summary>
		public void Sort()
		{
			keynotes.Sort();
		}

		/// <summary>Removes the designated Keynote from the collection.</summary>
		/// <param name="keynote">The Keynote to remove from the collection.</param>
		/// <returns><c>True</c> if the collection contains the specified instance.</returns>
		public bool Remove(Keynote keynote)
		{
			// Ownership is cleared before removal, so the keynote can join another collection even
			// when it was not in this one.
			keynote.Collection = null;
			return keynotes.Remove(keynote);
		}

		#endregion

		#region IEnumerable<Keynote> Members

		/// <summary>Returns an enumerator that iterates through the collection.</summary>
		public IEnumerator<Keynote> GetEnumerator()
		{
			return keynotes.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		/// <summary>Returns an enumerator that iterates through the collection.</summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
