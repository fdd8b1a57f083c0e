namespace Belmebex.Especs
{
    partial class FileSectionSelector
    {
        private System.ComponentModel.IContainer components = null;
        private Belmebex.Base.Controls.DirectoryTreeView directoryTreeView1;
        private Belmebex.Base.Controls.DirectoryPicker directoryPicker1;
        private System.Windows.Forms.Label labelRootDirectory;
        private System.Windows.Forms.Label labelDirectoryTree;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelRootDirectory = new System.Windows.Forms.Label();
            this.labelDirectoryTree = new System.Windows.Forms.Label();
            this.directoryPicker1 = new Belmebex.Base.Controls.DirectoryPicker();
            this.directoryTreeView1 = new Belmebex.Base.Controls.DirectoryTreeView(this.components);
            this.SuspendLayout();
            // 
            // labelRootDirectory
            // 
            this.labelRootDirectory.AutoSize = true;
            this.labelRootDirectory.Location = new System.Drawing.Point(0, 0);
            this.labelRootDirectory.Name = "labelRootDirectory";
            this.labelRootDirectory.Size = new System.Drawing.Size(146, 13);
            this.labelRootDirectory.TabIndex = 0;
            this.labelRootDirectory.Text = "Root directory for documents:";
            // 
            // labelDirectoryTree
            // 
            this.labelDirectoryTree.AutoSize = true;
            this.labelDirectoryTree.Location = new System.Drawing.Point(0, 45);
            this.labelDirectoryTree.Name = "labelDirectoryTree";
            this.labelDirectoryTree.Size = new System.Drawing.Size(59, 13);
            this.labelDirectoryTree.TabIndex = 2;
            this.labelDirectoryTree.Text = "Document:";
            // 
            // directoryPicker1
            // 
            this.directoryPicker1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.directoryPicker1.Directory = "";
            this.directoryPicker1.Location = new System.Drawing.Point(3, 16);
            this.directoryPicker1.Name = "directoryPicker1";
            this.directoryPicker1.Size = new System.Drawing.Size(297, 26);
            this.directoryPicker1.TabIndex = 1;
            this.directoryPicker1.DirectoryChanged += new System.EventHandler(this.directoryPicker1_DirectoryChanged);
            this.directoryPicker1.BrowsePathNeeded += new System.EventHandler<Belmebex.Base.Controls.PathNeededEventArgs>(this.directoryPicker1_BrowsePathNeeded);
            // 
            // directoryTreeView1
            // 
            this.directoryTreeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.directoryTreeView1.CascadeKeys = System.Windows.Forms.Keys.Shift;
            this.directoryTreeView1.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.directoryTreeView1.EnableDragDrop = false;
            this.directoryTreeView1.EnforceHierarchy = true;
            this.directoryTreeView1.ImageIndex = 0;
            this.directoryTreeView1.Location = new System.Drawing.Point(3, 61);
            this.directoryTreeView1.Name = "directoryTreeView1";
            this.directoryTreeView1.SelectedImageIndex = 0;
            this.directoryTreeView1.Size = new System.Drawing.Size(294, 236);
            this.directoryTreeView1.Sorted = true;
            this.directoryTreeView1.TabIndex = 3;
            this.directoryTreeView1.UserCanCheckNodes = false;
            this.directoryTreeView1.UserCanModifyNodes = false;
            this.directoryTreeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.directoryTreeView1_NodeMouseDoubleClick);
            this.directoryTreeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.directoryTreeView1_AfterSelect);
            // 
            // FileSectionSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelDirectoryTree);
            this.Controls.Add(this.labelRootDirectory);
            this.Controls.Add(this.directoryPicker1);
            this.Controls.Add(this.directoryTreeView1);
            this.Name = "FileSectionSelector";
            this.Size = new System.Drawing.Size(300, 300);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
