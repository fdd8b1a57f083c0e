/*
 * Serves as the abstract base for specification sections. It combines static helpers that parse,
 * validate and format section numbers, titles and versions with per-instance display logic built
 * on the abstract GetTitle, GetFormat and GetBaseDocumentID. A section's display number comes from
 * its title when the title contains one, and otherwise from its Id; the normalized form of that
 * number decides equality. CompareTo orders sections by title, while CompareVersions orders by
 * major then minor version, reading each as a date where possible. The content, tag and version
 * store methods are empty hooks for derived classes to override.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;

using Belmebex.Base.Collections;
using Belmebex.Especs.Forms;
using Belmebex.Integration.Keynotes;
using Belmebex.Utilities;
using System.ComponentModel;

namespace Belmebex.Especs
{
	/// <summary>
	/// Section.
	/// Abstract class designed to provide common sense bindings to other application areas that implement
	/// differing Masterspec data structures.
	/// Application data storage and retrieval from a central base-class will make the TreeList and customized
	/// document views more flexible and easier to edit.
	/// </summary>
	[XmlInclude(typeof(BaseDocumentSection))]
	[XmlInclude(typeof(UpdateInfoSection))]
	public abstract class Section : Base.ILastModifiedDated, Base.Collections.ITreeData, IComparable, IEquatable<Section>, IEspecsSection
	{
		#region Number Parsing Patterns
		/// <summary>
		/// An MF04 number is three two-digit pairs, each optionally separated by a space or
		/// underscore, with an optional extension of a dot and one or two more pairs, as in 09 91
		/// 23.13 16. An MF95 number is five digits. The MF04 alternative is tried first, so six
		/// grouped digits are labelled MF04.
		/// </summary>
		public const string DisplayNumberPattern = @"(?<sectionnumber>(?<MF04Number>\d\d[ _]?\d\d[ _]?\d\d(\.\d\d([ _]?\d\d)?)?)|(?<MF95Number>\d{5}))";
		public const string DisplayNumberPatternUnlabeled = @"((\d\d[ _]?\d\d[ _]?\d\d(\.\d\d([ _]?\d\d)?)?)|(\d{5}))";
		public const string DisplayNumberPatternWithSectionPrefix = @"SECTION\s+(?<sectionnumber>(?<MF04Number>\d\d[ _]?\d\d[ _]?\d\d(\.\d\d([ _]?\d\d)?)?)|(?<MF95Number>\d{5}))";
		public const string ExtensionSeparator = ".";
		/// <summary>
		/// A name starts with a word character followed by 1 to 105 characters that are neither a
		/// double quote nor a period, so it is 2 to 106 characters long.
		/// </summary>
		public const string NameOnlyPattern = @"^(?<sectionname>\w[^\""\.]{1,105})\z";
		public const string NamePattern = @"(?<sectionname>\w[^\""\.]{1,105})";
		public const string MF04NumberOnlyPattern = @"^\d\d[ _]?\d\d[ _]?\d\d(\.\d\d([ _]?\d\d)?)?\z";
		public const string MF04NumberPattern = @"\d\d[ _]?\d\d[ _]?\d\d(\.\d\d([ _]?\d\d)?)?";
		public const string MF95NumberOnlyPattern = @"^\d{5}\z";
		public const string MF95NumberPattern = @"\d{5}";
		/// <summary>
		/// Matches a number, at least one non-word character such as the separator " - ", an
		/// optional quote, the name, and then an optional trailing period and quote.
		/// </summary>
		public const string TitlePattern = @"(?<sectionnumber>(?<MF04Number>\d\d[ _]?\d\d[ _]?\d\d(\.\d\d([ _]?\d\d)?)?)|(?<MF95Number>\d{5}))\W+\""?(?<sectionname>\w[^\""\.]{1,105})\.?\""?";
		/// <summary>
		/// Month, optional day and a two- or four-digit year, separated by backslash, slash or
		/// hyphen.
		/// </summary>
		public const string VersionPattern = @"(?<month>\d\d?)((\\|\/|\-)(?<day>\d\d?))?(\\|\/|\-)(?<year>\d\d(\d\d)?)";
		#endregion

		internal const long SpecialSectionID_CoverPage = 0;
		internal const long SpecialSectionID_ToC = 1;
		/// <summary>
		/// FormatDisplayNumberSpacing returns shorter numbers, such as a five-digit MF95 number,
		/// without any spacing.
		/// </summary>
		private const long MinimumSectionNumberLengthForSpacing = 6;

		public Section(long secId)
		{
			this.Id = secId;
		}
		
		#region Properties
		[Browsable(false)]
		public virtual long Id { get; set; }

		public virtual int StyleFlag { get; set; }
		#endregion

		#region Static Methods

		public static string BuildSectionTitle(string sectionNumber, string sectionName)
		{
			return string.Format("SECTION {0} - {1}", sectionNumber, sectionName.ToUpper());
		}

		public static string ExtractSectionName(string text)
		{
			// Three forms are tried in order: a full number-and-name title, then a bare number
			// with or without the SECTION prefix, which yields an empty name, then a bare name.
			// Text matching none of them also yields an empty string.
			Match sectionTitle = Regex.Match(text, TitlePattern);
			if (sectionTitle.Success) {
				// description field is mandatory
				return sectionTitle.Groups["sectionname"].Value;
			} else if (Section.IsSectionNumberWithoutName(text)) {
				// it can happen that the description is missing after section number in fieldwelder
				// then return an empty description
				return string.Empty;
			}
			Match sectionNamelOnly = Regex.Match(text, Section.NameOnlyPattern);
			if (sectionNamelOnly.Success) {
				// a section title can also consist of description only
				return sectionNamelOnly.Value;
			}
			return string.Empty;
		}

		public static string ExtractSectionNumber(string text)
		{
			// The match is not anchored, so the first number found anywhere in the text is
			// returned as written, including any spaces or underscores.
			Match m = Regex.Match(text, DisplayNumberPattern);
			if (!m.Success) {
				return string.Empty;
			}
			return m.Value;
		}

		public static string ExtractSectionTitle(string text)
		{
			Match sectionTitle = Regex.Match(text, TitlePattern);
			if (sectionTitle.Success) {
				// description field is mandatory
				return BuildSectionTitle(sectionTitle.Groups["sectionnumber"].Value, sectionTitle.Groups["sectionname"].Value);
			} else {
				return string.Empty;
			}
		}

		public static string FormatDisplayNumberSpacing(string displayNumber, SectionNumberSpacing spacing)
		{
			// Example with SpaceAfterSecondAndFourthDigits: 099123 gives 09 91 23, and 099123.1316
			// (length 11, dot at index 6) gives 09 91 23.13 16. SpaceAfterSecondDigit turns 099123
			// into 09 9123.
			string testNumber = StringUtilities.RemoveWhitespace(displayNumber);
			if (testNumber.Length < MinimumSectionNumberLengthForSpacing) {
				return testNumber;
			}
			if (spacing == SectionNumberSpacing.None) {
				return testNumber;
			}
			if (spacing == SectionNumberSpacing.SpaceAfterSecondDigit) {
				return string.Format("{0} {1}", testNumber.Substring(0, 2), testNumber.Substring(2));
			}
			if (spacing == SectionNumberSpacing.SpaceAfterSecondAndFourthDigits) {
				if (testNumber.Length > 10 && (testNumber.IndexOf(Section.ExtensionSeparator) == 6)) {
					return string.Format("{0} {1} {2}.{3} {4}", testNumber.Substring(0, 2), testNumber.Substring(2, 2), testNumber.Substring(4, 2), testNumber.Substring(7, 2), testNumber.Substring(9, 2));
				} else {
					// Covers six-digit numbers and extensions too short for the full pattern; for
					// example, 099123.13 becomes 09 91 23.13.
					return string.Format("{0} {1} {2}", testNumber.Substring(0, 2), testNumber.Substring(2, 2), testNumber.Substring(4));
				}
			}
			//invalid format
			return displayNumber;
		}

		public static string GetExtension(string sectionNumber)
		{
			// For 099123.13 this returns 13. A separator at index 0 or as the last character
			// yields an empty string.
			int separatorIndex = sectionNumber.IndexOf(ExtensionSeparator);
			if (separatorIndex > 0 && separatorIndex < (sectionNumber.Length - 1)) {
				return sectionNumber.Substring(separatorIndex + 1);
			}
			return string.Empty;
		}

		/// <summary>
		/// Gets the MasterFormat from the normalized display number.
		/// </summary>
		/// <param name="sectionNumber"></param>
		/// <returns></returns>
		public static MasterFormat GetMasterFormatFromDisplayNumber(string sectionNumber)
		{
			MasterFormat result = MasterFormat.Unknown;
			// Because the pattern is unanchored and tries MF04 first, text containing six grouped
			// digits reports MF04, and text with only a five-digit run reports MF95. Text with no
			// match stays Unknown.
			Match m = System.Text.RegularExpressions.Regex.Match(sectionNumber, DisplayNumberPattern);
			if (m.Success) {
				string mf04 = m.Groups["MF04Number"].Value;
				string mf95 = m.Groups["MF95Number"].Value;
				if (!string.IsNullOrEmpty(mf04)) {
					result = MasterFormat.MF04;
				} else if (!string.IsNullOrEmpty(mf95)) {
					result = MasterFormat.MF95;
				}
			}
			return result;
		}

		public static string GetNumberWithoutExtension(string sectionNumber)
		{
			// Only the first separator counts, so 099123.13 gives 099123. A leading dot returns
			// the input unchanged.
			int separatorIndex = sectionNumber.IndexOf(ExtensionSeparator);
			if (separatorIndex > 0) {
				return sectionNumber.Substring(0, separatorIndex);
			}
			return sectionNumber;
		}

		public static long GetSectionIdFromDisplayNumber(string sectionNumber)
		{
			// Only dots and spaces are stripped, so 09 91 23.13 becomes 9912313 and the leading
			// zero is lost. An underscore-separated number fails to parse and throws.
			string normNumber = sectionNumber.Replace(ExtensionSeparator, string.Empty).Replace(" ", string.Empty);

			long sectionId = -1;
			if (!long.TryParse(normNumber, out sectionId)) {
				throw new ArgumentException("Tried converting an invalid section-number string to a section Id.");
			}
			return sectionId;
		}

		public static bool IsSectionNameWithoutNumber(string paragraphText)
		{
			// The prefix check stops text such as SECTION 099123 from counting as a name, since
			// NameOnlyPattern alone accepts it.
			return Regex.IsMatch(paragraphText, Section.NameOnlyPattern) && ! Regex.IsMatch(paragraphText, Section.DisplayNumberPatternWithSectionPrefix);
		}

		public static bool IsSectionNumberWithoutName(string paragraphText)
		{
			// Both checks are anchored only at the end, so any text ending in a number, with or
			// without the SECTION prefix, counts as a number without a name.
			return Regex.IsMatch(paragraphText, Section.DisplayNumberPatternWithSectionPrefix + @"\z") ||
				Regex.IsMatch(paragraphText, Section.DisplayNumberPatternUnlabeled + @"\z");
		}

		public static bool IsSectionTitle(string paragraphText)
		{
			return Regex.IsMatch(paragraphText, Section.TitlePattern);
		}

		public static bool IsValidSectionName(string sectionName)
		{
			if (String.IsNullOrWhiteSpace(sectionName)) {
				return false;
			}
			return Regex.IsMatch(sectionName, NameOnlyPattern);
		}

		/// <summary>
		/// Is the string a valid section number? Does international validation also, e.g. for MF95.
		/// </summary>
		/// <param name="sectionNumber"></param>
		/// <returns></returns>
		public static bool IsValidSectionNumber(string sectionNumber, MasterFormat format = MasterFormat.MF04)
		{
			if (string.IsNullOrWhiteSpace(sectionNumber)) {
				return false;
			}
			// Unknown and any unlisted format are validated against the MF04 rule.
			switch (format) {
				case MasterFormat.MF95:
					return Regex.IsMatch(sectionNumber, MF95NumberOnlyPattern);
				case MasterFormat.Unknown:
				case MasterFormat.MF04:
				default:
					return Regex.IsMatch(sectionNumber, MF04NumberOnlyPattern);
			}
		}
		#endregion

		#region IComparable Members
		public int CompareTo(object obj)
		{
			if (obj is Section) {
				Section other = (Section)obj;
				// Orders sections by title using the culture-sensitive string comparison. Any
				// argument that is not a Section, including null, throws.
				return GetTitle().CompareTo(other.GetTitle());
			} 
			throw new ArgumentException("Tried comparing a Section to an object that is not a Section");
		}
		#endregion

		public int CompareVersions(Section other)
		{
			// Major versions decide first, and minors are compared only on a tie. Each comparison
			// goes through the static CompareVersions, which prefers comparing dates.
			string thisth = GetMajorVersion();
			string otherth = other.GetMajorVersion();
			int result = CompareVersions(thisth, otherth);
			if (result == 0) {
				string thismin = GetMinorVersion();
				string othermin = other.GetMinorVersion();
				result = CompareVersions(thismin, othermin);
			}
			return result;
		}
		#region IEquatable<Section> Members

		/// <summary>
		/// Two sections are equal when NormalizeSectionNumber gives the same string for both
		/// display numbers, whatever their titles say otherwise.
		/// </summary>
		public bool Equals(Section other)
		{
			// compare section numbers (could also be 'name without number' case)
			return GetNormalizedNumber().Equals(other.GetNormalizedNumber());
		}

		#endregion

		#region IEspecsSection Members

		public abstract ITag AddDefaultTag(TagCollection collection);

		public virtual void GetContentToFile(string path)
		{
			string sectionContent = GetContent();
			// File.WriteAllText creates the file at path or overwrites it.
			File.WriteAllText(path, sectionContent);
		}

		public virtual TempFile GetContentToTempFile()
		{
			// The caller receives the TempFile and is responsible for it once the overridable
			// GetContentToFile has written the content.
			TempFile tempFile = TempFile.Create();
			GetContentToFile(tempFile.FilePath);
			return tempFile;
		}

		public virtual SectionContentType GetContentType()
		{
			int baseDocID = GetBaseDocumentID();
			// Both bounds are inclusive, so ids 800 and 899 both give UfgsXml; every other id
			// gives Rtf.
			if (800 <= baseDocID && baseDocID <= 899) {
				// it's an UFGS section
				return SectionContentType.UfgsXml;
			} else {
				return SectionContentType.Rtf;
			}
		}

		public abstract string GetContent();
		public abstract byte[] GetContentasByteArray();

		public virtual string GetDisplayNumber()
		{
			return GetDisplayNumber(GetDisplayNumberSpacing());
		}

		public virtual string GetDisplayNumber(SectionNumberSpacing spacing)
		{
			// The number is searched for in the title; only when the title holds none is it
			// rebuilt from Id.
			Match m = System.Text.RegularExpressions.Regex.Match(GetTitle(), DisplayNumberPattern);
			if (m.Success) {
				return FormatDisplayNumberSpacing(m.Value, spacing);
			} else {
				// for MF95 we return the plain section id, since that is the same as it's section number
				string displayNumber = string.Empty;
				if (GetFormat() == MasterFormat.MF95) {
					// D5 zero-pads, so Id 9912 gives 09912 with no spacing applied. For other
					// formats, Id 99123 becomes 099123 before spacing is applied.
					displayNumber = Id.ToString("D5");
				} else {
					displayNumber = FormatDisplayNumberSpacing(Id.ToString("D6"), spacing);
				}
				return displayNumber;
			}
		}

		public virtual string GetDisplayTitle()
		{
			return GetDisplayTitle(GetDisplayNumberSpacing());
		}

		public virtual string GetDisplayTitle(SectionNumberSpacing sectionNumberSpacing)
		{
			return string.Format("SECTION {0} - {1}", GetDisplayNumber(sectionNumberSpacing), GetShortTitle());
		}

		public virtual string GetID()
		{
			return Id.ToString();
		}

		public abstract BaseDocumentDivision GetDivision();

		public virtual SectionKeynoteStatus GetKeynoteStatus()
		{
			return SectionKeynoteStatus.NotYetGenerated;
		}

		public virtual DateTime GetLastModifiedDate()
		{
			return DateTime.MinValue;
		}

		public virtual string GetMajorVersion()
		{
			return string.Empty;
		}
		
		public virtual string GetMinorVersion()
		{
			return string.Empty;
		}

		public string GetNormalizedNumber()
		{
			return NormalizeSectionNumber(GetDisplayNumber());
		}
		
		public virtual SectionOrigin GetOrigin()
		{
			return SectionOrigin.Unknown;
		}

		public virtual string GetParentID()
		{
			// Relies on GetDivision returning a division, and identifies the parent by the
			// division's title rather than its id.
			return GetDivision().Title.ToString();
		}

		public abstract int GetBaseDocumentID();
		public abstract MasterFormat GetFormat();

		public virtual string GetRequisiteID()
		{
			return string.Empty;
		}

		public virtual RequisiteType GetRequisiteType()
		{
			return RequisiteType.None;
		}

		public virtual string GetShortTitle()
		{
			string title = GetTitle();
			// Only the text after the first " - " found past index 0 is kept, so SECTION 09 91 23
			// - PAINTING gives PAINTING. A title without that separator is returned whole.
			int index = title.IndexOf(" - ");
			if (index > 0) {
				return title.Substring(index + 3);
			} else {
				return title;
			}
		}

		public abstract string GetTitle();

		public virtual string GetVersion()
		{
			string majorVersion = GetMajorVersion();
			string minorVersion = GetMinorVersion();
			// A major A with minor B gives A (B). With no minor, the major alone is returned, and
			// it may be empty.
			if (string.IsNullOrEmpty(minorVersion)) {
				return majorVersion;
			}
			return string.Format("{0} ({1})", majorVersion, minorVersion);
		}

		public abstract TagCollection GetTags();

		public virtual void SetContent(string content)
		{
		}

		public virtual void SetContentFromFile(string filePath)
		{
			string content = File.ReadAllText(filePath);
			SetContent(content);
		}

		public virtual void SetMajorVersion(string majorVersion)
		{
		}

		public virtual void SetMinorVersion(string minorVersion)
		{
		}

		public virtual void SetTags(TagCollection newTags)
		{
		}

		public virtual bool ShowProperties()
		{
			SectionPropertiesForm dlg = new SectionPropertiesForm(this, false);
			// Cancelling stores nothing. Otherwise StoreVersion runs, which does nothing here and
			// stores a version only where a subclass overrides it.
			if (dlg.ShowDialog() == DialogResult.Cancel) {
				return false;
			}

			StoreVersion();

			return true;
		}

		public virtual void StoreContent()
		{
		}

		public virtual void StoreKeynoteStatus(SectionKeynoteStatus status)
		{
		}

		public virtual void StoreTags()
		{
		}

		public virtual void StoreVersion()
		{
		}

		public override string ToString()
		{
			return GetTitle();
		}
		#endregion

		#region Internal Methods
		internal static int CompareVersions(string version1, string version2) {
			// When both strings read as dates they are ordered chronologically, whatever their
			// text order; otherwise they are compared as text, ignoring case.
			DateTime? date1 = GetDateFromVersion(version1);
			DateTime? date2 = GetDateFromVersion(version2);
			if (date1 != null && date2 != null) {
				return date1.Value.CompareTo(date2.Value);
			} else {
				return String.Compare(version1, version2, true);
			}
		}

		/// <summary>
		/// Gets a date based on the version string. Returns null if the version string does not appear to encode a date.
		/// </summary>
		/// <param name="version"></param>
		/// <returns></returns>
		internal static DateTime? GetDateFromVersion(string version) {
			// example of the MF04 standard: 
			// 10/3 is October 3rd current year
			// 6/3/14 is June 3rd 2014. 
			// 2/4/1999 is February 4th 1999.
			Match m = Regex.Match(version, VersionPattern);
			if (!m.Success) {
				return null;
			}
			string yearString = m.Groups["year"].Value;
			// A two-digit year is added to the current year rounded down to a multiple of a
			// hundred, so 14 lands in the current century.
			int CurrentCentury = System.DateTime.Now.Year / 100 * 100;
			int year = (yearString.Length > 2) ? Convert.ToInt32(yearString) : (CurrentCentury + Convert.ToInt32(yearString));
			int month = Convert.ToInt32(m.Groups["month"].Value);
			string dayString = m.Groups["day"].Success ? m.Groups["day"].Value : string.Empty;
			// A version without a day is taken as the first day of that month.
			int day = string.IsNullOrEmpty(dayString) ? 1 : Convert.ToInt32(dayString);
			DateTime? date = null;
			try {
				// Out-of-range parts, such as month 13, make the constructor throw. The whole
				// string is then passed to DateTime.TryParse, and null is returned if that fails
				// too.
				date = new DateTime(year, month, day);
			} catch (ArgumentOutOfRangeException) {
				// MF04 version (month/day/year) was incorrectly formatted, let's try to convert it anyway
				DateTime outDate;
				if (DateTime.TryParse(version, out outDate)) {
					date = outDate;
				}
			}
			return date;
		}

		internal static bool IsSpecialSectionID(long sectionID)
		{
			// Only ids 0 and 1, the cover page and table of contents constants, are special.
			return sectionID == SpecialSectionID_CoverPage || sectionID == SpecialSectionID_ToC;
		}

		internal static string NormalizeSectionNumber(string sectionNumber)
		{
			return StringUtilities.RemoveNonDigitCharacters(sectionNumber);
		}
		#endregion

		#region Protected Methods
		protected virtual SectionNumberSpacing GetDisplayNumberSpacing()
		{
			// The default is no spacing. A subclass can override this to change what the
			// parameterless GetDisplayNumber and GetDisplayTitle produce.
			return SectionNumberSpacing.None;
		}
		#endregion
	}
}
