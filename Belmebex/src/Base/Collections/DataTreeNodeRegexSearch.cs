namespace Belmebex.Base.Collections
{
	using System.Text.RegularExpressions;

	/// <summary>
	/// Tests nodes' Text against a regular expression, ignoring case; Passes fits a
	/// Predicate&lt;DataTreeNode&gt;.
	/// </summary>
	public class DataTreeNodeRegexSearch
	{
		private Regex regex;

		/// <summary>
		/// An invalid pattern throws ArgumentException here.
		/// </summary>
		public DataTreeNodeRegexSearch(string pattern)
		{
			regex = new Regex(pattern, RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// True when the pattern matches somewhere in the node's Text; a node without text fails.
		/// </summary>
		public bool Passes(DataTreeNode node)
		{
			return (node.Text != null) && regex.IsMatch(node.Text);
		}
	}
}
