#region Using Directives

using System;
using System.Collections.Generic;

#endregion // Using Directives

namespace Belmebex.Base.Collections
  {
    /// <summary>
    /// A tree of items that each have a key and name their parent by its key. An item whose
    /// parent key matches no item (or its own key) becomes a root.
    /// </summary>
    public abstract class KeyedTree<TKey, TItem> : SimpleTree<TItem>
      {
        private Dictionary<TKey, SimpleTreeNode<TItem>> nodesByKey = new Dictionary<TKey, SimpleTreeNode<TItem>>();

        /// <summary>
        /// Creates an empty tree.
        /// </summary>
        public KeyedTree()
          {
          }

        /// <summary>
        /// Builds the tree from the items, in any order: a parent is placed before its children,
        /// and siblings keep the order of the items unless a comparer sorts them.
        /// </summary>
        /// <param name="items">Items to place in the tree; keys must be unique.</param>
        /// <param name="getParentKey">Gives the key of an item's parent.</param>
        /// <param name="comparer">Sorts siblings; null keeps the items' order.</param>
        public KeyedTree(IEnumerable<TItem> items, Func<TItem, TKey> getParentKey, IComparer<TItem> comparer)
            : base(comparer)
          {
            var itemsByKey = new Dictionary<TKey, TItem>();
            foreach (TItem item in items)
              {
                itemsByKey.Add(this.GetKeyForItem(item), item);
              }

            foreach (TItem item in itemsByKey.Values)
              {
                this.AddItemNode(item, itemsByKey, getParentKey);
              }
          }


        /// <summary>
        /// Gets the node of the item having the key. Only items given to the constructor are
        /// known; any other key throws KeyNotFoundException.
        /// </summary>
        public SimpleTreeNode<TItem> this[TKey key]
          {
            get
              {
                return this.nodesByKey[key];
              }
          }


        public bool ContainsKey(TKey key)
          {
            return this.nodesByKey.ContainsKey(key);
          }


        /// <summary>
        /// Gives the key of an item.
        /// </summary>
        public abstract TKey GetKeyForItem(TItem item);


        private SimpleTreeNode<TItem> AddItemNode(TItem item, Dictionary<TKey, TItem> itemsByKey, Func<TItem, TKey> getParentKey)
          {
            TKey key = this.GetKeyForItem(item);
            SimpleTreeNode<TItem> node;
            if (this.nodesByKey.TryGetValue(key, out node))
              {
                return node;
              }

            // The key is claimed before the parent is placed, so a cycle of parents ends at a
            // root instead of recursing forever.
            this.nodesByKey.Add(key, null);

            ISimpleTreeNodeCollection<TItem> collection = this.Roots;
            TKey parentKey = getParentKey(item);
            TItem parent;
            if (!EqualityComparer<TKey>.Default.Equals(parentKey, key) && itemsByKey.TryGetValue(parentKey, out parent))
              {
                SimpleTreeNode<TItem> parentNode = this.AddItemNode(parent, itemsByKey, getParentKey);
                if (parentNode != null)
                  {
                    collection = parentNode.Children;
                  }
              }

            node = collection.AddNode(item);
            this.nodesByKey[key] = node;
            return node;
          }
      }
  }
