namespace Belmebex.Base.Collections
{
    /// <summary>
    /// Defines the minimum interface to an object that contains
    /// all of the data for a node in a heirarchical tree.
    /// </summary>
    public interface ITreeData
    {
        /// <summary>
        /// IDs link a node to its parent and to the node it requires.
        /// </summary>
        string GetID();
        string GetParentID();
        RequisiteType GetRequisiteType();
        string GetRequisiteID();
    }
}
