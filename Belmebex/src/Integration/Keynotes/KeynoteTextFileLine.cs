/*
 * Represents one keynote file line as a key, a value and an optional parent key. A line is built
 * either by parsing a tab-separated text line or from a division, section, keynote or annotation,
 * and ToString turns it back into text.
 */
using System;

using Belmebex.Base.Collections;
using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
	public class KeynoteTextFileLine
	{
		private const long AnnotationSectionId = -2L;

		#region Properties
		public string Key { get; private set; }
		public string ParentKey { get; private set; }
		public string Value { get; private set; }
		#endregion

		#region Constructors
		public KeynoteTextFileLine(string key, string value, string parentKey)
		{
			Key = key;
			Value = value;
			ParentKey = parentKey;
		}

		public KeynoteTextFileLine(AnnotationRootNodeData annotationSection)
		{
			Key = annotationSection.ToString();
			Value = annotationSection.ToString();
			ParentKey = string.Empty;
		}

		public KeynoteTextFileLine(string line)
		{
			// Trimming and dropping empty fields make repeated tabs act as one separator, so
			// "A1\t\tWall\tDIV" gives Key A1, Value Wall and ParentKey DIV, and any fields past
			// the third are ignored.
			string[] lineParsed = line.Trim().Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (lineParsed.Length < 2)
				throw new ArgumentException("Invalid keynote file line: " + line, "line");

			Key = lineParsed[0];
			Value = lineParsed[1];
			if (lineParsed.Length > 2)
				ParentKey = lineParsed[2];
			else
				ParentKey = String.Empty;
		}
		
		public KeynoteTextFileLine(Section section, string divisionId)
		{
			Key = section.GetDisplayNumber();
			Value = section.GetDisplayTitle();
			ParentKey = divisionId;
		}

		public KeynoteTextFileLine(Keynote keynote, Section section, SectionNumberSpacing spacing)
		{
			Key = keynote.GetFormattedKey(section, spacing);
			Value = keynote.Value;
			ParentKey = section.GetDisplayNumber();
		}

		public KeynoteTextFileLine(Division division)
		{
			Key = division.GetNumber();
			Value = division.Title;
			ParentKey = string.Empty;
		}

		public KeynoteTextFileLine(Keynote annotation)
		{
			// Only keynotes whose SectionId equals AnnotationSectionId are accepted here, and each
			// one is placed under the ANNOTATIONS parent.
			if (annotation.SectionId != AnnotationSectionId)
				throw new ArgumentException("Section must be provided for non-annotation keynotes", "annotation");

			Key = annotation.Key;
			Value = annotation.Value;
			ParentKey = "ANNOTATIONS";
		}
		#endregion

		#region Public API
		public override string ToString()
		{
			// An empty parent drops the third field, so a top-level line is written as two fields
			// and parses back the same way.
			if (String.IsNullOrEmpty(ParentKey))
				return string.Format("{0}\t{1}", Key, Value);
			return string.Format("{0}\t{1}\t{2}", Key, Value, ParentKey);
		}
		#endregion

		#region Internal Members
		internal static bool IsContentLine(string line)
		{
			// Blank lines are not content, and neither are lines starting with '#', which is
			// checked before trimming, so an indented '#' line is not treated as a comment.
			if (string.IsNullOrWhiteSpace(line))
				return false;

			// Check for comment lines
			if (line.StartsWith("#"))
				return false;

			// This uses the same split as the parsing constructor, so any line that passes here
			// parses without throwing.
			string[] args = line.Trim().Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
			return args.Length >= 2;
		}
		#endregion
	}
}
