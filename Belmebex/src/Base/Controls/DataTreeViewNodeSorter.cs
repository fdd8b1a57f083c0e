using System.Collections;
using Belmebex.Base.Collections;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// Orders sibling view nodes of a <see cref="DataTreeView"/> the way their data nodes are
	/// ordered in the data tree, so the view follows the data order (sorted or not).
	/// </summary>
	public class DataTreeViewNodeSorter : IComparer
	{
		/// <summary>
		/// Compares two view nodes by the positions of their data nodes among their siblings.
		/// </summary>
		public int Compare(object x, object y)
		{
			return GetPosition(x).CompareTo(GetPosition(y));
		}

		/// <summary>
		/// A node that is in no data collection, such as the placeholder child of an unloaded node,
		/// comes first.
		/// </summary>
		private static int GetPosition(object viewNode)
		{
			var node = viewNode as DataTreeViewNode;

			if ((node == null) || (node.DataTreeNode == null) || (node.DataTreeNode.Collection == null))
			{
				return -1;
			}

			return node.DataTreeNode.Collection.IndexOf(node.DataTreeNode);
		}
	}
}
