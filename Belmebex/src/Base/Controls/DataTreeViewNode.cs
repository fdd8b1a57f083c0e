using Belmebex.Base.Collections;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// The view node that a <see cref="DataTreeView"/> shows for one <see cref="Collections.DataTreeNode"/>.
	/// </summary>
	/// <remarks>
	/// The text, check state, enabled state and image are applied by the tree view after the node
	/// is inserted, not here.
	/// </remarks>
	public class DataTreeViewNode : ExtendedTreeNode
	{
		/// <summary>
		/// Initializes a view node for the given data node.
		/// </summary>
		public DataTreeViewNode(DataTreeNode dataNode)
		{
			DataTreeNode = dataNode;
			Name = dataNode.Name;
			RemoveWhenLastChildRemoved = dataNode.RemoveWhenLastChildRemoved;
		}

		/// <summary>
		/// Gets the data node that this view node shows.
		/// </summary>
		public DataTreeNode DataTreeNode { get; private set; }

		/// <summary>
		/// Gets whether the data node's children have been loaded.
		/// </summary>
		public bool AreChildrenLoaded
		{
			get
			{
				return DataTreeNode.AreChildrenLoaded;
			}
		}
	}
}
