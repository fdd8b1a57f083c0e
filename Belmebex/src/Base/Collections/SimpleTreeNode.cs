#region Using Directives

using System;
using System.Linq;
using System.Collections.Generic;

#endregion // Using Directives

namespace Belmebex.Base.Collections
  {
    /// <summary>
    /// Represents a node in a SimpleTree.
    /// </summary>
    public class SimpleTreeNode<T>
      {
        /// <summary>
        /// Created on first access to Children, so leaf nodes that are never asked for children
        /// hold no collection.
        /// </summary>
        private ISimpleTreeNodeCollection<T> children;
        private ISimpleTreeNodeCollection<T> collection;

        /// <summary>
        /// Internal ctor used by SimpleTree to create a root node.
        /// </summary>
        /// <param name="tree">Tree this node belongs to.</param>
        internal SimpleTreeNode(SimpleTree<T> tree, T data)
          {
            this.Data = data;
            this.Tree = tree;
          }


        /// <summary>
        /// Internal ctor used by SimpleTreeNodeCollection to create a 
        /// new instance held by the specified collection.
        /// </summary>
        /// <param name="data">Data of the node.</param>
        /// <param name="collection">Collection that holds the node.</param>
        internal SimpleTreeNode(T data, ISimpleTreeNodeCollection<T> collection)
          {
            this.Data = data;
            // Setting Collection also copies the tree from it, so a node built this way needs a
            // collection whose Tree is set.
            this.Collection = collection;
          }


        /// <summary>
        /// Gets the collection that holds all this node's children.
        /// </summary>
        public ISimpleTreeNodeCollection<T> Children
          {
            get
              {
                if (this.children == null)
                  {
                    // Creation is delegated to the tree, which decides whether this child
                    // collection is sorted.
                    this.children =  this.Tree.GetNewNodeCollection(this);
                  }
                return this.children;
              }
          }

        /// <summary>
        /// Gets the collection that holds this node.
        /// </summary>
        public ISimpleTreeNodeCollection<T> Collection
          {
            get
              {
                return this.collection;
              }
            internal set
              {
                this.collection = value;
                if (this.collection != null)
                  {
                    // A null value leaves Tree unchanged, so a removed node keeps its tree and
                    // Children still works.
                    this.Tree = this.collection.Tree;
                  }
              }
          }


        /// <summary>
        /// Gets the data of this node.
        /// </summary>
        public T Data
          {
            get;
            private set;
          }


        /// <summary>
        /// Gets the next node in a depth-first iteration of the tree.
        /// </summary>
        public SimpleTreeNode<T> NextNode
          {
            get
              {
                // Accessing Children here creates an empty child collection on leaves as a side
                // effect.
                if (this.Children.Count > 0)
                  {
                    return this.Children[0];
                  }

                if (this.NextSibling != null)
                  {
                    return this.NextSibling;
                  }

                // Climbs until some ancestor has a next sibling; for the last node in depth-first
                // order this ends at the root and returns null.
                for (SimpleTreeNode<T> ancestor = this.Parent; ancestor != null; ancestor = ancestor.Parent)
                  {
                    var nextAncestor = ancestor.NextSibling;
                    if (nextAncestor != null)
                      {
                        return nextAncestor;
                      }
                  }

                return null;
              }
          }


        /// <summary>
        /// Gets the node next to this one under the same parent node. 
        /// If this node is the last child of its parent, null is returned.
        /// </summary>
        public SimpleTreeNode<T> NextSibling
          {
            get
              {
                // This is a linear search for a plain list and a binary search for a sorted one; a
                // node with no collection throws here.
                var index = this.Collection.IndexOf(this);
                if (index != -1 && 
                    this.Collection.Count > (index+1))
                  {
                    return this.Collection[index + 1];
                  }
                return null;
              }
          }

        /// <summary>
        /// Gets the parent node for this node.
        /// </summary>
        public SimpleTreeNode<T> Parent
          {
            get
              {
                // Root nodes made by the tree-only constructor have no Collection, so asking a
                // root for Parent throws.
                return this.Collection.Parent;
              }
          }

        /// <summary>
        /// Gets the tree this node belongs to.
        /// </summary>
        internal SimpleTree<T> Tree
          {
            get;
            private set;
          }


        /// <summary>
        /// Iterates through all nodes after this one and returns them.
        /// </summary>
        public IEnumerable<SimpleTreeNode<T>> GetNextNodes()
          {
            for (SimpleTreeNode<T> node = this.NextNode; node != null; node = node.NextNode)
              {
                yield return node;
              }
          }


        /// <summary>
        /// Removes the node from its collection.
        /// </summary>
        public virtual void Remove(bool recurOnEmptyAncestors = false)
          {
            // Parent is captured first because after removal this node's Collection is null.
            var parent = this.Parent;

            // Removes the whole subtree with this node; its descendants stay attached to it.
            this.Collection.Remove(this);

            // Recursion stops at the first ancestor that still has children or has no parent.
            if (recurOnEmptyAncestors && 
                parent != null &&
                parent.Children.Count == 0)
            {
              // Removes ancestors if they have no more children.
              parent.Remove(true);
            }
          }
      }
  }
