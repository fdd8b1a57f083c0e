using System;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using Belmebex.Base;
using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Describes an e-SPECS keynote.
	/// </summary>
	public class Keynote : IComparable, ISelectable
	{
		// Public fields

		/// <summary>This is the section ID of the keynotes that are annotations of an e-SPECS or project file.</summary>
		public const long AnnotationSectionID = -2;

		/// <summary>Maximum permitted string length of the annotation keynote suffix.</summary>
		public const int AnnotationSuffixMaxLength = 10;

		/// <summary>Minimum permitted string length of the annotation keynote suffix.</summary>
		public const int AnnotationSuffixMinLength = 1;

		/// <summary>Default suffix for new annotation keynote entries.</summary>
		public const string DefaultAnnotationSuffix = "NOTE";

		/// <summary>Default suffix for new section keynote entries.</summary>
		public const string DefaultSectionSuffix = "A";

		/// <summary>This is the default suffix modifier for new keynotes.</summary>
		public const int DefaultSuffixModifier = 1;

		/// <summary>This is the string used to separate a Keynote's value from tis key string.</summary>
		public const string KeyValueSeparator = " - ";

		/// <summary>This is the string used to separate a Keynote's prefix from its suffix.</summary>
		public const string PrefixSuffixSeparator = ".";

		/// <summary>All the legal section keynote suffix letters.</summary>
		public const string SectionSuffixLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ";

		/// <summary>Maximum permitted string length of a section keynote suffix.</summary>
		public const int SectionSuffixMaxLength = 1;

		/// <summary>Minimum permitted string length of a section keynote suffix.</summary>
		public const int SectionSuffixMinLength = 1;

		/// <summary>This suffix modifier is reserved for the Keynote of the keynote's section title.</summary>
		public const int SectionTitleSuffixModifier = 0;

		/// <summary>This is the maximum permitted suffix modifier length.</summary>
		public const int SuffixModifierMaxLength = 3;

		/// <summary>This is the maximum permitted suffix modifier value.</summary>
		public const int SuffixModifierMaxNormalValue = 99;

		/// <summary>This is the maximum permitted suffix modifier value.</summary>
		public const int SuffixModifierMaxValue = 999;

		/// <summary>This is the minimum permitted suffix modifier length.</summary>
		public const int SuffixModifierMinLength = 1;

		/// <summary>This is the maximum permitted Keynote value string length.</summary>
		public const int ValueMaxLength = 256;

		// Private data
		private KeynoteCollection collection;
		private Guid id;
		private KeynoteOrigin origin;
		private string prefix;
		private bool selected;
		private int tagId;
		private string value;

		/// <summary>Initializes a Keynote with no parameters.</summary>
		public Keynote()
			: this(null, string.Empty, -1, string.Empty, false, -1, KeynoteOrigin.Master, Guid.Empty)
		{
		}

		/// <summary>
		/// Set only by the key-only constructor; it is not serialized.
		/// </summary>
		[XmlIgnore]
		public string lookupKeyValue = string.Empty;
		/// <summary>
		/// -1 marks "not yet set", so the first assignment to SuffixModifier never triggers a
		/// re-sort.
		/// </summary>
		private int suffixModifier = -1;

		public Keynote(KeynoteCollection owningCollection, string prefixString,
			int modifier, string valueString, bool isSelected, int tagId, KeynoteOrigin keynoteOrigin,
			Guid keynoteId)
		{
			Collection = owningCollection;
			// Suffix is copied from the owning collection because Collection's setter never sets
			// it; with no owner it starts empty.
			Suffix = (owningCollection == null) ? string.Empty : owningCollection.Suffix;
			prefix = prefixString;
			selected = isSelected;
			suffixModifier = modifier;
			value = valueString;
			origin = keynoteOrigin;
			this.tagId = tagId;
			id = keynoteId;
		}

		/// <summary>Initializes a Keynote with just the key string.</summary>
		public Keynote(string key)
		{
			lookupKeyValue = key;
			collection = null;
			suffixModifier = -1;
			value = string.Empty;
			selected = false;
			tagId = -1;
			id = Guid.Empty;
		}

		#region Public static properties

		/// <summary>
		/// Gets the regular expression string used to parse keynote keys.
		/// </summary>
		public static string KeyPattern
		{
			get
			{
				// Prefix is optional: six digits in pairs, optionally with " " or "_" between them
				// and an optional ".dd" or ".dd dd" part, or five digits, then the separator. Then
				// one or more letters and the digits; for "09 91 23.A12" prefix is "09 91 23",
				// suffix "A", modifier "12".
				return @"((?<prefix>((\d\d[ _]?\d\d[ _]?\d\d" + 
					@"(\.\d\d([ _]?\d\d)?)?)|(\d{5})))\" + PrefixSuffixSeparator + @")?" +
					@"(?<suffix>\p{L}+)(?<modifier>\d+)";
			}
		}

		#endregion

		#region Public instance properties

		/// <summary>
		/// Gets or sets the unique identifier for this Keynote.  The value should never
		/// change after it is first set.
		/// </summary>
		[XmlAttribute]
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>Gets the formatted keynote key.  If there is no prefix string, this will
		/// return only the suffix string plus the suffix modifier.</summary>
		public string Key
		{
			get
			{
				if (string.IsNullOrEmpty(Prefix))
				{
					return SuffixPlusModifier;
				}
				else
				{
					return Prefix + Keynote.PrefixSuffixSeparator + SuffixPlusModifier;
				}
			}
		}

		/// <summary>
		/// Gets a reference to the owning KeynoteSet instance.
		/// </summary>
		[XmlIgnore]
		public KeynoteSet KeynoteSet
		{
			get
			{
				// Throws NullReferenceException when the keynote is in no collection.
				return Collection.Dictionary.KeynoteSet;
			}
		}

		/// <summary>
		/// Gets this keynote's type: SectionKeynote or AnnotationKeynote.
		/// </summary>
		public KeynoteType KeynoteType
		{
			get
			{
				// An empty or null prefix makes this an annotation keynote.
				if (SectionId == Keynote.AnnotationSectionID)
				{
					return KeynoteType.AnnotationKeynote;
				}
				else
				{
					return KeynoteType.SectionKeynote;
				}
			}
		}

		/// <summary>Gets or sets the keynote's origin: Master, Local, or Push.</summary>
		[XmlAttribute]
		public KeynoteOrigin Origin
		{
			get { return origin; }
			set { origin = value; }
		}

		/// <summary>Gets or sets the string representing the keynote's section number, plus
		/// any extra qualifying letters or numbers.  This is not the same as the keynote's
		/// whole key string.</summary>
		[XmlAttribute]
		public string Prefix
		{
			get { return prefix; }
			set { prefix = value; }
		}
		
		/// <summary>Gets the Section ID that owns this Keynote.</summary>
		public long SectionId
		{
			get
			{
				if (!string.IsNullOrEmpty(Prefix))
				{
					// Section keynote
					return Section.GetSectionIdFromDisplayNumber(Prefix);
				}
				else
				{
					// Annotation keynote
					return AnnotationSectionID;
				}
			}
		}

		/// <summary>
		/// This is used temporarily by Forms that display keynotes so that multiple
		/// keynotes can be selected in a list.
		/// </summary>
		[XmlAttribute]
		public bool Selected
		{
			get { return selected; }
			set { selected = value; }
		}

		/// <summary>Gets or sets the suffix unique to this keynote's section.</summary>
		[XmlAttribute]
		public string Suffix { get; set; }
		
		/// <summary>Gets or sets the modifier that is unique to this keynote's suffix.</summary>
		[XmlAttribute]
		public int SuffixModifier
		{
			get { return suffixModifier; }
			set
			{
				int oldModifier = suffixModifier;
				suffixModifier = value;
				// A change re-sorts the owning collection so its last element stays the largest
				// modifier.
				if (oldModifier != -1 && suffixModifier != oldModifier)
				{
					SortCollection();
				}
			}
		}

		/// <summary>Gets the suffix plus the suffix modifer formatted with a "D2" specifier.</summary>
		public string SuffixPlusModifier
		{
			// D2 pads to at least two digits: modifier 5 gives "A05", 123 gives "A123".
			get { return string.Format("{0}{1:D2}", Suffix, suffixModifier); }
		}

		/// <summary>Gets or sets the ID value linking this Keynote to a Tag instance.</summary>
		[XmlAttribute]
		public int TagId
		{
			get { return tagId; }
			set { tagId = value; }
		}

		/// <summary>Gets or sets the keynote's value string.</summary>
		[XmlAttribute]
		public string Value
		{
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>Gets or sets the Collection instance that owns this Keynote.</summary>
		[XmlIgnore]
		internal KeynoteCollection Collection
		{
			get { return collection; }
			set
			{
				// Re-setting the same collection, as Add does, is a no-op and does not throw.
				if (collection == value)
				{
					return;
				}
				//else
				if (collection != null && value != null)
				{
					throw new System.ArgumentException(
						"Tried changing the Collection property of a keynote already in another collection.");
				}
				//else
				collection = value;
			}
		}

		#endregion

		#region Public static methods

		/// <summary>
		/// Returns the default keynote suffix for the given section ID.
		/// </summary>
		public static string GetDefaultSuffix(long sectionID)
		{
			if (sectionID != Keynote.AnnotationSectionID)
			{
				return DefaultSectionSuffix;
			}
			else
			{
				return DefaultAnnotationSuffix;
			}
		}

		/// <summary>Gets the formatted keynote key.  If the keynote is for a keynote
		/// annotation, section will be null.</summary>
		/// <param name="section">The Section instance that owns this Keynote, or null
		/// if this is a Keynote for a project annotation.</param>
		/// <param name="spacing">The section number spacing.</param>
		public string GetFormattedKey(Section section, SectionNumberSpacing spacing)
		{
			return (section == null ? "ANNOTATIONS" : section.GetDisplayNumber(spacing))
				+ Keynote.PrefixSuffixSeparator + SuffixPlusModifier;
		}
		
		/// <summary>
		/// Gets the section ID from the specified keynote key.
		/// </summary>
		/// <param name="key">The keynote key to parse.</param>
		public static long GetSectionIdFromKey(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				throw new System.ArgumentNullException("Tried getting section number from an empty Keynote key.");
			}

			Regex regex = new Regex(Keynote.KeyPattern);
			// A key that fails to match leaves the groups empty, so any unparsable key reads here
			// as an annotation.
			string section = regex.Match(key).Groups["prefix"].Value;
			if (string.IsNullOrEmpty(section))
			{
				return Keynote.AnnotationSectionID;
			}
			//else
			return Section.GetSectionIdFromDisplayNumber(section);
		}

		/// <summary>
		/// Gets the suffix string from the specified keynote key.
		/// </summary>
		/// <param name="key">The keynote key to parse.</param>
		public static string GetSectionSuffixFromKey(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				throw new System.ArgumentNullException("Tried getting the suffix from an empty Keynote key.");
			}

			Regex regex = new Regex(Keynote.KeyPattern);
			// Returns an empty string for a key the pattern does not match.
			return regex.Match(key).Groups["suffix"].Value;
		}

		/// <summary>Gets the suffix modifier from the specified keynote key.</summary>
		/// <param name="key">The keynote key to parse.</param>
		public static int GetSuffixModifierFromKey(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				throw new System.ArgumentNullException("Tried getting the modifier from an empty Keynote key.");
			}

			Regex regex = new Regex(Keynote.KeyPattern);
			string mod = regex.Match(key).Groups["modifier"].Value;
			
			int result = -1;
			// An unmatched key gives an empty group, which fails TryParse and throws below.
			if (int.TryParse(mod, out result))
			{
				return result;
			}
			//else
			throw new System.ArgumentException("Tried getting suffix modifier from an invalid keynote key.");
		}

		/// <summary>Determines if a string is a valid suffix for an annotation keynote.</summary>
		/// <param name="s">The string to test.</param>
		public static bool IsValidAnnotationSuffix(string s)
		{
			// Make sure the string's length is valid.
			if (string.IsNullOrEmpty(s) ||
					s.Length < AnnotationSuffixMinLength || s.Length > AnnotationSuffixMaxLength)
			{
				return false;
			}

			// Done
			return true;
		}

		/// <summary>Determines if a string is a valid suffix for a section keynote.</summary>
		/// <param name="s">The string to test.</param>
		public static bool IsValidSectionSuffix(string s)
		{
			// Make sure the string's length is as short as possible.
			if (string.IsNullOrEmpty(s) ||
					s.Length < SectionSuffixMinLength || s.Length > SectionSuffixMaxLength)
			{
				return false;
			}

			// Make sure the string contains only the upper-case alphabetic characters
			// that are valid suffix characters.
			for (int i = 0; i < s.Length; i++)
			{
				if (-1 == SectionSuffixLetters.IndexOf(s[i]))
				{
					return false;
				}
			}

			// Done
			return true;
		}

		/// <summary>
		/// Determines if the given suffix modifier is a valid one.
		/// </summary>
		/// <param name="modifier">The modifier to test.</param>
		/// <returns>True if the modifier is within the valid bounds.</returns>
		public static bool IsValidSuffixModifier(int modifier)
		{
			return (modifier >= 0 && modifier <= SuffixModifierMaxValue);
		}

		/// <summary>
		/// Makes a Keynote value string from the given one by stripping out unwanted characters.
		/// </summary>
		public static string MakeKeynoteValue(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			string s = text;

			// remove any periods and colons ("TERM: DEFINITION")
			foreach (string badString in new string[] { ".", ":" })
			{
				s = s.Replace(badString, string.Empty);
			}

			// if the string description is plural (ends in an "S"), then shorten it by
			// removing the "S".  This affects strings ending in "S", "SS", "XS", "SHES", and "IES".
			if (s.EndsWith("IES"))
			{
				s = s.Substring(0, s.Length - 3) + "Y";					// truncate string and append "Y"
			}
			else if (s.EndsWith("XES") || s.EndsWith("SHES"))
			{
				s = s.Substring(0, s.Length - 2);							// truncate string
			}
			else if (s.EndsWith("S") && !s.EndsWith("SS"))
			{
				s = s.Substring(0, s.Length - 1);							// truncate string
			}
			
			return s;
		}


		#endregion

		#region IComparable Members

		/// <summary>Compares this instance to another Keynote.</summary>
		/// <param name="obj">The other object in the comparison.</param>
		public int CompareTo(object obj)
		{
			// make sure this is a valid comparison object
			Keynote k = obj as Keynote;
			if (k == null)
			{
				throw new System.ArgumentException(
					"Tried comparing a Keynote to an object that is not a Keynote.");
			}
			
			// Keynotes sort by suffix with ordinal string comparison, then by modifier; a null
			// Suffix here throws.
			if (Suffix == k.Suffix)
			{
				return SuffixModifier.CompareTo(k.SuffixModifier);
			}
			//else
			return Suffix.CompareTo(k.Suffix);
		}

		#endregion
		
		#region Public instance methods

		/// <summary>
		/// Returns the string representation of a Keynote, without section number spacing.
		/// </summary>
		public override string ToString()
		{
			return ToString(SectionNumberSpacing.None);
		}

		/// <summary>
		/// Returns the string representation of a Keynote, using the given spacing value.
		/// </summary>
		public string ToString(SectionNumberSpacing sectionNumberSpacing)
		{
			// Section keynotes, with a prefix, get the spacing applied to the prefix; annotation
			// keynotes (ID -2) use the plain Key.
			if (this.SectionId > -1)
			{
				return Section.FormatDisplayNumberSpacing(Prefix, sectionNumberSpacing) +
					PrefixSuffixSeparator + SuffixPlusModifier + KeyValueSeparator + Value;
			}
			else
			{
				return Key + KeyValueSeparator + Value;
			}
		}

		#endregion

		/// <summary>Gets a copy of this instance of Keynote not attached to any collection.</summary>
		internal Keynote GetCopy()
		{
			// Suffix is set after construction because the constructor takes it only from an
			// owning collection, which is null here.
			return new Keynote(null, prefix, suffixModifier, value, selected, tagId, origin, id)
				{
					Suffix = Suffix
				};
		}

		/// <summary>If our collection instance is not null, then call its sort method.</summary>
		private void SortCollection()
		{
			if (Collection != null)
			{
				Collection.Sort();
			}
		}
	}
}
