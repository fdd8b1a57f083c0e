using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// A tree view with check rules, nestable suspension of updates, disabled nodes, text search
	/// and optional drag and drop of nodes.
	/// </summary>
	/// <remarks>
	/// Check rules: every check change goes through <see cref="CanCheckNode"/> and is cancelled when
	/// it returns false. A user check (mouse or keyboard) of a node with
	/// <see cref="EnforceHierarchy"/> set also checks its ancestors; a user uncheck unchecks each
	/// ancestor that has <see cref="ExtendedTreeNode.UncheckWhenAllChildrenUnchecked"/> set and no
	/// checked child left. Programmatic changes are not spread, so showing data never changes it.
	/// </remarks>
	public class ExtendedTreeView : TreeView
	{
		/// <summary>
		/// Initializes a new tree view. Cascading is requested with the Shift key.
		/// </summary>
		public ExtendedTreeView()
		{
			CascadeKeys = Keys.Shift;
			EnforceHierarchy = true;
			UserCanCheckNodes = true;
			UserCanModifyNodes = true;
		}

		#region Events

		/// <summary>
		/// Occurs when updates are resumed by the last <see cref="ResumeUpdate"/>.
		/// </summary>
		[Category("Behavior"), Description("Occurs when updates are resumed by the last ResumeUpdate.")]
		public event EventHandler UpdateResumed;

		/// <summary>
		/// Occurs when updates are suspended by the first <see cref="SuspendUpdate"/>.
		/// </summary>
		[Category("Behavior"), Description("Occurs when updates are suspended by the first SuspendUpdate.")]
		public event EventHandler UpdateSuspended;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the modifier keys that, held during a user check, ask for the check to be
		/// cascaded to the node's descendants. <see cref="Keys.None"/> turns cascading off.
		/// </summary>
		[Category("Behavior"), DefaultValue(Keys.Shift)]
		public Keys CascadeKeys { get; set; }

		/// <summary>
		/// Gets or sets whether the user can drag nodes onto other nodes (only while
		/// <see cref="UserCanModifyNodes"/> is set).
		/// </summary>
		[Category("Behavior"), DefaultValue(false)]
		public bool EnableDragDrop
		{
			get
			{
				return enableDragDrop;
			}
			set
			{
				enableDragDrop = value;
				AllowDrop = value;
			}
		}

		/// <summary>
		/// Gets or sets whether a user check of a node also checks its ancestors.
		/// </summary>
		[Category("Behavior"), DefaultValue(true)]
		public bool EnforceHierarchy { get; set; }

		/// <summary>
		/// Gets whether the cascade keys are held down right now.
		/// </summary>
		[Browsable(false)]
		public bool IsCascadeRequested
		{
			get
			{
				return (CascadeKeys != Keys.None) && ((Control.ModifierKeys & CascadeKeys) == CascadeKeys);
			}
		}

		/// <summary>
		/// Gets whether updates are suspended.
		/// </summary>
		[Browsable(false)]
		public bool IsSuspended
		{
			get
			{
				return suspendCount > 0;
			}
		}

		/// <summary>
		/// Gets or sets whether the user can check and uncheck nodes.
		/// </summary>
		[Category("Behavior"), DefaultValue(true)]
		public bool UserCanCheckNodes { get; set; }

		/// <summary>
		/// Gets or sets whether the user can change nodes (edit labels, drag nodes).
		/// </summary>
		[Category("Behavior"), DefaultValue(true)]
		public bool UserCanModifyNodes { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Determines whether a node's check state may change. A disabled node can't be changed by
		/// the user or by a change spread from another node, and the user can't change any node
		/// while <see cref="UserCanCheckNodes"/> is off. Other programmatic changes always pass.
		/// </summary>
		/// <param name="node">The node in question.</param>
		/// <param name="userAction">Whether the user is changing the node directly.</param>
		/// <param name="cascade">Whether the change is spread from another node's check.</param>
		public virtual bool CanCheckNode(ExtendedTreeNode node, bool userAction, bool cascade)
		{
			if (userAction && !UserCanCheckNodes)
			{
				return false;
			}

			if ((userAction || cascade) && !node.Enabled)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Expands all nodes. Re-declared so that subclasses can override it.
		/// </summary>
		public new virtual void ExpandAll()
		{
			base.ExpandAll();
		}

		/// <summary>
		/// Finds the next or previous node, after or before the selected node in display order,
		/// whose text contains the given text (ignoring case). The search wraps around. A found node
		/// is selected and scrolled into view.
		/// </summary>
		/// <returns>The found node, or null when no node matches.</returns>
		public ExtendedTreeNode Find(string text, FindOccurrence occurrence)
		{
			var nodes = new List<TreeNode>();
			AddNodesInOrder(Nodes, nodes);

			if (nodes.Count == 0)
			{
				return null;
			}

			int start = (SelectedNode == null) ? -1 : nodes.IndexOf(SelectedNode);
			int step = (occurrence == FindOccurrence.Previous) ? -1 : 1;

			if ((start < 0) && (step < 0))
			{
				start = nodes.Count;
			}

			for (int i = 1; i <= nodes.Count; i++)
			{
				int index = (((start + (i * step)) % nodes.Count) + nodes.Count) % nodes.Count;
				var node = nodes[index] as ExtendedTreeNode;

				if ((node != null) && (node.Text.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0))
				{
					SelectedNode = node;
					node.EnsureVisible();
					return node;
				}
			}

			return null;
		}

		/// <summary>
		/// Resumes updates suspended by <see cref="SuspendUpdate"/>. Calls nest: the tree redraws
		/// and <see cref="UpdateResumed"/> is raised only when the last suspension ends.
		/// </summary>
		public void ResumeUpdate()
		{
			if (suspendCount == 0)
			{
				return;
			}

			suspendCount--;

			if (suspendCount == 0)
			{
				EndUpdate();
				OnUpdateResumed(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Suspends redrawing of the tree until the matching <see cref="ResumeUpdate"/>. The first
		/// suspension raises <see cref="UpdateSuspended"/>.
		/// </summary>
		public void SuspendUpdate()
		{
			suspendCount++;

			if (suspendCount == 1)
			{
				BeginUpdate();
				OnUpdateSuspended(EventArgs.Empty);
			}
		}

		#endregion

		#region Overrides

		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			var node = e.Node as ExtendedTreeNode;

			if ((node != null) && IsUserAction(e.Action))
			{
				if (node.Checked)
				{
					if (EnforceHierarchy)
					{
						CheckAncestors(node);
					}
				}
				else
				{
					UncheckEmptyAncestors(node);
				}
			}

			base.OnAfterCheck(e);
		}

		protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
		{
			var node = e.Node as ExtendedTreeNode;

			if ((node != null) && !CanCheckNode(node, IsUserAction(e.Action), isSpreadingCheck))
			{
				e.Cancel = true;
			}

			base.OnBeforeCheck(e);
		}

		protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
		{
			if (!UserCanModifyNodes)
			{
				e.CancelEdit = true;
			}

			base.OnBeforeLabelEdit(e);
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);

			var draggedNode = GetDraggedNode(e);
			var targetNode = GetNodeAt(PointToClient(new Point(e.X, e.Y)));

			if (!CanDrop(draggedNode, targetNode))
			{
				return;
			}

			var oldParent = draggedNode.Parent as ExtendedTreeNode;
			draggedNode.Remove();
			targetNode.Nodes.Add(draggedNode);
			SelectedNode = draggedNode;

			// A parent left empty by the move goes too when its flag asks for that.
			if ((oldParent != null) && (oldParent.Nodes.Count == 0) && oldParent.RemoveWhenLastChildRemoved)
			{
				oldParent.Remove();
			}
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);

			var targetNode = GetNodeAt(PointToClient(new Point(e.X, e.Y)));
			e.Effect = CanDrop(GetDraggedNode(e), targetNode) ? DragDropEffects.Move : DragDropEffects.None;
		}

		/// <summary>
		/// In the owner-draw modes, disabled nodes are drawn with grayed text; all other nodes are
		/// drawn the default way.
		/// </summary>
		protected override void OnDrawNode(DrawTreeNodeEventArgs e)
		{
			var node = e.Node as ExtendedTreeNode;

			if ((node == null) || node.Enabled || e.Bounds.IsEmpty)
			{
				e.DrawDefault = true;
			}
			else
			{
				var font = node.NodeFont ?? Font;
				TextRenderer.DrawText(e.Graphics, node.Text, font, e.Bounds, SystemColors.GrayText,
					TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
			}

			base.OnDrawNode(e);
		}

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);

			if (EnableDragDrop && UserCanModifyNodes && (e.Item is TreeNode))
			{
				// The node is stored under one format whatever its subclass, so the drop finds it.
				DoDragDrop(new DataObject(DragDataFormat, e.Item), DragDropEffects.Move);
			}
		}

		protected virtual void OnUpdateResumed(EventArgs e)
		{
			var handler = UpdateResumed;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected virtual void OnUpdateSuspended(EventArgs e)
		{
			var handler = UpdateSuspended;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		#endregion

		#region Private

		private static void AddNodesInOrder(TreeNodeCollection source, List<TreeNode> target)
		{
			foreach (TreeNode node in source)
			{
				target.Add(node);
				AddNodesInOrder(node.Nodes, target);
			}
		}

		private static bool IsUserAction(TreeViewAction action)
		{
			return (action == TreeViewAction.ByMouse) || (action == TreeViewAction.ByKeyboard);
		}

		private bool CanDrop(TreeNode draggedNode, TreeNode targetNode)
		{
			if (!EnableDragDrop || !UserCanModifyNodes || (draggedNode == null) || (targetNode == null))
			{
				return false;
			}

			if ((draggedNode.TreeView != this) || (draggedNode.Parent == targetNode))
			{
				return false;
			}

			// A node can't be dropped onto itself or one of its descendants.
			for (var node = targetNode; node != null; node = node.Parent)
			{
				if (node == draggedNode)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Checks each unchecked ancestor, from the parent up, stopping at the first one the check
		/// rules refuse.
		/// </summary>
		private void CheckAncestors(ExtendedTreeNode node)
		{
			isSpreadingCheck = true;

			try
			{
				for (var parent = node.Parent as ExtendedTreeNode; parent != null; parent = parent.Parent as ExtendedTreeNode)
				{
					if (!parent.Checked)
					{
						// Setting Checked raises the check events, which may cancel the change.
						parent.Checked = true;

						if (!parent.Checked)
						{
							break;
						}
					}
				}
			}
			finally
			{
				isSpreadingCheck = false;
			}
		}

		private static TreeNode GetDraggedNode(DragEventArgs e)
		{
			return e.Data.GetData(DragDataFormat) as TreeNode;
		}

		/// <summary>
		/// Unchecks each ancestor, from the parent up, that asks to be unchecked once it has no
		/// checked child left.
		/// </summary>
		private void UncheckEmptyAncestors(ExtendedTreeNode node)
		{
			isSpreadingCheck = true;

			try
			{
				for (var parent = node.Parent as ExtendedTreeNode; parent != null; parent = parent.Parent as ExtendedTreeNode)
				{
					if (!parent.Checked || !parent.UncheckWhenAllChildrenUnchecked || parent.HasCheckedChildren)
					{
						break;
					}

					parent.Checked = false;

					if (parent.Checked)
					{
						break;
					}
				}
			}
			finally
			{
				isSpreadingCheck = false;
			}
		}

		#endregion

		private static readonly string DragDataFormat = typeof(TreeNode).FullName;

		private bool enableDragDrop;
		private bool isSpreadingCheck;
		private int suspendCount;
	}
}
