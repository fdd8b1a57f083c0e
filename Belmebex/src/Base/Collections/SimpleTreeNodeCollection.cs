#region Using Directives

using System.Collections.Generic;
using System.Linq;

#endregion // Using Directives

namespace Belmebex.Base.Collections
  {
    /// <summary>
    /// Holds a collection of SimpleTreeNodes.
    /// </summary>
    public class SimpleTreeNodeCollection<T> : ISimpleTreeNodeCollection<T>
      {
        /// <summary>
        /// Either a plain List (insertion order) or an OrderedList kept sorted by node data; chosen
        /// once in the constructor and never swapped.
        /// </summary>
        private IList<SimpleTreeNode<T>> backingList;
        private bool isSorted;

        public event System.EventHandler<EventArgs<SimpleTreeNode<T>>> NodeAdded;

        public event System.EventHandler<EventArgs<SimpleTreeNode<T>>> NodeRemoved;

        /// <summary>
        /// Internal ctor used by SimpleTree to create a new instance with specified tree and
        /// parent.
        /// </summary>
        /// <param name="tree">Tree this node belongs to.</param>
        /// <param name="parent">Parent node for the nodes this collection stores.</param>
        /// <param name="sortComparer">Comparer used to sort all nodes in the collection. 
        /// If unspecified, nodes are appended to the end of the collection and are not sorted.</param>
        internal SimpleTreeNodeCollection(SimpleTree<T> tree, SimpleTreeNode<T> parent, IComparer<T> sortComparer = null)
          {
            this.Tree = tree;
            this.Parent = parent;
            if (sortComparer == null)
              {
                this.backingList = new List<SimpleTreeNode<T>>();
              }
            else
              {
                this.isSorted = true;
                // Node data is compared through SimpleTreeNodeComparer, so sorted collections
                // order by Data rather than by node identity.
                this.backingList = new OrderedList<SimpleTreeNode<T>>(new SimpleTreeNodeComparer<T>(sortComparer));
              }
          }


        public int Count
          {
            get
              {
                return this.backingList.Count;
              }
          }

        public bool IsReadOnly
          {
            get
              {
                return false;
              }
          }

        /// <summary>
        /// Gets whether this collection is sorted.
        /// </summary>
        public bool IsSorted
          {
            get
              {
                return isSorted;
              }
          }

        /// <summary>
        /// Gets the parent node for this tree node collection.
        /// </summary>
        public SimpleTreeNode<T> Parent
          {
            get;
            private set;
          }

        /// <summary>
        /// Gets the tree this node belongs to.
        /// </summary>
        public SimpleTree<T> Tree
          {
            get;
            private set;
          }


        public SimpleTreeNode<T> this[int index]
          {
            get
              {
                return this.backingList[index];
              }
            set
              {
                // The setter detaches the replaced node and attaches the new one, raising
                // NodeRemoved and NodeAdded like Remove and Add.
                var old = this.backingList[index];
                this.backingList[index] = value;
                old.Collection = null;
                this.OnNodeRemoved(new EventArgs<SimpleTreeNode<T>>(old));
                value.Collection = this;
                this.OnNodeAdded(new EventArgs<SimpleTreeNode<T>>(value));
              }
          }


        /// <summary>
        /// Adds the specified node to the collection.
        /// </summary>
        /// <param name="item">Node to add.</param>
        public void Add(SimpleTreeNode<T> item)
          {
            // The node is stored before its Collection is set, so NodeAdded handlers see a node
            // that is already both listed and attached to this collection and its tree.
            this.backingList.Add(item);
            item.Collection = this;
            this.OnNodeAdded(new EventArgs<SimpleTreeNode<T>>(item));
          }


        /// <summary>
        /// Adds a new node with the specified data.
        /// </summary>
        /// <param name="data">Data to set in the node.</param>
        /// <returns>The newly created and added node.</returns>
        public SimpleTreeNode<T> AddNode(T data)
          {
            SimpleTreeNode<T> item = new SimpleTreeNode<T>(data, this);
            this.Add(item);
            return item;
          }


        /// <summary>
        /// Removes all nodes from the collection.
        /// </summary>
        public void Clear()
          {
            // Copies the list to avoid 'Collection was modified' exception.
            foreach (SimpleTreeNode<T> node in this.ToList())
              {
                // Each node goes through Remove, so every node gets its Collection cleared and a
                // NodeRemoved event; an empty collection raises nothing.
                this.Remove(node);
              }
          }


        public bool Contains(SimpleTreeNode<T> item)
          {
            return this.backingList.Contains(item);
          }


        public void CopyTo(SimpleTreeNode<T>[] array, int arrayIndex)
          {
            this.backingList.CopyTo(array, arrayIndex);
          }


        public IEnumerator<SimpleTreeNode<T>> GetEnumerator()
          {
            return this.backingList.GetEnumerator();
          }


        public int IndexOf(SimpleTreeNode<T> item)
          {
            return this.backingList.IndexOf(item);
          }


        /// <summary>
        /// On a sorted collection the index is ignored and the node lands at its sorted position,
        /// so IndexOf afterwards may differ from index.
        /// </summary>
        public void Insert(int index, SimpleTreeNode<T> item)
          {
            this.backingList.Insert(index, item);
            item.Collection = this;
            this.OnNodeAdded(new EventArgs<SimpleTreeNode<T>>(item));
          }


        /// <summary>
        /// Removes the specified node from the collection.
        /// </summary>
        /// <param name="item">Node to remove.</param>
        /// <returns>True if node was removed from the collection, false otherwise.</returns>
        public bool Remove(SimpleTreeNode<T> item)
          {
            // Only a node actually found is detached and reported; removing a node not held here
            // returns false and raises no event.
            bool result = this.backingList.Remove(item);
            if (result == true)
              {
                item.Collection = null;
                this.OnNodeRemoved(new EventArgs<SimpleTreeNode<T>>(item));
              }
            return result;
          }


        /// <summary>
        /// Removes node at the specified index from the collection.
        /// </summary>
        /// <param name="index">Index at which to remove the node.</param>
        public void RemoveAt(int index)
          {
            // The node is read before removal so it can be detached and passed to NodeRemoved; an
            // out-of-range index throws before anything changes.
            var item = this.backingList[index];
            this.backingList.RemoveAt(index);
            item.Collection = null;
            this.OnNodeRemoved(new EventArgs<SimpleTreeNode<T>>(item));
          }


        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
          {
            return this.GetEnumerator();
          }


        /// <summary>
        /// Raises the NodeAdded event.
        /// </summary>
        protected virtual void OnNodeAdded(EventArgs<SimpleTreeNode<T>> args)
          {
            // Handlers run synchronously after the list change, so an exception from one
            // propagates to the caller of Add, Insert or Remove with the change already made.
            if (this.NodeAdded != null)
              {
                this.NodeAdded(this, args);
              }
          }


        /// <summary>
        /// Raises the NodeRemoved event.
        /// </summary>
        protected virtual void OnNodeRemoved(EventArgs<SimpleTreeNode<T>> args)
          {
            if (this.NodeRemoved != null)
              {
                this.NodeRemoved(this, args);
              }
          }
      }

  }
