using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Keynote set read from a keynote file, either the tab-separated text format (.txt) or the
	/// XML format (.ekn) that the keynote export writes. The file is read once; afterwards the set
	/// lives in memory, and its store is the list of keynotes read from the file as changed by
	/// later edits. Every keynote read starts selected.
	/// </summary>
	public class FileKeynoteSet : KeynoteSet
	{
		/// <summary>
		/// Matches a keynote key at the end of a text, e.g. "033000.A1", "03 30 00.A1" or the
		/// "NOTE1" of "ANNOTATIONS.NOTE1".
		/// </summary>
		private static readonly Regex KeynoteKeyRegex = new Regex(Keynote.KeyPattern + "$");
		private static readonly Regex SectionNumberRegex = new Regex("^" + Section.DisplayNumberPatternUnlabeled + "$");

		private Dictionary<int, BaseDocumentDivision> divisions = new Dictionary<int, BaseDocumentDivision>();
		private SectionCollection fileSections = new SectionCollection();
		private MasterFormat masterFormat = MasterFormat.Unknown;
		/// <summary>
		/// The store: detached copies of the keynotes, by keynote id.
		/// </summary>
		private Dictionary<Guid, Keynote> storedKeynotes = new Dictionary<Guid, Keynote>();

		private FileKeynoteSet()
		{
		}

		/// <summary>
		/// The file dialog filter for the keynote files that can be imported and exported.
		/// </summary>
		public static string ImportExportFileFilter
		{
			get { return "Keynote files (*.ekn)|*.ekn|Keynote text files (*.txt)|*.txt"; }
		}

		/// <summary>
		/// Keynotes typed into this set are project keynotes.
		/// </summary>
		public override KeynoteOrigin NewKeynoteOrigin
		{
			get { return KeynoteOrigin.Project; }
		}

		/// <summary>
		/// Reads a keynote file: XML when the extension is .ekn, the text format otherwise. The
		/// annotations are loaded at once so that trees show them; sections load on demand.
		/// </summary>
		/// <param name="path">The path of the keynote file.</param>
		public static FileKeynoteSet LoadFromFile(string path)
		{
			FileKeynoteSet keynotes = new FileKeynoteSet();
			if (string.Equals(Path.GetExtension(path), ".ekn", StringComparison.OrdinalIgnoreCase))
			{
				keynotes.ReadXmlFile(path);
			}
			else
			{
				keynotes.ReadTextFile(path);
			}

			if (keynotes.storedKeynotes.Values.Any(keynote => keynote.SectionId == Keynote.AnnotationSectionID))
			{
				keynotes.GetKeynotesBySection(Keynote.AnnotationSectionID);
			}

			return keynotes;
		}

		/// <summary>
		/// The MasterFormat the XML file names, or else the one of the first section number read.
		/// </summary>
		public override MasterFormat GetMasterFormat()
		{
			return masterFormat;
		}

		/// <summary>
		/// The current sections, and -2 for the annotations, that hold a selected keynote.
		/// </summary>
		public override long[] GetSectionsHavingSelectedKeynotes()
		{
			return GetSections().Select(section => section.Id)
				.Concat(new long[] { Keynote.AnnotationSectionID })
				.Where(DoesSectionHaveSelectedKeynotes)
				.ToArray();
		}

		/// <summary>
		/// The sections named in the file, or holding its keynotes.
		/// </summary>
		public override SectionCollection LoadSections()
		{
			SectionCollection sections = new SectionCollection();
			foreach (Section section in fileSections)
			{
				sections.Add(section);
			}

			return sections;
		}

		protected override void DeleteKeynote(Keynote keynote)
		{
			storedKeynotes.Remove(keynote.Id);
		}

		protected override void InsertKeynote(Keynote keynote)
		{
			storedKeynotes[keynote.Id] = keynote.GetCopy();
		}

		/// <summary>
		/// Adds the stored keynotes of the section, in key order.
		/// </summary>
		protected override void LoadKeynotesForSection(long sectionId)
		{
			foreach (Keynote keynote in storedKeynotes.Values.Where(k => k.SectionId == sectionId).OrderBy(k => k.Suffix).ThenBy(k => k.SuffixModifier).ToList())
			{
				AddExistingKeynote(sectionId, keynote.Suffix, keynote.SuffixModifier, keynote.Value, keynote.Selected, keynote.TagId, keynote.Origin, keynote.Id);
			}
		}

		protected override void UpdateKeynote(Keynote keynote)
		{
			storedKeynotes[keynote.Id] = keynote.GetCopy();
		}

		/// <summary>
		/// Adds a keynote read from the file to the store, creating its section when the file did
		/// not name it. Keys that name no keynote are skipped.
		/// </summary>
		private void AddFileKeynote(string key, string value, int tagId)
		{
			Match match = KeynoteKeyRegex.Match(key);
			if (!match.Success)
			{
				return;
			}

			string prefix = string.Empty;
			string sectionNumber = match.Groups["prefix"].Value;
			if (!string.IsNullOrEmpty(sectionNumber))
			{
				prefix = GetSection(sectionNumber, null, null).GetDisplayNumber(SectionNumberSpacing.None);
			}

			Keynote keynote = new Keynote(null, prefix, int.Parse(match.Groups["modifier"].Value), value, true, tagId, NewKeynoteOrigin, Guid.NewGuid());
			keynote.Suffix = match.Groups["suffix"].Value;
			storedKeynotes.Add(keynote.Id, keynote);
		}

		/// <summary>
		/// Gets the section with the number, creating it with the given title and division title
		/// on first use. A title without the number becomes "SECTION number - title", and a missing
		/// division title "DIVISION nn".
		/// </summary>
		private Section GetSection(string sectionNumber, string title, string divisionTitle)
		{
			Section section;
			if (fileSections.TryGetSection(Section.GetSectionIdFromDisplayNumber(sectionNumber), out section))
			{
				return section;
			}

			if (masterFormat == MasterFormat.Unknown)
			{
				masterFormat = Section.GetMasterFormatFromDisplayNumber(sectionNumber);
			}

			int divisionId = Division.GetDivisionIdFromSectionNumber(sectionNumber);
			BaseDocumentDivision division;
			if (!divisions.TryGetValue(divisionId, out division))
			{
				division = new BaseDocumentDivision(divisionId, string.IsNullOrEmpty(divisionTitle) ? "DIVISION " + divisionId.ToString("D2") : divisionTitle, null);
				divisions.Add(divisionId, division);
			}

			// The title has to carry the number, since the section reads its number from it.
			if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(Section.ExtractSectionNumber(title)))
			{
				title = Section.BuildSectionTitle(sectionNumber, title ?? string.Empty);
			}

			section = new KeynoteFileSection(title, division);
			fileSections.Add(section);
			return section;
		}

		/// <summary>
		/// Text lines are key, value and parent key, separated by tabs. A line whose key is a
		/// keynote key is a keynote; one whose key is a section number is a section, titled by its
		/// value, whose parent key names the division line holding the division title. Other lines
		/// (divisions, the annotations heading) give only titles.
		/// </summary>
		private void ReadTextFile(string path)
		{
			List<KeynoteTextFileLine> lines = File.ReadAllLines(path)
				.Where(KeynoteTextFileLine.IsContentLine)
				.Select(line => new KeynoteTextFileLine(line))
				.ToList();

			Dictionary<string, string> titlesByKey = new Dictionary<string, string>();
			foreach (KeynoteTextFileLine line in lines)
			{
				titlesByKey[line.Key] = line.Value;
			}

			foreach (KeynoteTextFileLine line in lines)
			{
				if (SectionNumberRegex.IsMatch(line.Key))
				{
					string divisionTitle;
					titlesByKey.TryGetValue(line.ParentKey, out divisionTitle);
					GetSection(line.Key, line.Value, divisionTitle);
				}
			}

			foreach (KeynoteTextFileLine line in lines)
			{
				if (!SectionNumberRegex.IsMatch(line.Key))
				{
					AddFileKeynote(line.Key, line.Value, -1);
				}
			}
		}

		/// <summary>
		/// Reads KeynoteSet/Division(ID, Title)/Section(Number, Title)/Keynote(Key, Value, TagID)
		/// and KeynoteSet/Annotations/Keynote.
		/// </summary>
		private void ReadXmlFile(string path)
		{
			XmlDocument document = new XmlDocument();
			document.Load(path);

			MasterFormat format;
			if (Enum.TryParse(document.DocumentElement.GetAttribute("MasterFormat"), out format))
			{
				masterFormat = format;
			}

			foreach (XmlElement sectionElement in document.SelectNodes("/KeynoteSet/Division/Section"))
			{
				XmlElement divisionElement = (XmlElement)sectionElement.ParentNode;
				GetSection(sectionElement.GetAttribute("Number"), sectionElement.GetAttribute("Title"), divisionElement.GetAttribute("Title"));
			}

			foreach (XmlElement keynoteElement in document.SelectNodes("/KeynoteSet//Keynote"))
			{
				int tagId;
				if (!int.TryParse(keynoteElement.GetAttribute("TagID"), out tagId))
				{
					tagId = -1;
				}

				AddFileKeynote(keynoteElement.GetAttribute("Key"), keynoteElement.GetAttribute("Value"), tagId);
			}
		}
	}
}
