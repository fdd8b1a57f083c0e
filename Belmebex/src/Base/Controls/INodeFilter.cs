namespace Belmebex.Base.Controls
{
	using Belmebex.Base.Collections;

	/// <summary>
	/// Defines the interface to an object that is capable of performing
	/// a specific function for a given Tree Node.
	/// </summary>
	/// <remarks>
	/// For example, a filtering function to decide which node, in a list, passes the filter.
	/// </remarks>
	public interface INodeFilter
	{
		#region Methods
		/// <summary>
		/// Returns true when the node passes.
		/// </summary>
		bool CheckNode(DataTreeNode node);
		#endregion Methods
	}
}
