using System;
using System.IO;
using System.Text;
using System.Xml;
using Belmebex.Base.Collections;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.ErrorHandling;

namespace Belmebex.Integration.Keynotes
{
  /// <summary>
  /// Exports keynotes from a KeynoteTree to a text or XML file.
  /// </summary>
  public class KeynoteExporter
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="keynoteTree">the keynote tree with keynotes to export</param>
    /// <param name="options">the keynote export options; indicating what info to include in the text file</param>
    public KeynoteExporter(KeynoteTree keynoteTree, KeynoteExportOptions options)
    {
      KeynoteTree = keynoteTree;
      Options = options;
    }

    /// <summary>
    /// The keynote tree with keynotes to export
    /// </summary>
    public KeynoteTree KeynoteTree { get; set; }

    /// <summary>
    /// The keynote export options; indicating what info to include in the text file
    /// </summary>
    public KeynoteExportOptions Options { get; set; }

    /// <summary>
    /// The section number spacing, if the option UseProjectSectionNumberFormatting is set and the keynotes belong to a project. Otherwise, none.
    /// </summary>
    protected SectionNumberSpacing SectionNumberSpacing
    {
      get
      {
        // Project spacing applies only when the option is on and the tree's keynote set is a
        // ProjectKeynoteSet; a set with no project also falls back to None.
        if (Options.UseProjectSectionNumberFormatting
          && KeynoteTree != null
          && KeynoteTree.Keynotes is ProjectKeynoteSet)
        {
          Project project = ((ProjectKeynoteSet)KeynoteTree.Keynotes).Project;
          return project == null ? SectionNumberSpacing.None : project.GetSectionNumberSpacing();
        }
        else
        {
          return SectionNumberSpacing.None;
        }
      }
    }

    /// <summary>
    /// Export the keynotes of the tree to a text or XML file with the options specified.
    /// </summary>
    public void Export()
    {
      try
      {
        // The format is chosen by file extension only, with an exact, case-sensitive match, so
        // ".TXT" or any other extension writes nothing and reports no error.
        string extension = Path.GetExtension(Options.ExportFilePath);
        if (extension == ".txt")
        {
          ExportKeynotesToTextFile();
        }
        else if (extension == ".ekn")
        {
          ExportKeynotesToXmlFile();
        }
      }
      catch (Exception ex)
      {
        // Every failure, including I/O errors from opening the file, is reported here and not
        // rethrown, so callers cannot tell success from failure.
        ErrorReporter.ReportError(ex);
      }
    }

    /// <summary>
    /// Exports the selected keynotes to the specified file.
    /// </summary>
    private void ExportKeynotesToTextFile()
    {
      // The writer overwrites an existing file at this path.
      using (StreamWriter writer = new StreamWriter(Options.ExportFilePath))
      {
        if (writer == null) return; // this will never happen, should be caught by try-catch
        
        // Write everything under the root node.
        foreach (DataTreeNode child in KeynoteTree.GetRootNode().Children)
        {
          // Divisions, sections, and keynotes.
          if (child.Data is BaseDocumentDivision)
          {
            WriteDivisionKeynotes(child, writer);
          }
          // Annotation-level keynotes.
          else if (child.Data is AnnotationRootNodeData)
          {
            WriteAnnotationKeynotes(child, writer);
          }
        }
      }
    }

    /// <summary>
    /// Exports the selected keynotes to the specified file.
    /// </summary>
    private void ExportKeynotesToXmlFile()
    {
      using (XmlTextWriter xmlTextWriter = new XmlTextWriter(Options.ExportFilePath, Encoding.UTF8))
      {
        xmlTextWriter.Formatting = Formatting.Indented;
        // Elements must stay balanced: each Write*Keynotes opens and closes its own element inside
        // KeynoteSet, which is closed below.
        xmlTextWriter.WriteStartDocument();
        xmlTextWriter.WriteStartElement("KeynoteSet");

        MasterFormat masterFormat = KeynoteTree.Keynotes.GetMasterFormat();
        // Recorded on the root so a reader knows which MasterFormat the keys and divisions follow.
        xmlTextWriter.WriteAttributeString("MasterFormat", masterFormat.ToString());

        // Write everything under the root node.
        foreach (DataTreeNode child in KeynoteTree.GetRootNode().Children)
        {
          // Divisions, sections, and keynotes.
          if (child.Data is BaseDocumentDivision)
          {
            WriteDivisionKeynotes(child, xmlTextWriter);
          }
          // Annotation-level keynotes.
          else if (child.Data is AnnotationRootNodeData)
          {
            WriteAnnotationKeynotes(child, xmlTextWriter);
          }
        }
        xmlTextWriter.WriteEndElement();
      }
    }

