/*
 * Carries the node whose children are loading and a progress percentage, both fixed at
 * construction and read-only.
 */
namespace Belmebex.Base.Collections
{
	public class LoadChildrenProgressEventArgs
	{
		private DataTreeNode parent;
		private int progress;

		public LoadChildrenProgressEventArgs(DataTreeNode parentNode, int progressPercentage)
		{
			this.parent = parentNode;
			this.progress = progressPercentage;
		}

		public DataTreeNode Parent
		{
			get { return parent; }
		}

		public int ProgressPercentage
		{
			get { return progress; }
		}
	}
}
