using System.Collections.Generic;
using Belmebex.Base.Collections;

namespace Belmebex.Especs
{
    /// <summary>
    /// A TreeList that contains Sections.
    /// </summary>
    public class SectionTree : DataTree
    {
        /// <summary>
        /// Passes null so the tree starts empty until SetSections is called.
        /// </summary>
        public SectionTree()
            : this(null)
        {
        }

        public SectionTree(SectionCollection sections)
        {
            // The ID map is a field initializer, so it already exists when the nodes added here
            // raise OnNodeAdded.
            SetSections(sections);
        }

        /// <summary>
        /// Sections that are currently contained in the collection.
        /// </summary>
        public SectionCollection Sections { get; private set; }

        /// <summary>
        /// Returns the <see cref="DataTreeNode"/> that contains a section with the specified ID.
        /// </summary>
        public DataTreeNode GetSectionNode(Section section)
        {
            // A null section or an ID not in the map both give null rather than an exception.
            if (section == null)
                return null;

            DataTreeNode node;
            if (sectionNodesByID.TryGetValue(section.Id, out node)) return node;

            return null;
        }

        /// <summary>
        /// Sets the sections to be displayed, reloading them into the TreeList.
        /// </summary>
        public void SetSections(SectionCollection sections)
        {
            // Clearing first drops the previous collection's nodes. A null collection leaves the
            // tree empty.
            Roots.Clear();
            Sections = sections;

            if (Sections != null)
            {
                TreeDataCollection treeData = Sections.GetTreeData();
                AddNodesFromTreeData(Roots, treeData);
            }
        }

        /// <summary>
        /// Keep track of the sections contained in this <see cref="SectionTree"/> instance,
        /// so that they can be retrieved at a later point in time, by ID, instead of by searching the tree.
        /// </summary>
        protected override void OnNodeAdded(DataTreeNodeModifiedEventArgs e)
        {
            // keep track of this node
            DataTreeNode node = e.DataTreeNode;
            if (node.Data is Section)
            {
                Section section = (Section)node.Data;
                // Section IDs must be unique within the tree, because Dictionary.Add throws
                // ArgumentException on a repeated ID.
                sectionNodesByID.Add(section.Id, node);
            }

            base.OnNodeAdded(e);
        }

        /// <summary>
        /// Keep track of the sections contained in this <see cref="SectionTree"/> instance,
        /// so that they can be retrieved at a later point in time, by ID, instead of by searching the tree.
        /// </summary>
        protected override void OnNodeRemoved(DataTreeNodeModifiedEventArgs e)
        {
            // keep track of this node
            DataTreeNode node = e.DataTreeNode;
            if (node.Data is Section)
            {
                Section section = (Section)node.Data;
                // Removing an ID that is not in the map does nothing, so non-section nodes and
                // repeated removals are harmless.
                sectionNodesByID.Remove(section.Id);
            }

            base.OnNodeRemoved(e);
        }

        /// <summary>
        /// Folders return before the base call, so they get only the auto-uncheck behavior and none
        /// of the base node settings.
        /// </summary>
        protected override void SetDataNodeProperties(DataTreeNode node)
        {
            // folders should have auto check behavior, so if all children go unchecked, this goes uncheck
            if (node.Data is Folder)
            {
                node.UncheckWhenAllChildrenUnchecked = true;
                return;
            }

            base.SetDataNodeProperties(node);
        }

        private Dictionary<long, DataTreeNode> sectionNodesByID = new Dictionary<long, DataTreeNode>();
    }
}
