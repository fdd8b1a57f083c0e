/*
 * Event data that carries the single node added or removed. The node is set at construction and
 * exposed read-only.
 */
namespace Belmebex.Base.Collections
{
	using System;

	/// <summary>
	/// EventArgs for DataTree.NodeAdded and DataTree.NodeRemoved.
	/// </summary>
	public class DataTreeNodeModifiedEventArgs : EventArgs
	{
		private DataTreeNode dataNode;

		public DataTreeNodeModifiedEventArgs(DataTreeNode node)
		{
			this.dataNode = node;
		}

		public DataTreeNode DataTreeNode
		{
			get { return dataNode; }
		}
	}
}
