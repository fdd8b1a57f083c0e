using System.Linq;

using Belmebex.Base.Collections;
using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Keynote tree of the keynotes offered for import, aware of the keynote set they are to be
	/// imported into. Sections that set cannot take keynotes for are shown disabled and their
	/// keynotes are not selected, so the import skips them.
	/// </summary>
	public class KeynoteImportTree : KeynoteTree
	{
		/// <summary>
		/// Creates the tree of the source keynotes.
		/// </summary>
		/// <param name="sourceKeynotes">The keynotes offered for import.</param>
		/// <param name="destinationKeynotes">The keynote set they are imported into.</param>
		public KeynoteImportTree(KeynoteSet sourceKeynotes, KeynoteSet destinationKeynotes)
			: base(sourceKeynotes)
		{
			DestinationKeynotes = destinationKeynotes;
		}

		/// <summary>
		/// The keynote set the keynotes are imported into.
		/// </summary>
		public KeynoteSet DestinationKeynotes { get; private set; }

		/// <summary>
		/// Disables and unchecks each section node (and the annotations node) whose section the
		/// destination does not have or may not modify, and unselects that section's keynotes.
		/// Every other section node is enabled.
		/// </summary>
		public void DisableInvalidSelections()
		{
			SectionCollection destinationSections = DestinationKeynotes.GetSections();
			foreach (DataTreeNode node in Roots.GetBreadthFirstEnumerator().Where(x => x.Data is Section).ToList())
			{
				long sectionId = ((Section)node.Data).Id;
				bool valid = ((node.Data is AnnotationRootNodeData) || destinationSections.ContainsSection(sectionId)) && DestinationKeynotes.CanModifyKeynotes(sectionId);

				node.Enabled = valid;
				if (valid)
				{
					continue;
				}

				node.Checked = false;
				KeynoteSuffixDictionary keynotes = Keynotes.GetKeynotesBySection(sectionId);
				if (keynotes != null)
				{
					foreach (Keynote keynote in keynotes)
					{
						Keynotes.SetKeynoteSelectedState(keynote, false);
						DataTreeNode keynoteNode = GetKeynoteNode(keynote);
						if (keynoteNode != null)
						{
							keynoteNode.Checked = false;
						}
					}
				}
			}
		}
	}
}
