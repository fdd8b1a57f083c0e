using System.Collections.Generic;
using System.Linq;

using Belmebex.Base.Collections;
using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// The lines of a keynote text file arranged by their parent keys: lines without a parent, or
	/// whose parent key names no line in the file, are roots; every other line sits under the line
	/// whose key is its parent key. Lines keep their file order among their siblings. Lines whose
	/// parent chain never reaches a root (a line naming itself as parent) are left out.
	/// </summary>
	public class KeynoteTextFileLineTree : SimpleTree<KeynoteTextFileLine>
	{
		/// <summary>
		/// Builds the tree from the raw lines of a keynote file. Blank lines, comments and lines
		/// with fewer than two fields are skipped.
		/// </summary>
		/// <param name="lines">The lines of the file.</param>
		public KeynoteTextFileLineTree(string[] lines)
		{
			List<KeynoteTextFileLine> contentLines = lines
				.Where(KeynoteTextFileLine.IsContentLine)
				.Select(line => new KeynoteTextFileLine(line))
				.ToList();

			HashSet<string> keys = new HashSet<string>(contentLines.Select(line => line.Key));
			ILookup<string, KeynoteTextFileLine> linesByParent = contentLines.ToLookup(line => line.ParentKey);

			foreach (KeynoteTextFileLine line in contentLines)
			{
				if (string.IsNullOrEmpty(line.ParentKey) || !keys.Contains(line.ParentKey))
				{
					AddWithChildren(Roots, line, linesByParent);
				}
			}
		}

		/// <summary>
		/// Gets the node of the line with the given key.
		/// </summary>
		/// <exception cref="KeyNotFoundException">No line has the key.</exception>
		public SimpleTreeNode<KeynoteTextFileLine> this[string key]
		{
			get
			{
				SimpleTreeNode<KeynoteTextFileLine> node = FindNode(key);
				if (node == null)
				{
					throw new KeyNotFoundException("No keynote file line has the key " + key + ".");
				}

				return node;
			}
		}

		/// <summary>
		/// Removes all lines.
		/// </summary>
		public void Clear()
		{
			Roots.Clear();
		}

		/// <summary>
		/// Whether some line of the tree has the given key.
		/// </summary>
		public bool ContainsKey(string key)
		{
			return FindNode(key) != null;
		}

		/// <summary>
		/// Gets the root line of the annotations, or null when the file has none.
		/// </summary>
		public SimpleTreeNode<KeynoteTextFileLine> GetAnnotationsNode()
		{
			string key = new AnnotationRootNodeData().ToString();
			return Roots.FirstOrDefault(node => node.Data.Key == key);
		}

		/// <summary>
		/// Gets the line of the section, found by its display number, or null when the file has
		/// no line for it.
		/// </summary>
		public SimpleTreeNode<KeynoteTextFileLine> GetSectionNode(Section section)
		{
			return FindNode(section.GetDisplayNumber());
		}

		/// <summary>
		/// Adds the line and, depth first, every line that names it as parent.
		/// </summary>
		private static void AddWithChildren(ISimpleTreeNodeCollection<KeynoteTextFileLine> nodes, KeynoteTextFileLine line, ILookup<string, KeynoteTextFileLine> linesByParent)
		{
			SimpleTreeNode<KeynoteTextFileLine> node = nodes.AddNode(line);
			foreach (KeynoteTextFileLine child in linesByParent[line.Key])
			{
				AddWithChildren(node.Children, child, linesByParent);
			}
		}

		private SimpleTreeNode<KeynoteTextFileLine> FindNode(string key)
		{
			return this.FirstOrDefault(node => node.Data.Key == key);
		}
	}
}
