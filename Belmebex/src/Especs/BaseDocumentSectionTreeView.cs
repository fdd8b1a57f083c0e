/*
 * Shows a base document as a section tree. SetBaseDocument builds a data tree through the
 * overridable GetDataTree and passes it to SetData. The image overrides give base-document nodes
 * their own two icons, and every other node falls back to the base class's image choice.
 */
using Belmebex.Base.Collections;
using Belmebex.Base.Controls;
using System.Windows.Forms;

namespace Belmebex.Especs
{
    public class BaseDocumentSectionTreeView : SectionTreeView
    {
        #region Constructor

        public BaseDocumentSectionTreeView() : base()
        {
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Subclasses change what is shown by overriding GetDataTree, not this method, so this
        /// entry point stays the same.
        /// </summary>
        public virtual void SetBaseDocument(BaseDocument baseDocument)
        {
            this.SetData(GetDataTree(baseDocument));
        }

        protected virtual DataTree GetDataTree(BaseDocument baseDocument)
        {
            return new BaseDocumentSectionTree(baseDocument);
        }

        #endregion

        #region Private Constants

        private const string ImageKeyMaster = "Master";
        private const string ImageKeyMasterCheck = "MasterCheck";

        #endregion Private Constants

        #region Image List Methods

        /// <summary>
        /// The two keys added here are the ones GetViewNodeImageKey returns for base-document
        /// nodes, so they must stay in step.
        /// </summary>
        protected override void LoadImages(ImageList imageList)
        {
            base.LoadImages(imageList);

            imageList.Images.Add(ImageKeyMaster, Properties.Resources.Master);
            imageList.Images.Add(ImageKeyMasterCheck, Properties.Resources.MasterCheck);
        }

        protected override string GetViewNodeImageKey(DataTreeNode dataNode)
        {
            // Check state changes the icon only when check boxes are hidden. With CheckBoxes true,
            // a checked base-document node still gets the plain Master image.
            bool nodeChecked = dataNode.Checked && !this.CheckBoxes;

            if (dataNode.Data is BaseDocument)
            {
                if (nodeChecked == false)
                {
                    return ImageKeyMaster;
                }
                else
                {
                    return ImageKeyMasterCheck;
                }
            }
            else
            {
                return base.GetViewNodeImageKey(dataNode);
            }
        }

        #endregion Image List Methods
    }
}
