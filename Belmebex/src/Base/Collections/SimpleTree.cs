#region Using Directives

using System.Collections;
using System.Collections.Generic;

#endregion // Using Directives

namespace Belmebex.Base.Collections
  {
    /// <summary>
    /// A tree of data items. Enumerating the tree yields every node depth-first: a node, then its
    /// children's subtrees in order, then its next sibling.
    /// </summary>
    public class SimpleTree<T> : IEnumerable<SimpleTreeNode<T>>
      {
        /// <summary>
        /// Given to every node collection of the tree; null keeps nodes in the order added.
        /// </summary>
        private IComparer<T> sortComparer;

        /// <summary>
        /// Creates a tree whose nodes stay in the order they are added.
        /// </summary>
        public SimpleTree()
            : this(null)
          {
          }

        /// <summary>
        /// Creates a tree whose node collections, the roots included, keep their nodes sorted by
        /// data with the comparer; null keeps the order nodes are added in.
        /// </summary>
        public SimpleTree(IComparer<T> sortComparer)
          {
            this.sortComparer = sortComparer;
            this.Roots = new SimpleTreeNodeCollection<T>(this, null, sortComparer);
          }


        /// <summary>
        /// Gets the top-level nodes of the tree.
        /// </summary>
        public SimpleTreeNodeCollection<T> Roots
          {
            get;
            private set;
          }


        public IEnumerator<SimpleTreeNode<T>> GetEnumerator()
          {
            // An explicit stack avoids NextNode, whose sibling lookups make a full walk quadratic.
            var stack = new Stack<IEnumerator<SimpleTreeNode<T>>>();
            stack.Push(this.Roots.GetEnumerator());

            while (stack.Count > 0)
              {
                var siblings = stack.Peek();
                if (!siblings.MoveNext())
                  {
                    stack.Pop();
                    continue;
                  }

                var node = siblings.Current;
                yield return node;
                stack.Push(node.Children.GetEnumerator());
              }
          }


        IEnumerator IEnumerable.GetEnumerator()
          {
            return this.GetEnumerator();
          }


        /// <summary>
        /// Creates the collection that holds the children of the specified node.
        /// </summary>
        internal ISimpleTreeNodeCollection<T> GetNewNodeCollection(SimpleTreeNode<T> parent)
          {
            return new SimpleTreeNodeCollection<T>(this, parent, this.sortComparer);
          }
      }
  }
