namespace Belmebex.Base.Collections
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Defines the interface to a collection on SimpleTreeNodes that belong to
    /// a SimpleTree instance.
    /// </summary>
    /// <remarks>Since the node collection is not Public, this interface allows the
    /// Tree to provide access to it's nodes as one unit.</remarks>
    public interface ISimpleTreeNodeCollection<T> : IList<SimpleTreeNode<T>>
    {
        #region Events
        /// <summary>
        /// Raised when a node joins or leaves this collection.
        /// </summary>
        event EventHandler<EventArgs<SimpleTreeNode<T>>> NodeAdded;
        event EventHandler<EventArgs<SimpleTreeNode<T>>> NodeRemoved;
        #endregion Events

        #region Properties
        /// <summary>
        /// Specifies whether the collection is sorted.
        /// </summary>
        bool IsSorted { get; }
        /// <summary>
        /// A reference to the node owning the collection.
        /// </summary>
        SimpleTreeNode<T> Parent { get; }
        /// <summary>
        /// A reference to the containing SimpleTree instance.
        /// </summary>
        SimpleTree<T> Tree { get; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Creates and adds a new node to the tree given an object of type T.
        /// </summary>
        SimpleTreeNode<T> AddNode(T data);
        #endregion Methods
    }
}
