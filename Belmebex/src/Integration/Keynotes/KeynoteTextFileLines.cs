using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Belmebex.Base.Collections;
using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Holds the keynote file as a tree of lines: divisions at the roots, sections under them,
	/// keynotes under sections, and annotations under their own root node.
	/// </summary>
	public class KeynoteTextFileLines : IKeynoteTextFile
	{
		/// <summary>
		/// Pseudo section id that stands for the annotations group instead of a real section.
		/// </summary>
		private const long AnnotationSectionId = -2L;

		#region Properties
		internal SectionNumberSpacing SectionNumberSpacing { get; private set; }
		/// <summary>
		/// Serializes by walking the tree, so output order follows the tree's traversal order, not
		/// insertion order into the file.
		/// </summary>
		internal string[] Lines => Tree.Select(node => node.Data.ToString()).ToArray();
		internal KeynoteTextFileLineTree Tree { get; private set; }
		#endregion

		#region Constructors
		public KeynoteTextFileLines(string[] lines, SectionNumberSpacing spacing)
		{
			Tree = new KeynoteTextFileLineTree(lines);
			SectionNumberSpacing = spacing;
		}
		#endregion

		#region Internal Members
		/// <summary>
		/// Creates the annotations root on first use, so it appears only when at least one
		/// annotation is written.
		/// </summary>
		internal void AddAnnotation(Keynote annotation)
		{
			SimpleTreeNode<KeynoteTextFileLine> annotationsNode = Tree.GetAnnotationsNode();
			if (annotationsNode == null)
			{
				AnnotationRootNodeData data = new AnnotationRootNodeData();
				KeynoteTextFileLine line = new KeynoteTextFileLine(data);
				annotationsNode = Tree.Roots.AddNode(line);
			}
			KeynoteTextFileLine noteLine = new KeynoteTextFileLine(annotation);
			annotationsNode.Children.AddNode(noteLine);
		}

		internal void AddKeynote(Keynote keynote, Section section)
		{
			// Add a node for the keynote's section if it's not already in the text file
			string sectionKey = section.GetDisplayNumber();
			SimpleTreeNode<KeynoteTextFileLine> sectionNode = null;
			// Sections are looked up by display number, so two sections with the same display
			// number share one node.
			if (Tree.ContainsKey(sectionKey))
			{
				sectionNode = Tree[sectionKey];
			}
			else
				sectionNode = AddSection(section);

			// Add the keynote as a child to the section node
			KeynoteTextFileLine newLine = new KeynoteTextFileLine(keynote, section, SectionNumberSpacing);
			sectionNode.Children.AddNode(newLine);
		}
		#endregion

		#region Public API
		/// <summary>
		/// Rebuilds the whole tree from scratch; lines read from the existing file are dropped.
		/// </summary>
		public void SetKeynotes(KeynoteSet keynotes)
		{
			Clear();
			foreach (Section sec in keynotes.GetSections())
				SetSectionKeynotes(keynotes, sec);
			SetAnnotations(keynotes);
		}

		/// <summary>
		/// Unlike the full overload, this keeps existing lines and only replaces the listed
		/// sections; unknown ids are ignored silently.
		/// </summary>
		public void SetKeynotes(KeynoteSet keynotes, IEnumerable<long> sectionIds)
		{
			SectionCollection coll = keynotes.GetSections();
			foreach (long id in sectionIds)
			{
				if (id == AnnotationSectionId)
					SetAnnotations(keynotes);
				else if (coll.ContainsSection(id))
				{
					Section section = coll[id];
					SetSectionKeynotes(keynotes, section);
				}
			}
		}

		/// <summary>
		/// Same as the list overload for a single id; an id not found in the project leaves the
		/// tree unchanged.
		/// </summary>
		public void SetKeynotes(KeynoteSet keynotes, long sectionId)
		{
			SectionCollection coll = keynotes.GetSections();
			if (sectionId == AnnotationSectionId)
			{
				SetAnnotations(keynotes);
				return;
			}
			if (coll.ContainsSection(sectionId))
			{
				Section section = coll[sectionId];
				SetSectionKeynotes(keynotes, section);
			}
		}
		#endregion

		#region Private Methods
		private SimpleTreeNode<KeynoteTextFileLine> AddDivision(Division division)
		{
			KeynoteTextFileLine line = new KeynoteTextFileLine(division);
			return Tree.Roots.AddNode(line);
		}

		private SimpleTreeNode<KeynoteTextFileLine> AddSection(Section section)
		{
			string sectionNumber = section.GetDisplayNumber();
			Division sectionDivision = section.GetDivision();
			string divisionNumber = sectionDivision.GetNumber();

			// Add a node for the section's division if it's not already in the text file
			SimpleTreeNode<KeynoteTextFileLine> divNode = null;
			// Divisions are shared by number, so a division node is created only once however many
			// of its sections are added.
			if (Tree.ContainsKey(divisionNumber))
				divNode = Tree[divisionNumber];
			else
				divNode = AddDivision(sectionDivision);

			// Add the new section as a child node to the division node and return the new node
			KeynoteTextFileLine newLine = new KeynoteTextFileLine(section, divisionNumber);
			return divNode.Children.AddNode(newLine);
		}

		private void Clear()
		{
			Tree.Clear();
		}
		private void SetAnnotations(KeynoteSet keynotes)
		{
			KeynoteSuffixDictionary annotations = keynotes.GetAnnotations();
			// When nothing is selected the existing annotations node is left untouched rather than
			// emptied.
			if (annotations != null && annotations.AreAnySelected())
			{
				// Clear out existing contents if need be
				SimpleTreeNode<KeynoteTextFileLine> itemNode = Tree.GetAnnotationsNode();
				if (itemNode != null)
					itemNode.Children.Clear();

				// Write out the keynotes found
				foreach (Keynote kn in annotations.SelectedKeynotes)
					AddAnnotation(kn);
			}
		}

		private void SetSectionKeynotes(KeynoteSet keynotes, Section section)
		{
			// Now, go write out the keynotes to all sections, if there are any
			KeynoteSuffixDictionary secKeynotes = keynotes.GetKeynotesBySection(section.Id);
			if (secKeynotes != null)
			{
				// Materialized so the selection is enumerated once and the count check and the
				// loop see the same keynotes.
				List<Keynote> cached = secKeynotes.SelectedKeynotes.ToList();
				// A section with no selected keynotes keeps whatever lines the file already had
				// for it.
				if (cached.Count > 0)
				{
					// Clear out existing contents if need be
					SimpleTreeNode<KeynoteTextFileLine> item_node = Tree.GetSectionNode(section);
					if (item_node != null)
						item_node.Children.Clear();

					// Write out the keynotes found
					foreach (Keynote kn in cached)
					{
						AddKeynote(kn, section);
					}
				}
			}
		}
		#endregion
	}
}
