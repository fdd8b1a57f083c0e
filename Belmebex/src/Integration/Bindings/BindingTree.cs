/*
 * Tag tree over several base documents that, after the base node setup, marks each node holding a
 * Section to uncheck itself once all its children are unchecked.
 */
using Belmebex.Especs;
using Belmebex.Base.Collections;
using Belmebex.Base;
using System.Windows.Forms;

namespace Belmebex.Integration.Bindings
{
	public class BindingTree : MultiBaseDocTagTree
	{
		#region Constructor

		public BindingTree(BaseDocumentCollection baseDocs) : base(baseDocs)
		{
		}

		#endregion

		#region Methods

		protected override void SetDataNodeProperties(DataTreeNode node)
		{
			base.SetDataNodeProperties(node);
			if (node.Data is Section)
			{
				node.UncheckWhenAllChildrenUnchecked = true;
			}
		}

		#endregion
	}
}
