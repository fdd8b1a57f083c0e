/*
 * Builds a tree of a project's project-level tags in which each node starts checked according to
 * its tag's Selected flag; a null project yields an empty tree.
 */
using System.Linq;
using Belmebex.Base.Collections;

namespace Belmebex.Especs.Projects
{
    public class ProjectLevelTagTree : DataTree
    {
        public Project Project { get; private set; }

        public ProjectLevelTagTree( Project project )
        {
            Project = project;

            if ( Project != null )
            {
                var tags = Project.GetProjectLevelTags();
                AddNodesFromTreeData( tags.Cast<ITreeData>() );
            }
        }

        protected override void SetDataNodeProperties( DataTreeNode node )
        {
            if ( node.Data is ProjectLevelTag )
            {
                var tag = node.Data as ProjectLevelTag;
                // Nodes whose data is not a ProjectLevelTag keep their default check state.
                node.Checked = tag.Selected;
            }

            base.SetDataNodeProperties( node );
        }
    }
}
