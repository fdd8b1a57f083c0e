using Belmebex.Base.Collections;

namespace Belmebex.Especs
{
    public class BaseDocumentSectionTree  : SectionTree
    {
        #region Constructor

        public BaseDocumentSectionTree(BaseDocument baseDocument) : base()
        {
            this.BaseDocument = baseDocument;

            if (this.BaseDocument != null)
            {
                this.AddNodesFromTreeData(this.BaseDocument.GetTreeData());
            }
        }

        #endregion Constructor
        
        #region Properties

        public BaseDocument BaseDocument { get; private set; }

        #endregion
        
        #region Methods

        public DataTreeNode GetBaseDocumentNode()
        {
            return this.Roots[0];
        }
        
        #endregion
    }
}
