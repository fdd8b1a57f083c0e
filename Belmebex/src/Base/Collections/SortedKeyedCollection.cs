#region Using Directives

using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion // Using Directives

namespace Belmebex.Base.Collections
  {
    /// <summary>
    /// A KeyedCollection of sorted keys.
    /// </summary>
    public abstract class SortedKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>
      {
        /// <summary>
        /// Gets an item at the specified index.
        /// </summary>
        /// <param name="index">Zero-based index of the item to retrieve.</param>
        /// <returns>The item at the specified index.</returns>
        /// <exception cref="ArgumentOutOfRangeException">If index is negative.</exception>
        /// <exception cref="ArgumentOutOfRangeException">If index is outside of the range
        /// defined by the collection.</exception>
        public virtual TItem GetItem(int index)
          {
            // Items is the underlying list in sorted key order, so the index here follows key
            // order.
            return this.Items[index];
          }


        /// <summary>
        /// Gets the comparer used to keep the items sorted.
        /// </summary>
        protected virtual IComparer<TKey> KeyComparer
          {
            get
              {
                // Overriding lets derived classes sort with another key order, such as
                // case-insensitive strings.
                return System.Collections.Generic.Comparer<TKey>.Default;
              }
          }


        /// <summary>
        /// Finds the first existing item whose key is greater; a linear scan, so each insert costs
        /// O(n).
        /// </summary>
        protected override void InsertItem(int index, TItem item)
          {
            // If no greater key exists the caller's index is kept, which for Add is the end; an
            // Insert at an earlier index would then break the order.
            int insertPos = index;
            for (int i = 0; i < this.Count; i++)
              {
                var elem = this[i];
                if (this.KeyComparer.Compare(this.GetKeyForItem(item),
                      this.GetKeyForItem(elem)) < 0)
                  {
                    insertPos = i;
                    break;
                  }
              }

            base.InsertItem(insertPos, item);
          }
      }
  }
