using System.ComponentModel;

using Belmebex.Base.Collections;
using Belmebex.Base.Controls;

namespace Belmebex.Especs.Projects
{
	/// <summary>
	/// Shows the project-level tags of a project as check boxes. Checking or unchecking a tag
	/// sets its Selected flag; the project stores the flags with StoreProjectLevelTags.
	/// </summary>
	public class ProjectLevelTagTreeView : DataTreeView
	{
		private Project project;

		public ProjectLevelTagTreeView(IContainer container)
			: base(container)
		{
		}

		/// <summary>
		/// Gets or sets the project whose tags are shown; setting it rebuilds the tree, and null
		/// leaves it empty.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		public Project Project
		{
			get { return this.project; }
			set
			{
				this.project = value;
				ProjectLevelTagTree tree = new ProjectLevelTagTree(value);
				// Subscribed on the tree itself, not through the view's node-event subscription,
				// so that checks made while the view has paused its own handlers (such as
				// CheckAllNodes) still reach the tags.
				tree.DataNodeModified += DataTree_TagNodeModified;
				this.SetData(tree);
			}
		}

		private void DataTree_TagNodeModified(object sender, DataTreeNodeModifiedEventArgs e)
		{
			ProjectLevelTag tag = e.DataTreeNode.Data as ProjectLevelTag;
			if (tag != null)
			{
				tag.Selected = e.DataTreeNode.Checked;
			}
		}
	}
}
