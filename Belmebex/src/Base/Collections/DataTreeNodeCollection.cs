/*
 * Holds an ordered list of DataTreeNode children and points each added or inserted node's
 * Collection back at this collection. When a DataTree is given, Add re-sorts if the tree is sorted
 * and raises the tree's node-added event. Remove raises node-removed and may also remove a parent
 * that is left empty and has RemoveWhenLastChildRemoved set. Lookups by name, data or predicate
 * scan in list order and return the first match or null. The forward enumerator follows
 * NextNodeInTree and can ask the tree to load children as it goes, while the breadth-first and
 * depth-first enumerators visit only children already present.
 */
namespace Belmebex.Base.Collections
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	public class DataTreeNodeCollection : IList<DataTreeNode>, ICollection<DataTreeNode>, IEnumerable<DataTreeNode>, IEnumerable
	{
		private List<DataTreeNode> nodes;
		/// <summary>
		/// Set only through the internal Parent property; the constructors leave it null.
		/// </summary>
		private DataTreeNode parent;
		/// <summary>
		/// Null when built with the parameterless constructor; then Add never sorts or raises
		/// events.
		/// </summary>
		private DataTree tree;

		public DataTreeNodeCollection()
			: this(null)
		{
		}

		public DataTreeNodeCollection(DataTree dataTree)
		{
			tree = dataTree;
			nodes = new List<DataTreeNode>();
			parent = null;
		}

		public int Count
		{
			get { return nodes.Count; }
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		internal DataTreeNode Parent
		{
			get { return parent; }
			set { parent = value; }
		}

		public object SyncRoot
		{
			get { return this; }
		}

		public virtual DataTreeNode this[int index]
		{
			get { return nodes[index]; }
			set { nodes[index] = value; }
		}

		/// <summary>
		/// A linear scan by Name: when names repeat, the first in list order wins, and a missing
		/// key returns null instead of throwing.
		/// </summary>
		public virtual DataTreeNode this[string key]
		{
			get
			{
				foreach (DataTreeNode n in this)
				{
					if (n.Name == key)
					{
						return n;
					}
				}
				return null;
			}
		}

		public virtual void Add(DataTreeNode node)
		{
			nodes.Add(node);
			// The node is attached before the event is raised, so handlers already see its
			// Collection set to this collection.
			node.Collection = this;
			// A full sort runs after every single add, so AddRange sorts once per node.
			if (tree != null && tree.Sorted)
			{
				Sort();
			}
			if (tree != null)
			{
				tree.RaiseNodeAdded(new DataTreeNodeModifiedEventArgs(node));
			}
		}

		public virtual void AddRange(IEnumerable<DataTreeNode> nodesToAdd)
		{
			foreach (DataTreeNode n in nodesToAdd)
			{
				this.Add(n);
			}
		}

		public virtual void Clear()
		{
			// Each removal edits the list, so the loop walks a snapshot to avoid changing the list
			// it is enumerating.
			List<DataTreeNode> copy = new List<DataTreeNode>();
			copy.AddRange(this);
			foreach (DataTreeNode n in copy)
			{
				// A node's children are cleared before the node's own Remove is called, which
				// empties its subtree depth-first.
				n.Children.Clear();
				n.Remove();
			}
		}

		public bool Contains(DataTreeNode node)
		{
			return nodes.Contains(node);
		}

		public virtual bool ContainsKey(string key)
		{
			return (this[key] != null);
		}

		public void CopyTo(DataTreeNode[] array, int arrayIndex)
		{
			nodes.CopyTo(array, arrayIndex);
		}

		public DataTreeNode Find(Predicate<DataTreeNode> condition)
		{
			// The default is a recursive search that auto-loads children.
			return this.Find(condition, true);
		}

		public DataTreeNode Find(Predicate<DataTreeNode> condition, bool recursive)
		{
			return this.Find(condition, recursive, true);
		}

		public DataTreeNode Find(Predicate<DataTreeNode> condition, bool recursive, bool autoLoadChildren)
		{
			if (recursive)
			{
				// A recursive search goes through the forward enumerator, so it can load children
				// unless autoLoadChildren is false.
				foreach (DataTreeNode n in this.GetForwardEnumerator(autoLoadChildren))
				{
					if (condition(n))
					{
						return n;
					}
				}
			}
			else
			{
				foreach (DataTreeNode n in this)
				{
					if (condition(n))
					{
						return n;
					}
				}
			}
			return null;
		}

		public DataTreeNode FindRegexTextMatch(string pattern)
		{
			DataTreeNodeRegexSearch dtr = new DataTreeNodeRegexSearch(pattern);

			// Runs a recursive, auto-loading search and tests each node with
			// DataTreeNodeRegexSearch.Passes.
			return Find(new Predicate<DataTreeNode>(dtr.Passes));
		}

		public void ForEach(Action<DataTreeNode> action, bool recursive)
		{
			foreach (DataTreeNode n in this)
			{
				action(n);
				if (recursive)
				{
					// The action runs on n before it runs on n's descendants.
					n.ForEachDescendant(action);
				}
			}
		}

		/// <summary>
		/// Depth-first traversal of all descendent nodes.
		/// </summary>
		public void ForEachDepthFirst(Action<DataTreeNode> action)
		{
			foreach (DataTreeNode n in this.GetDepthFirstEnumerator())
			{
				action(n);
			}
		}

		#region Methods - Enumerators
		/// <summary>
		/// Returns the collection iterator.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return nodes.GetEnumerator();
		}

		/// <summary>
		/// Breadth-first enumerator that enumerates all of the DataTreeNode objects
		/// in the tree.
		/// </summary>
		public IEnumerable<DataTreeNode> GetBreadthFirstEnumerator()
		{
			// The queue is seeded with this level, and each dequeued node appends its children, so
			// every level finishes before the next one starts. For example, roots A and B with
			// child A1 yield A, B, A1.
			Queue<DataTreeNode> tempQueue = new Queue<DataTreeNode>();
			foreach (DataTreeNode node in this)
			{
				tempQueue.Enqueue(node);
			}
			while (tempQueue.Count > 0)
			{
				DataTreeNode theNode = tempQueue.Dequeue();
				yield return theNode;
				foreach (DataTreeNode child in theNode.Children)
				{
					tempQueue.Enqueue(child);
				}
			}
		}

		/// <summary>
		/// Depth-first enumerator that enumerates all of the DataTreeNode objects
		/// in the tree.
		/// </summary>
		public IEnumerable<DataTreeNode> GetDepthFirstEnumerator()
		{
			foreach (DataTreeNode node in this)
			{
				yield return node;
				// Recursion yields a node and then its whole subtree before moving to the next
				// sibling. The same roots give A, A1, B.
				foreach (DataTreeNode dtn in node.Children.GetDepthFirstEnumerator())
				{
					yield return dtn;
				}
			}
		}

		public IEnumerable<DataTreeNode> GetForwardEnumerator()
		{
			return GetForwardEnumerator(true);
		}

		public IEnumerable<DataTreeNode> GetForwardEnumerator(bool autoLoadChildren)
		{
			// An empty collection yields nothing.
			if (this.Count > 0)
			{
				DataTreeNode currentNode = this[0];
				// The node is yielded before its children are loaded, so loading happens only when
				// the consumer asks for the next item.
				yield return currentNode;
				if (autoLoadChildren && !currentNode.AreChildrenLoaded)
				{
					// Loading must finish before NextNodeInTree is read, so children just loaded
					// can be reached next. With autoLoadChildren true, this line dereferences
					// tree, so the collection must have been built with a DataTree.
					tree.LoadChildren(currentNode, false);
				}

				DataTreeNode nextNode = currentNode.NextNodeInTree;

				while (nextNode != null)
				{
					currentNode = nextNode;
					yield return currentNode;
					if (autoLoadChildren && !nextNode.AreChildrenLoaded)
					{
						tree.LoadChildren(nextNode, false);
					}
					nextNode = nextNode.NextNodeInTree;
				}
			}
		}
		#endregion

		public DataTreeNode GetNodeHavingData<T>(T data)
		{
			foreach (DataTreeNode node in this)
			{
				// Only nodes whose Data implements IEquatable<T> are compared; others, including
				// those with null Data, are skipped. Only this level is searched, not descendants.
				IEquatable<T> dataAsT = node.Data as IEquatable<T>;
				if (dataAsT != null)
				{
					if (dataAsT.Equals(data))
					{
						return node;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the index of the node.
		/// </summary>
		public int IndexOf(DataTreeNode node)
		{
			return nodes.IndexOf(node);
		}

		/// <summary>
		/// Searches for the node having the matching name.
		/// </summary>
		public virtual int IndexOfKey(string key)
		{
			// Uses the same name test as the string indexer, but returns the position, or -1 when
			// no name matches.
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].Name == key)
				{
					return i;
				}
			}
			return -1;
		}

		public virtual void Insert(int index, DataTreeNode node)
		{
			// Unlike Add, this does not sort or raise the node-added event.
			nodes.Insert(index, node);
			node.Collection = this;
		}

		/// <summary>
		/// Removes the node.
		/// </summary>
		/// <param name="node">The node to remove.</param>
		/// <returns>True if the node was removed.</returns>
		public bool Remove(DataTreeNode node)
		{
			// The parent is captured before the node is detached, so the emptied parent can still
			// be checked afterwards.
			DataTreeNode parent = node.Parent;
			node.Collection = null;

			bool removedNode = nodes.Remove(node);
			if (tree != null)
			{
				// The node-removed event is raised whether or not the node was found in the list.
				tree.RaiseNodeRemoved(new DataTreeNodeModifiedEventArgs(node));
			}
			if (removedNode && parent != null)
			{
				// A parent left with no children and flagged RemoveWhenLastChildRemoved is removed
				// as well.
				if (parent.Children.Count == 0 && parent.RemoveWhenLastChildRemoved)
				{
					parent.Remove();
				}
			}
			return removedNode;
		}

		public virtual void RemoveAt(int index)
		{
			// The list indexer throws ArgumentOutOfRangeException for a bad index.
			DataTreeNode node = this[index];
			this.Remove(node);
		}

		/// <summary>
		/// Removes the node that has the same name (text) as the given string.
		/// </summary>
		public virtual void RemoveByKey(string key)
		{
			DataTreeNode node = this[key];
			if (node != null)
			{
				this.Remove(node);
			}
		}

		/// <summary>
		/// Sorts the tree's nodes.
		/// </summary>
		public void Sort()
		{
			// List.Sort uses the default comparer, so it throws InvalidOperationException if
			// DataTreeNode cannot be compared.
			nodes.Sort();
		}

		#region IEnumerable<DataTreeNode> Members

		System.Collections.Generic.IEnumerator<DataTreeNode> IEnumerable<DataTreeNode>.GetEnumerator()
		{
			return nodes.GetEnumerator();
		}

		#endregion
	}
}
