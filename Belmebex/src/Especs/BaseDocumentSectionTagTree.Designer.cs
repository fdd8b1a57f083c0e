#region Using directives

using Belmebex.Base.Collections;
using Belmebex.Base.Commands;
using System;
using System.Collections.Generic;

#endregion

namespace Belmebex.Especs
{
    public class BaseDocumentSectionTagTree : DataTree
    {
        #region Private Fields

        private BaseDocumentSection sectionValue;

        #endregion Private Fields

        #region Constructor

        public BaseDocumentSectionTagTree(BaseDocumentSection section)
            : base()
        {
            this.RootNodeParentId = ((int)WPersistableObjectType.DocumentMaster).ToString();

            this.Section = section;
        }

        #endregion Constructor

        #region Properties

        public BaseDocumentSection Section
        {
            get { return this.sectionValue; }
            set
            {
                UnsubscribeFromTagCollectionEvents();

                sectionValue = value;
                RebuildTree();

                SubscribeToTagCollectionEvents();
            }
        }

        #endregion

        protected override void SetDataNodeProperties(DataTreeNode node)
        {
            base.SetDataNodeProperties(node);

            if (node.Data is Tag)
            {
                node.Text = ((Tag)node.Data).GetValue();
            }
        }

        private void RebuildTree()
        {
            this.Roots.Clear();

            this.AddSectionRootNode();
            this.AddTagNodes();
        }

        private void AddSectionRootNode()
        {
            DataTreeNode sectionNode = this.CreateNode(this.Section);

            this.Roots.Add(sectionNode);
        }

        private void AddTagNodes()
        {
            var sectionTags = new TreeDataCollection(this.Section.GetTags());

            this.AddNodesFromTreeData(this.Roots[0].Children, sectionTags);
        }

        #region Event Handling

        private void UnsubscribeFromTagCollectionEvents()
        {
            if (this.Section == null)
            {
                return;
            }

            TagCollection tags = this.Section.GetTags();
            if (tags == null)
            {
                return;
            }

            tags.TagAdded -= new EventHandler<TagEventArgs>(tags_TagAdded);
            tags.TagRemoved -= new EventHandler<TagEventArgs>(tags_TagRemoved);
        }

        private void SubscribeToTagCollectionEvents()
        {
            if (this.Section == null)
            {
                return;
            }

            TagCollection tags = this.Section.GetTags();
            if (tags == null)
            {
                return;
            }

            tags.TagAdded += new EventHandler<TagEventArgs>(tags_TagAdded);
            tags.TagRemoved += new EventHandler<TagEventArgs>(tags_TagRemoved);
        }

        private void tags_TagRemoved(object sender, TagEventArgs e)
        {
            DataTreeNode tagNode = this.GetNodeById((e.Tag).GetID());
            if (tagNode != null)
            {
                tagNode.Remove();
            }
        }

        private void tags_TagAdded(object sender, TagEventArgs e)
        {
            this.AddNodeFromTreeData(e.Tag, this.Roots[0].Children);
        }

        #endregion Event Handling
    }
}
