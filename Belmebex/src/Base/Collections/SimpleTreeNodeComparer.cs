#region Using Directives

using System.Collections.Generic;

#endregion // Using Directives

namespace Belmebex.Base.Collections
  {
    /// <summary>
    /// Use to compare two SimpleTreeNodes of same underlying data type.
    /// </summary>
    public class SimpleTreeNodeComparer<T> : IComparer<SimpleTreeNode<T>>
      {
        private IComparer<T> comparer;

        public SimpleTreeNodeComparer(IComparer<T> comparer)
          {
            this.comparer = comparer;
          }

        public int Compare(SimpleTreeNode<T> x, SimpleTreeNode<T> y)
          {
            // Only the data is compared, so nodes with equal data sort as equal; null nodes throw.
            return this.comparer.Compare(x.Data, y.Data);
          }
      }
  }
