namespace Belmebex.Base.Collections
{
	using System;

	/// <summary>
	/// A node of a <see cref="DataTree"/>: a data object with the display and check state a tree
	/// view shows for it.
	/// </summary>
	/// <remarks>
	/// A new node is enabled, unchecked, not visible, with its children counted as loaded, and with
	/// Text and Name set to Data.ToString() (empty for null data). Nodes order by SortValue, then by
	/// Data when both data objects are IComparable of the same type, then by Text ignoring case.
	/// </remarks>
	public class DataTreeNode : IComparable<DataTreeNode>, IComparable
	{
		private bool isChecked;

		public DataTreeNode(DataTree tree, object data)
		{
			DataTree = tree;
			Data = data;
			Children = new DataTreeNodeCollection(tree);
			Children.Parent = this;
			AreChildrenLoaded = true;
			Enabled = true;
			Text = (data == null) ? string.Empty : data.ToString();
			Name = Text;
		}

		#region Properties

		/// <summary>
		/// False while the children still have to be loaded by the tree's LoadChildren; the tree
		/// sets it once they are.
		/// </summary>
		public bool AreChildrenLoaded { get; set; }

		public bool CanDrag { get; set; }

		/// <summary>
		/// Changing the value of a node that is in a tree raises the tree's DataNodeModified event.
		/// </summary>
		public bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value)
				{
					return;
				}

				isChecked = value;
				if ((Collection != null) && (DataTree != null))
				{
					DataTree.RaiseNodeModified(new DataTreeNodeModifiedEventArgs(this));
				}
			}
		}

		public DataTreeNodeCollection Children { get; private set; }

		/// <summary>
		/// The collection that holds this node; null while the node is not in a tree.
		/// </summary>
		public DataTreeNodeCollection Collection { get; set; }

		public object Data { get; set; }

		public DataTree DataTree { get; private set; }

		public bool Enabled { get; set; }

		/// <summary>
		/// Whether a view shows the node; the view sets it.
		/// </summary>
		public bool IsVisible { get; set; }

		/// <summary>
		/// The key the node is found by in its collection.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The next node in a depth-first walk: the first child, else the next sibling of this node
		/// or of its nearest ancestor that has one; null at the end. Only loaded children count.
		/// </summary>
		public DataTreeNode NextNodeInTree
		{
			get
			{
				if (Children.Count > 0)
				{
					return Children[0];
				}

				for (DataTreeNode node = this; node != null; node = node.Parent)
				{
					DataTreeNode sibling = node.NextSibling;
					if (sibling != null)
					{
						return sibling;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Null for a root node or a node that is not in a tree.
		/// </summary>
		public DataTreeNode Parent
		{
			get { return (Collection == null) ? null : Collection.Parent; }
		}

		public DataTreeNode PreviousSibling
		{
			get
			{
				if (Collection == null)
				{
					return null;
				}

				int index = Collection.IndexOf(this);
				return (index > 0) ? Collection[index - 1] : null;
			}
		}

		/// <summary>
		/// When set, the node removes itself once its last child is removed.
		/// </summary>
		public bool RemoveWhenLastChildRemoved { get; set; }

		/// <summary>
		/// Orders the node before nodes with a higher value, whatever their text.
		/// </summary>
		public int SortValue { get; set; }

		public string Text { get; set; }

		/// <summary>
		/// Tells the view to uncheck the node once none of its children is checked.
		/// </summary>
		public bool UncheckWhenAllChildrenUnchecked { get; set; }

		private DataTreeNode NextSibling
		{
			get
			{
				if (Collection == null)
				{
					return null;
				}

				int index = Collection.IndexOf(this);
				return ((index >= 0) && (index + 1 < Collection.Count)) ? Collection[index + 1] : null;
			}
		}

		#endregion Properties

		#region Methods

		public int CompareTo(DataTreeNode other)
		{
			if (other == null)
			{
				return 1;
			}

			int result = SortValue.CompareTo(other.SortValue);
			if (result != 0)
			{
				return result;
			}

			IComparable data = Data as IComparable;
			if ((data != null) && (other.Data != null) && (Data.GetType() == other.Data.GetType()))
			{
				result = data.CompareTo(other.Data);
				if (result != 0)
				{
					return result;
				}
			}

			return string.Compare(Text, other.Text, StringComparison.CurrentCultureIgnoreCase);
		}

		int IComparable.CompareTo(object obj)
		{
			return CompareTo(obj as DataTreeNode);
		}

		/// <summary>
		/// Runs the action on every loaded descendant, each node before its children.
		/// </summary>
		public void ForEachDescendant(Action<DataTreeNode> action)
		{
			foreach (DataTreeNode child in Children)
			{
				action(child);
				child.ForEachDescendant(action);
			}
		}

		/// <summary>
		/// The first other node of the same collection whose Checked equals the value, or null.
		/// </summary>
		public DataTreeNode GetFirstSiblingHavingCheckedState(bool isChecked)
		{
			if (Collection == null)
			{
				return null;
			}

			foreach (DataTreeNode sibling in Collection)
			{
				if ((sibling != this) && (sibling.Checked == isChecked))
				{
					return sibling;
				}
			}
			return null;
		}

		/// <summary>
		/// True when some loaded descendant (not this node) is visible, checked and holds data of
		/// type T.
		/// </summary>
		public bool HasVisibleCheckedDescendantWithDataOfType<T>()
		{
			foreach (DataTreeNode child in Children)
			{
				if ((child.IsVisible && child.Checked && (child.Data is T)) || child.HasVisibleCheckedDescendantWithDataOfType<T>())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Removes the node, with its children, from its collection; a node not in a collection
		/// stays as it is.
		/// </summary>
		public void Remove()
		{
			if (Collection != null)
			{
				Collection.Remove(this);
			}
		}

		#endregion Methods
	}
}
