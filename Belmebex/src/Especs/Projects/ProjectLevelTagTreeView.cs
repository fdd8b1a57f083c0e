using System.ComponentModel;
using System.Windows.Forms;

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
		private const string ImageKeyCheck = "Check";
		private const string ImageKeyUncheck = "Uncheck";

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

		protected override void LoadImages(ImageList imageList)
		{
			base.LoadImages(imageList);

			imageList.Images.Add(ImageKeyCheck, Belmebex.Properties.Resources.Check);
			imageList.Images.Add(ImageKeyUncheck, Belmebex.Properties.Resources.Uncheck);
		}

		/// <summary>
		/// The tags have no check boxes of their own, so the icon shows whether a tag is checked.
		/// </summary>
		protected override string GetViewNodeImageKey(DataTreeNode dataNode)
		{
			return dataNode.Checked ? ImageKeyCheck : ImageKeyUncheck;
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
