/*
 * Extends the section tree one level down: section nodes are marked not loaded and, when loaded,
 * get one child per tag from the section, shown with the tag's value as text. It also limits when
 * title tags can be checked.
 */
using Belmebex.Base.Collections;
using Belmebex.Especs;

namespace Belmebex.Especs
{
    public class MultiBaseDocTagTree : MultiBaseDocSectionTree
    {
        public MultiBaseDocTagTree(BaseDocumentCollection baseDocs)
            : base(baseDocs)
        {
        }

        protected override void SetDataNodeProperties(DataTreeNode node)
        {
            // Base runs first so marking a section as not loaded here is not overwritten.
            base.SetDataNodeProperties(node);
            if (node.Data is Section)
            {
                node.AreChildrenLoaded = false;
            }
            else if (node.Data is Tag)
                node.Text = ((Tag)node.Data).GetValue();
        }
        protected override void LoadChildNodes(DataTreeNode node)
        {
            if (node.Data is Section)
            {
                Section s = (Section)node.Data;
                var tags = new TreeDataCollection(s.GetTags());
                AddNodesFromTreeData(node.Children, tags);
            }
            else
                base.LoadChildNodes(node);
        }

        #region DataTree Members

        public override bool CanCheckNode(DataTreeNode node, bool userAction, bool cascaded)
        {
            if (!node.Checked && node.Data is Tag)
            {
                var tag = (Tag)node.Data;
                // For an unchecked title tag, an already checked sibling blocks the check if that
                // sibling fails the base rule, and any checked sibling blocks a cascaded check
                // that is not a user action.
                if ((tag.TagType & TagType.Title) > 0)
                {
                    var sibling = node.GetFirstSiblingHavingCheckedState(true);
                    if (sibling != null && !base.CanCheckNode(sibling, userAction, false))
                        return false;
                    if (cascaded && !userAction && sibling != null)
                        return false;
                }
            }
            return base.CanCheckNode(node, userAction, cascaded);
        }

        #endregion
    }
}
