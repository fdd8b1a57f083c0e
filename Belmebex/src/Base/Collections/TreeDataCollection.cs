#region Using Directives

using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion // Using Directives

namespace Belmebex.Base.Collections
  {
    /// <summary>
    /// Keyed by each item's GetID result, so two items with the same ID cannot both be added.
    /// </summary>
    public class TreeDataCollection : KeyedCollection<string, ITreeData>
      {
        /// <summary>
        /// Creates a new instance and adds items to it.
        /// </summary>
        /// <param name="items">Items to add to collection.</param>
        public TreeDataCollection(IEnumerable<ITreeData> items)
          {
            foreach (ITreeData td in items)
              {
                // A duplicate ID throws ArgumentException from KeyedCollection partway through,
                // leaving earlier items added.
                this.Add(td);
              }
          }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public TreeDataCollection()
          {
          }



        protected override string GetKeyForItem(ITreeData item)
          {
            return item.GetID();
          }
      }
  }
