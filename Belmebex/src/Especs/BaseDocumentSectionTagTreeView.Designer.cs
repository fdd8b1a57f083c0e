#region Using directives

using Belmebex.Base.Collections;
using Belmebex.Base.Controls;
using Belmebex.Base.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Belmebex.Especs
{
    public class BaseDocumentSectionTagTreeView : DataTreeView
    {
        #region Private Constants

        private const string ImageKeySection = "Section";
        private const string ImageKeyTag = "Tag";
        private const string ImageKeyTagExclusive = "TagExclusive";
        private const string ImageKeyTagNoMappings = "TagNoMappings";

        #endregion Private Constants

        #region Constructor

        public BaseDocumentSectionTagTreeView() : base()
        {
            InitializeComponent();

            CheckBoxes = false;
            UserCanCheckNodes = false;
        }

        #endregion Constructor

        protected override DataTreeViewNode AddViewNode(DataTreeNode dataNode)
        {
            DataTreeViewNode viewNode = base.AddViewNode(dataNode);
            if (viewNode == null)
            {
                return null;
            }

            if (viewNode.DataTreeNode.Data is Section)
            {
                viewNode.ContextMenuStrip = contextMenuStripSection;
            }
            
            return viewNode;
        }

        protected override string GetViewNodeImageKey(DataTreeNode dataNode)
        {
            if (dataNode.Data is Section)
            {
                return ImageKeySection;
            }

            if (dataNode.Data is Tag)
            {
                Tag tag = (Tag)dataNode.Data;
                if ((tag.TagType & TagType.Exclusive) == TagType.Exclusive)
                {
                    return ImageKeyTagExclusive;
                }

                if (tag.GetMappings().Count > 0)
                {
                    return ImageKeyTag;
                }

                return ImageKeyTagNoMappings;
            }

            return base.GetViewNodeImageKey(dataNode);
        }

        protected override void LoadImages(ImageList imageList)
        {
            base.LoadImages(imageList);

            imageList.Images.Add(ImageKeySection, Properties.Resources.Section);
            imageList.Images.Add(ImageKeyTag, Properties.Resources.TagNormal);
            imageList.Images.Add(ImageKeyTagExclusive, Properties.Resources.TagExclusive);
            imageList.Images.Add(ImageKeyTagNoMappings, Properties.Resources.TagNoMappings);
        }

        #region Event Handling

        private void toolStripMenuItemAddRootTag_Click(object sender, EventArgs e)
        {
            MessageBox.Show("TODO add tag");
        }

        #endregion Event Handling

        #region Form Designer code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripSection;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAddRootTag;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStripSection = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemAddRootTag = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripSection.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStripSection
            // 
            this.contextMenuStripSection.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAddRootTag});
            this.contextMenuStripSection.Name = "contextMenuStrip1";
            this.contextMenuStripSection.Size = new System.Drawing.Size(128, 26);
            // 
            // toolStripMenuItemAddRootTag
            // 
            this.toolStripMenuItemAddRootTag.Name = "toolStripMenuItemAddRootTag";
            this.toolStripMenuItemAddRootTag.Size = new System.Drawing.Size(127, 22);
            this.toolStripMenuItemAddRootTag.Text = "Add Tag";
            this.toolStripMenuItemAddRootTag.Click += new System.EventHandler(this.toolStripMenuItemAddRootTag_Click);
            this.contextMenuStripSection.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Form Designer code
    }
}
