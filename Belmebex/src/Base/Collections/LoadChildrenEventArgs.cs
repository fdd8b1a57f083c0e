#region Using Directives

using System;
using System.Collections.Generic;

#endregion // Using Directives

namespace Belmebex.Base.Collections
  {
    /// <summary>
    /// Used for events related to loading children.
    /// </summary>
    public class LoadChildrenEventArgs : EventArgs
      {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="parentNodes">Parent nodes for which to load their children.</param>
        /// <param name="recursive">Whether to load children recursively.</param>
        public LoadChildrenEventArgs(ICollection<DataTreeNode> parentNodes, bool recursive)
          {
            // The collection is kept as passed, not copied, so later changes by the caller are
            // visible to handlers.
            this.Parents = parentNodes;
            // Recursive asks handlers to load children of the loaded children as well.
            this.Recursive = recursive;
          }


        /// <summary>
        /// Gets the parent nodes for which children should be loaded.
        /// </summary>
        public ICollection<DataTreeNode> Parents
          {
            get;
            private set;
          }


        /// <summary>
        /// Gets whether children should be loaded recursively.
        /// </summary>
        public bool Recursive
          {
            get;
            private set;
          }
      }

  }
