/*
 * Groups keynotes by suffix string, one KeynoteCollection per suffix, within one KeynoteSet and
 * section id. Add files each keynote under its suffix and creates the collection the first time
 * that suffix appears. The lookup and modifier methods pass the call to that suffix's collection.
 * They fall back to defaults when no collection exists for the suffix yet. Enumeration flattens
 * all collections in the order the dictionary yields its keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmebex.Utilities;


namespace Belmebex.Integration.Keynotes
{
	public class KeynoteSuffixDictionary :
		IEnumerable<Keynote>
	{
		Dictionary<string, KeynoteCollection> dictionary;

		KeynoteSet keynoteSet;

		long sectionId;

		/// <summary>
		/// Builds a dictionary with no set and a section id of -1. GetCopy uses this constructor.
		/// </summary>
		public KeynoteSuffixDictionary()
			: this( null, -1 )
		{
		}

		public KeynoteSuffixDictionary( KeynoteSet set,
			long section )
		{
			this.keynoteSet = set;
			this.sectionId = section;
			dictionary = new Dictionary<string, KeynoteCollection>();
		}


		public int Count
		{
			get
			{
				return dictionary.Count;
			}
		}


		/// <summary>
		/// The getter throws KeyNotFoundException for an unknown suffix. The setter replaces any
		/// collection already stored under that suffix.
		/// </summary>
		public KeynoteCollection this[ string key ]
		{
			get
			{
				return dictionary[ key ];
			}
			set
			{
				dictionary[ key ] = value;
			}
		}

		public KeynoteSet KeynoteSet
		{
			get
			{
				return keynoteSet;
			}
		}

		public long SectionId
		{
			get
			{
				return sectionId;
			}
		}

		/// <summary>
		/// Filtered lazily, so it reflects selection state at the moment it is enumerated.
		/// </summary>
		public IEnumerable<Keynote> SelectedKeynotes
		{
			get
			{
				return this.Where( keynote => keynote.Selected );
			}
		}



		public void Add( Keynote keynote )
		{
			KeynoteCollection collection;
			if ( !TryGetKeynotesBySuffix( keynote.Suffix, out collection ) )
			{
				collection = new KeynoteCollection( this, keynote.Suffix );
				Add( keynote.Suffix, collection );
			}

			collection.Add( keynote );
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException if the suffix already has a collection.
		/// </summary>
		public void Add( string suffix, KeynoteCollection collection )
		{
			dictionary.Add( suffix, collection );
		}


		public bool AreAnySelected()
		{
			return this.Any( keynote => keynote.Selected );
		}

		/// <summary>
		/// An unknown suffix gets the whole NumberUtilities.GetRange(1, 99) range, since none of
		/// its modifiers are in use.
		/// </summary>
		public int[] GetAvailableSuffixModifiers( string suffix )
		{
			KeynoteCollection collection = null;
			if ( TryGetKeynotesBySuffix( suffix, out collection ) )
			{
				return collection.GetAvailableSuffixModifiers();
			}

			return NumberUtilities.GetRange( 1, 99 ).ToArray();
		}

		public Keynote GetKeynote( string suffix, int suffixModifier )
		{
			KeynoteCollection collection = null;
			if ( TryGetKeynotesBySuffix( suffix, out collection ) )
				return collection.GetBySuffixModifier( suffixModifier );

			return null;
		}

		public string GetNextSuffix()
		{
			const string possibleKeyLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ";

			if ( this.Suffixes == null || this.Suffixes.Count == 0 )
				return possibleKeyLetters[0].ToString();

			string lastUsedSuffixLetter = possibleKeyLetters[0].ToString();

			Dictionary<string, KeynoteCollection>.KeyCollection usedSuffixes = this.Suffixes;
			int lastPossibleKeyIndex = possibleKeyLetters.Length - 1;

			foreach ( string suffix in usedSuffixes )
				lastUsedSuffixLetter = suffix;

			int lastUsedSuffixLetterIndex = possibleKeyLetters.IndexOf( lastUsedSuffixLetter );

			// Once the last letter is in use, keep returning it
			if ( lastUsedSuffixLetterIndex == lastPossibleKeyIndex )
			{
				return possibleKeyLetters.Substring( lastPossibleKeyIndex, 1 );
			}
			else
			{
				int possibleKeyIndex = possibleKeyLetters.IndexOf(lastUsedSuffixLetter);
				return possibleKeyLetters.Substring( possibleKeyIndex + 1, 1 );
			}
		}

		/// <summary>
		/// An unknown suffix has no modifiers in use yet, so numbering starts at 1.
		/// </summary>
		public int GetNextSuffixModifier( string keynoteSuffix )
		{
			KeynoteCollection collection = null;
			if ( TryGetKeynotesBySuffix( keynoteSuffix, out collection ) )
				return collection.GetNextSuffixModifier();

			return 1;
		}

		/// <summary>
		/// An unknown suffix returns true, because no keynote holds any modifier under it.
		/// </summary>
		public bool IsSuffixModifierAvailable( string suffix, int modifier )
		{
			KeynoteCollection collection = null;
			if ( !dictionary.TryGetValue( suffix, out collection ) )
				return true;

			return collection.IsSuffixModifierAvailable( modifier );
		}


		public bool TryGetKeynotesBySuffix( string key, out KeynoteCollection keynoteCollection )
		{
			return dictionary.TryGetValue( key, out keynoteCollection );
		}


		public void Clear()
		{
			dictionary.Clear();
		}

		public Dictionary<string, KeynoteCollection>.ValueCollection Values
		{
			get
			{
				return this.dictionary.Values;
			}
		}

		public Dictionary<string, KeynoteCollection>.KeyCollection Suffixes
		{
			get
			{
				return this.dictionary.Keys;
			}
		}

		/// <summary>
		/// Yields the same sequence as GetEnumerator, but untyped.
		/// </summary>
		public System.Collections.IEnumerable Keynotes
		{
			get
			{
				foreach ( string suffix in this.Suffixes )
				{
					foreach ( Keynote keynote in this[ suffix ] )
					{
						yield return keynote;
					}
				}
			}
		}

		public IEnumerator<Keynote> GetEnumerator()
		{
			foreach ( string suffix in this.Suffixes )
			{
				foreach ( Keynote keynote in this[ suffix ] )
				{
					yield return keynote;
				}
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// Each keynote is copied with Keynote.GetCopy and regrouped by suffix. The copy has no
		/// KeynoteSet and a section id of -1, not the values of this instance.
		/// </summary>
		public KeynoteSuffixDictionary GetCopy()
		{
			KeynoteSuffixDictionary copy = new KeynoteSuffixDictionary();
			foreach ( Keynote keynote in this )
			{
				Keynote keynoteCopy = keynote.GetCopy();
				copy.Add( keynoteCopy );
			}

			return copy;
		}
	}
}
