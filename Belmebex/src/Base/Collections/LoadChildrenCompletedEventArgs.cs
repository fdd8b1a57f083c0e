#region Using Directives

using System;
using System.Collections.Generic;

#endregion // Using Directives

namespace Belmebex.Base.Collections
  {
    /// <summary>
    /// Used for events related to loading children after load is completed.
    /// </summary>
    public class LoadChildrenCompletedEventArgs : LoadChildrenEventArgs
    {
        /// <summary>
        /// Null means loading finished without an exception.
        /// </summary>
        private Exception error;

        public LoadChildrenCompletedEventArgs(ICollection<DataTreeNode> parents, Exception loadError)
            : base(parents, false)
          {
            this.error = loadError;
          }


        public LoadChildrenCompletedEventArgs(ICollection<DataTreeNode> parents)
            : this(parents, null)
          {
          }


        /// <summary>
        /// Gets an indication of whether an exception ocurred during loading of children.
        /// </summary>
        public Exception Error
          {
            get
              {
                return this.error;
              }
          }
      }
  }
