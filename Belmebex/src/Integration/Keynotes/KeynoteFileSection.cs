using System;

using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// A section named in a keynote file. It has the number, title and division the file gives it
	/// and nothing else: no base document, content or tags.
	/// </summary>
	internal class KeynoteFileSection : Section
	{
		private BaseDocumentDivision division;
		private string title;

		/// <summary>
		/// Creates the section. The title must contain the section number, as the full titles
		/// written to keynote files do, so the display number is read from it.
		/// </summary>
		internal KeynoteFileSection(string title, BaseDocumentDivision division)
			: base(GetSectionIdFromDisplayNumber(ExtractSectionNumber(title)))
		{
			this.title = title;
			this.division = division;
		}

		public override ITag AddDefaultTag(TagCollection collection)
		{
			throw new NotSupportedException("A section read from a keynote file has no tags.");
		}

		public override int GetBaseDocumentID()
		{
			return -1;
		}

		public override string GetContent()
		{
			return string.Empty;
		}

		public override byte[] GetContentasByteArray()
		{
			return new byte[0];
		}

		public override BaseDocumentDivision GetDivision()
		{
			return division;
		}

		public override MasterFormat GetFormat()
		{
			return GetMasterFormatFromDisplayNumber(GetDisplayNumber(SectionNumberSpacing.None));
		}

		public override TagCollection GetTags()
		{
			// A new empty collection per call, as for other sections without stored tags.
			return new TagCollection(this);
		}

		public override string GetTitle()
		{
			return title;
		}
	}
}
