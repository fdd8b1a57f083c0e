/*
 * Builds a lazily loaded tree whose roots are base documents and whose lower levels come from each
 * document's section tree data. Assigning BaseDocuments, including from the constructor, clears
 * the roots and adds one node per document. Document nodes start marked as not loaded, so
 * LoadChildNodes fills them in on demand. As section nodes are added or removed, the add and
 * remove hooks keep a lookup by base document ID and section ID in step, which GetSectionNode
 * reads.
 */
using System.Collections.Generic;
using Belmebex.Base.Collections;

namespace Belmebex.Especs
{
    public class MultiBaseDocSectionTree : DataTree
    {
        #region Fields (2) 

        private BaseDocumentCollection baseDocuments;
        /// <summary>
        /// Initialized inline so it already exists when the constructor's rebuild runs; keyed by
        /// base document ID first, the reverse of MultiBaseDocSectionCollection.
        /// </summary>
        private DoubleDictionary<int, long, DataTreeNode> sectionNodeDictionary = new DoubleDictionary<int, long, DataTreeNode>();

        #endregion Fields 

        #region Constructors (1) 

        public MultiBaseDocSectionTree(BaseDocumentCollection baseDocuments)
        {
            this.BaseDocuments = baseDocuments;
        }

        #endregion Constructors 

        #region Properties (1) 

        public BaseDocumentCollection BaseDocuments
        {
            get { return this.baseDocuments; }
            set
            {
                this.baseDocuments = value;
                RebuildTree();
            }
        }

        #endregion Properties 

        #region Methods (7) 


        // Public Methods (2) 

        public DataTreeNode GetBaseDocumentNode(int baseDocID)
        {
            // Scans only the root level, so it finds a document node whether or not its sections
            // have been loaded; returns null when no root matches.
            foreach (DataTreeNode node in this.Roots)
            {
                if (node.Data is BaseDocument)
                {
                    if (((BaseDocument)node.Data).Id == baseDocID)
                        return node;
                }
            }
            return null;
        }

        public DataTreeNode GetSectionNode(int baseDocID, long sectionID)
        {
            return this.sectionNodeDictionary[baseDocID, sectionID];
        }

        // Protected Methods (4) 

        protected override void LoadChildNodes(DataTreeNode node)
        {
            if (node.Data is BaseDocument)
            {
                BaseDocument doc = (BaseDocument)node.Data;
                AddNodesFromTreeData(node.Children, doc.GetSectionTreeData());
            }
            else
                base.LoadChildNodes(node);
        }

        protected override void OnNodeAdded(DataTreeNodeModifiedEventArgs e)
        {
            if (e.DataTreeNode.Data is Section)
            {
                Section section = (Section)e.DataTreeNode.Data;
                sectionNodeDictionary.Add(section.GetBaseDocumentID(), section.Id, e.DataTreeNode);
            }

            base.OnNodeAdded(e);
        }

        protected override void OnNodeRemoved(DataTreeNodeModifiedEventArgs e)
        {
            if (e.DataTreeNode.Data is Section)
            {
                Section section = (Section)e.DataTreeNode.Data;
                sectionNodeDictionary.Remove(section.GetBaseDocumentID(), section.Id);
            }

            base.OnNodeRemoved(e);
        }

        protected override void SetDataNodeProperties(DataTreeNode node)
        {

            if (node.Data is BaseDocument)
            {
                // Marking children as not loaded defers reading the document's sections until
                // LoadChildNodes is asked for them.
                node.UncheckWhenAllChildrenUnchecked = true;
                node.AreChildrenLoaded = false;
            }

            else if (node.Data is Folder)
            {
                node.UncheckWhenAllChildrenUnchecked = true;
            }
            else
                base.SetDataNodeProperties(node);
        }
        // Private Methods (1) 

        private void RebuildTree()
        {
            // Clearing first means a new collection replaces the old roots instead of being
            // appended to them.
            this.Roots.Clear();
            foreach (BaseDocument baseDoc in this.BaseDocuments)
            {
                DataTreeNode node = this.CreateNode(baseDoc);
                this.Roots.Add(node);
            }

        }

        #endregion Methods 
    }
}
