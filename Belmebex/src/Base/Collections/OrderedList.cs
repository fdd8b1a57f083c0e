/*
 * Keeps its elements sorted by a comparer in a backing List, using that list's binary search to
 * find positions for adding, lookup and removal. Add places each item at the search's insertion
 * point so the list stays ascending, and Insert defers to it for the same reason. Elements that
 * compare equal count as matches, so IndexOf walks back to the first of a run of equal elements.
 */
#region Using Directives

using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;

#endregion // Using Directives

namespace Belmebex.Base.Collections
  {
    /// <summary>
    /// Implementation of a list that keeps its elements ordered.
    /// </summary>
    [DebuggerDisplay("Count = {Count}")]
    public class OrderedList<T> : IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable
    {
        private List<T> backingList;
        private IComparer<T> comparer;

        /// <summary>
        /// Instantiates an OrderedList instance.
        /// </summary>
        /// <param name="comparer">Comparer to use to order elements. If null
        /// default comparer for T is used.</param>
        public OrderedList(IComparer<T> comparer)
        {
          // A null comparer falls back to Comparer<T>.Default, so the comparer field is never null
          // afterwards.
          if (comparer == null)
          {
            this.comparer = Comparer<T>.Default;
          }
          else
          {
            this.comparer = comparer;
          }

          this.backingList = new List<T>();
        }


        #region IList<T> Members

        public int Count
        {
          get
          {
            return this.backingList.Count;
          }
        }

        public int IndexOf(T item)
        {
          // The search may land anywhere in a run of equal elements; e.g. in [1,2,2,2,3] searching
          // 2 can return 2, and the loop steps back to index 1, the first of the run.
          int pos = BinarySearch(item);
          if (pos < 0)
          {
            return -1;
          }
          else
          {
            int i = pos - 1;
            while (i >= 0 &&
                    this.comparer.Compare(item, this.backingList[i]) == 0)
            {
              i--;
            }
            return i + 1;
          }
        }

        public T this[int index]
        {
          get
          {
            return this.backingList[index];
          }
          set
          {
            Debug.Assert(false, "Use of this is not recommended, as it would mess up the order that's been established.");
            this.backingList[index] = value;
          }
        }

        public IEnumerator<T> GetEnumerator()
        {
          return this.backingList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
          return this.backingList.GetEnumerator();
        }

        #endregion

        #region ICollection Members

        public void Add(T item)
        {
          int pos = BinarySearch(item);
          // A negative result is the complement of the index of the first larger element; e.g. -3
          // gives ~(-3) = 2, and inserting there keeps the list ascending.
          if (pos < 0)
          {
            this.backingList.Insert(~pos, item);
          }
          else
          {
            // An equal element was found, so inserting at its index puts the new item beside its
            // equals and the order holds.
            this.backingList.Insert(pos, item);
          }
        }

        public void Clear()
        {
          this.backingList.Clear();
        }

        public bool Contains(T item)
        {
          return BinarySearch(item) >= 0;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
          this.backingList.CopyTo(array, arrayIndex);
        }

        public bool IsReadOnly
        {
          get { return false; }
        }

        public bool Remove(T item)
        {
          // Matching uses the comparer, so the element removed compares equal to item but need not
          // be the same instance.
          int pos = BinarySearch(item);
          if (pos >= 0)
          {
            this.backingList.RemoveAt(pos);
            return true;
          }

          return false;
        }

        #endregion

        public void Insert(int index, T item)
        {
          // The index is ignored; the comparer alone decides where the item goes.
          Add(item);
        }

        public void RemoveAt(int index)
        {
          this.backingList.RemoveAt(index);
        }


        /// <summary>
        /// All searches use the stored comparer, so lookup and ordering agree.
        /// </summary>
        int BinarySearch(T item)
        {
          return this.backingList.BinarySearch(item, this.comparer);
        }
      }
  }
