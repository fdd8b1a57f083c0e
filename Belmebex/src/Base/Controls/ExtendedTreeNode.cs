using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// A tree node that can be disabled and that carries the flags the <see cref="ExtendedTreeView"/>
	/// check and removal rules read.
	/// </summary>
	public class ExtendedTreeNode : TreeNode
	{
		/// <summary>
		/// Initializes a new, enabled node with no text.
		/// </summary>
		public ExtendedTreeNode()
		{
			Enabled = true;
		}

		/// <summary>
		/// Gets or sets whether the node is enabled. A disabled node is drawn grayed and the user
		/// can't check it.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				if (enabled == value)
				{
					return;
				}

				enabled = value;

				// The tree redraws the node so that the owner-drawn text picks up the new color.
				if (TreeView != null)
				{
					TreeView.Invalidate(Bounds);
				}
			}
		}

		/// <summary>
		/// Gets whether any direct child node is checked.
		/// </summary>
		public bool HasCheckedChildren
		{
			get
			{
				foreach (TreeNode child in Nodes)
				{
					if (child.Checked)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Gets or sets whether the node is unchecked once none of its children is checked.
		/// </summary>
		public bool UncheckWhenAllChildrenUnchecked { get; set; }

		/// <summary>
		/// Gets or sets whether the node is removed once its last child is removed.
		/// </summary>
		public bool RemoveWhenLastChildRemoved { get; set; }

		private bool enabled;
	}
}