    /// <summary>
    /// Gets the text line for the given keynote.
    /// </summary>
    /// <param name="section">the section the keynote belongs to; null for annotations</param>
    /// <param name="keynote">the keynote</param>
    /// <returns>the tab-delimited text line</returns>
    private string GetKeynoteTextLine(Section section, Keynote keynote)
    {
      string line = string.Empty;

      // Annotation keynotes have no section, so the literal "ANNOTATIONS" fills the third column.
      string sectionNumber = section == null ? "ANNOTATIONS" : section.GetDisplayNumber(SectionNumberSpacing);
      string formattedKey = keynote.GetFormattedKey(section, SectionNumberSpacing);
      // Values are upper-cased in both the text and XML output.
      string keynoteText = keynote.Value.ToUpper(); // monocase

      // With the option on, the section number is prefixed to the value, e.g. "!01\t050627 -
      // PROTECT BLAST AREA\t050627"; annotation lines never get the prefix.
      if (Options.IncludeSectionInValue && section != null)
      {
        line = $"{formattedKey}\t{sectionNumber} - {keynoteText}\t{sectionNumber}";
      }
      else
      {
        line = $"{formattedKey}\t{keynoteText}\t{sectionNumber}";
      }

      return line;
    }

    /// <summary>
    /// Writes the checked and visible keynotes of the given annotation node and descendants to the given text stream.
    /// </summary>
    /// <param name="root">the annotation root node</param>
    /// <param name="writer">the Xml writer</param>
    private void WriteAnnotationKeynotes(DataTreeNode root, XmlTextWriter writer)
    {
      // A node is written only if it is checked, visible and has some visible checked keynote
      // below it, so no empty Annotations element is produced.
      if (!root.Checked || !root.IsVisible || !root.HasVisibleCheckedDescendantWithDataOfType<Keynote>())
      {
        return;
      }
      
      writer.WriteStartElement("Annotations");

      foreach (DataTreeNode child in root.Children)
      {
        // Only suffix-group nodes (string data) are descended into; other child kinds are skipped.
        if (child.Data is string)
        {
          WriteSuffixKeynotes(null, child, writer);
        }
      }

      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the checked annotation keynotes of the given root to the given stream writer.
    /// (for text output.)
    /// </summary>
    /// <param name="root">the annotation root node</param>
    /// <param name="writer">the stream writer</param>
    private void WriteAnnotationKeynotes(DataTreeNode root, StreamWriter writer)
    {
      if (!root.Checked || !root.IsVisible || !root.HasVisibleCheckedDescendantWithDataOfType<Keynote>())
      {
        return;
      }

      // Write the annotations header.
      string line = $"{"ANNOTATIONS"}\t{"ANNOTATIONS"}";
      // The header has two columns, unlike keynote lines, which have three.
      writer.WriteLine(line);

      foreach (DataTreeNode child in root.Children)
      {
        if (child.Data is string)
        {
          // Write the keynotes with the key, keynote value, and section number (e.g., "!01\tProtect blast area\t540023").
          WriteSuffixKeynotes(null, child, writer);
        }
      }
    }

    /// <summary>
    /// Writes the checked keynotes of the given division node and descendants to the given text stream.
    /// </summary>
    /// <param name="root">the division root node</param>
    /// <param name="writer">the Xml writer</param>
    private void WriteDivisionKeynotes(DataTreeNode root, XmlTextWriter writer)
    {
      // The same check as for annotations keeps empty Division elements out of the file.
      if (!root.Checked || !root.IsVisible || !root.HasVisibleCheckedDescendantWithDataOfType<Keynote>())
      {
        return;
      }

      BaseDocumentDivision division = root.Data as BaseDocumentDivision;
      if (division == null) return; // this would never occur, added for completeness

      writer.WriteStartElement("Division");
      // XML uses the division Id while the text output uses GetNumber().
      writer.WriteAttributeString("ID", division.Id.ToString());
      writer.WriteAttributeString("Title", division.Title);

      foreach (DataTreeNode child in root.Children)
      {
        if (child.Data is Section)
        {
          WriteSectionKeynotes(child, division, writer);
        }
      }

      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the checked keynotes of the given division subtree to the given stream writer.
    /// (for text output.)
    /// </summary>
    /// <param name="root">the division root node</param>
    /// <param name="writer">the stream writer</param>
    private void WriteDivisionKeynotes(DataTreeNode root, StreamWriter writer)
    {
      if (!root.Checked || !root.IsVisible || !root.HasVisibleCheckedDescendantWithDataOfType<Keynote>())
      {
        return;
      }

      BaseDocumentDivision division = root.Data as BaseDocumentDivision;
      if (division == null)
      {
        return; // this would never occur, added for completeness
      }

      // Write the division number and division name (e.g., "05", "METALS").
      string line = $"{division.GetNumber()}\t{division.Title}";
      writer.WriteLine(line);

      foreach (DataTreeNode child in root.Children)
      {
        if (child.Data is Section)
        {
          // Write the section's check keynote data.
          WriteSectionKeynotes(child, division, writer);
        }
      }
    }

    /// <summary>
    /// Writes the checked keynotes of the given section node and descendants to the given text stream.
    /// </summary>
    /// <param name="root">the section node</param>
    /// <param name="division">the division the section belongs to</param>
    /// <param name="writer">the Xml writer</param>
    private void WriteSectionKeynotes(DataTreeNode root, BaseDocumentDivision division, XmlTextWriter writer)
    {
      if (!root.Checked || !root.IsVisible || !root.HasVisibleCheckedDescendantWithDataOfType<Keynote>())
      {
        return;
      }

      Section section = root.Data as Section;
      if (section == null) return; // this would never occur, added for completeness

      writer.WriteStartElement("Section");
      // XML section numbers and titles ignore the project spacing used in the text output.
      writer.WriteAttributeString("Number", section.GetDisplayNumber());
      writer.WriteAttributeString("Title", section.GetDisplayTitle());

      foreach (DataTreeNode child in root.Children)
      {
        if (child.Data is string)
        {
          // Write the keynotes with the key, keynote value, and TagID.
          WriteSuffixKeynotes(section, child, writer);
        }
      }

      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the checked keynotes of the given section node and descendants to the given stream writer.
    /// (for text output.)
    /// </summary>
    /// <param name="root">the section node</param>
    /// <param name="division">the division the section belongs to</param>
    /// <param name="writer">the stream writer</param>
    private void WriteSectionKeynotes(DataTreeNode root, BaseDocumentDivision division, StreamWriter writer)
    {
      if (!root.Checked || !root.IsVisible || !root.HasVisibleCheckedDescendantWithDataOfType<Keynote>())
      {
        return;
      }

      Section section = root.Data as Section;
      if (section == null)
      {
        return; // this would never occur, added for completeness
      }

      // Write the section number and section title (e.g., "050627", "PROTECTIVE COATINGS FOR BLASTERS").
      SectionNumberSpacing sectionNumberSpacing = this.SectionNumberSpacing;
      // Section lines carry the division number as a third column, tying them to their division.
      string line = $"{section.GetDisplayNumber(sectionNumberSpacing)}\t{section.GetDisplayTitle(sectionNumberSpacing)}\t{division.GetNumber()}";
      writer.WriteLine(line);

      foreach (DataTreeNode child in root.Children)
      {
        if (child.Data is string)
        {
          // Write the keynotes with the key, keynote value, and section number (e.g., "!01\tProtect blast area\t540023").
          WriteSuffixKeynotes(section, child, writer);
        }
      }
    }

    /// <summary>
    /// Writes the checked keynotes of the given suffix subtree to the given Xml writer.
    /// </summary>
    /// <param name="section">the section the keynotes belong to; null for annotations</param>
    /// <param name="root">the suffix node</param>
    /// <param name="writer">the Xml writer</param>
    private void WriteSuffixKeynotes(Section section, DataTreeNode root, XmlTextWriter writer)
    {
      if (!root.Checked || !root.IsVisible || !root.HasVisibleCheckedDescendantWithDataOfType<Keynote>())
      {
        return;
      }

      foreach (DataTreeNode child in root.Children)
      {
        Keynote keynote = child.Data as Keynote;
        // Within a group each keynote is also filtered by its own Checked flag, not only by the
        // group's.
        if (keynote != null && child.Checked)
        {
          writer.WriteStartElement("Keynote");
          writer.WriteAttributeString("Key", keynote.Key);
          writer.WriteAttributeString("Value", keynote.Value.ToUpper());
          // TagID is written only in XML; the text output has no column for it.
          writer.WriteAttributeString("TagID", keynote.TagId.ToString());
          writer.WriteEndElement();
        }
      }
    }

    /// <summary>
    /// Writes the checked keynotes of the given suffix subtree to the given stream writer.
    /// (for text output.)
    /// </summary>
    /// <param name="section">the section the keynotes belong to; null for annotations</param>
    /// <param name="root">the suffix node</param>
    /// <param name="writer">the stream writer</param>
    private void WriteSuffixKeynotes(Section section, DataTreeNode root, StreamWriter writer)
    {
      if (!root.Checked || !root.IsVisible || !root.HasVisibleCheckedDescendantWithDataOfType<Keynote>())
      {
        return;
      }

      foreach (DataTreeNode child in root.Children)
      {
        Keynote keynote = child.Data as Keynote;
        if (keynote != null && child.Checked)
        {
          // The section passes through as null for annotations, which GetKeynoteTextLine turns
          // into "ANNOTATIONS".
          string line = GetKeynoteTextLine(section, keynote);
          writer.WriteLine(line);
        }
      }
    }
  }
}
