/*
 * Shows a MultiBaseDocSectionTree in a tree view control and picks an icon for each node type:
 * base documents, folders and sections each have a plain and a checked image. SetBaseDocuments
 * builds a fresh tree for the given documents and hands it to SetData. LoadImages must register
 * images under the same keys that GetViewNodeImageKey returns, and other node types fall back to
 * the base class.
 */
using System.Windows.Forms;
using Belmebex.Base.Collections;
using Belmebex.Base.Controls;

namespace Belmebex.Especs
{
    public class MultiBaseDocSectionTreeView : DataTreeView
    {
        #region Fields (6) 

        /// <summary>
        /// Image-list keys; the folder pair uses the Division resources.
        /// </summary>
        private const string ImageKeyMaster = "Master";
        private const string ImageKeyMasterCheck = "MasterCheck";
        private const string ImageKeyFolder = "Division";
        private const string ImageKeyFolderCheck = "DivisionCheck";
        private const string ImageKeySection = "Section";
        private const string ImageKeySectionCheck = "SectionCheck";

        #endregion

        #region Methods (3)

        // Public Methods (1)

        public virtual void SetBaseDocuments(BaseDocumentCollection baseDocs)
        {
            // Each call replaces the whole tree instead of updating the current one.
            this.SetData(new MultiBaseDocSectionTree(baseDocs));
        }

        // Protected Methods (2)

        protected override void LoadImages(ImageList imageList)
        {
            base.LoadImages(imageList);

            imageList.Images.Add(ImageKeyMaster, Belmebex.Properties.Resources.Master);
            imageList.Images.Add(ImageKeyMasterCheck, Belmebex.Properties.Resources.MasterCheck);
            imageList.Images.Add(ImageKeyFolder, Belmebex.Properties.Resources.Division);
            imageList.Images.Add(ImageKeyFolderCheck, Belmebex.Properties.Resources.DivisionCheck);
            imageList.Images.Add(ImageKeySection, Belmebex.Properties.Resources.Section);
            imageList.Images.Add(ImageKeySectionCheck, Belmebex.Properties.Resources.SectionCheck);
        }

        protected override string GetViewNodeImageKey(DataTreeNode dataNode)
        {
            // The checked image is used only when the node is checked and the control shows no
            // checkboxes, so check state appears through the icon instead; with checkboxes on,
            // every node gets its plain image.
            bool checkState = dataNode.Checked && !this.CheckBoxes;
            if (dataNode.Data is BaseDocument)
            {
                if (!checkState)
                    return ImageKeyMaster;
                else
                    return ImageKeyMasterCheck;
            }
            else if (dataNode.Data is Folder)
            {
                if (!checkState)
                    return ImageKeyFolder;
                else
                    return ImageKeyFolderCheck;
            }
            else if (dataNode.Data is Section)
            {
                if (!checkState)
                    return ImageKeySection;
                else
                    return ImageKeySectionCheck;
            }
            else
                return base.GetViewNodeImageKey(dataNode);
        }

        #endregion
    }
}
