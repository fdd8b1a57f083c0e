using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using Belmebex.Base.Collections;
using Belmebex.Utilities;

namespace Belmebex.Base.Controls
{
    ///<summary>A window components tree view that displays a tree of disk directories and files.</summary>
    public class DirectoryTreeView : DataTreeView
    {
        private const string ImageKeyDirectory = "Directory";
        
        private IContainer components;
        
        /// <summary>Initializes a new instance of <see cref="DirectoryTreeView"/>.</summary>
        public DirectoryTreeView()
        {
            InitializeComponent();
        }

        /// <summary>Initializes a new instance of <see cref="DirectoryTreeView"/> with the specified container.</summary>
        /// <param name="container">The container in which the new <see cref="DirectoryTreeView"/> will be added.</param>
        public DirectoryTreeView(IContainer container)
        {
            // Adding to the container lets it dispose this control along with its other
            // components.
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>Gets or sets the path of the currently selected directory.</summary>
        public string SelectedPath
        {
            get
            {
                // With no selection the getter returns an empty string, never null.
                if (SelectedNode == null) { return string.Empty; }
                DataTreeViewNode node = (DataTreeViewNode)SelectedNode;
                // A selected node whose data is not a FileSystemInfo also yields an empty string.
                if (node.DataTreeNode.Data is FileSystemInfo)
                { return ((FileSystemInfo)node.DataTreeNode.Data).FullName; }
                else { return string.Empty; }
            }
            set
            {
                // The setter gives up silently when no tree is set, the path has no node, or that
                // node has no view node. In each case the current selection is left unchanged.
                if (DataTree == null) { return; }
                // DataTree must be a DirectoryTree here, or this cast throws InvalidCastException.
                DataTreeNode dataNode = ((DirectoryTree)DataTree).GetPathNode(value);
                if (dataNode == null) { return; }
                DataTreeViewNode viewNode = GetViewNode(dataNode);
                if (viewNode == null) { return; }
                SelectedNode = viewNode;
            }
        }

        /// <summary>Returns the key of the image in the Image List of nodes associated with files of the type of the file associated with the specified data tree node.</summary>
        /// <param name="dataNode">The data tree node for which to get the image key.</param>
        /// <returns>The image key of the image in this tree view's standard Image List corresponding to the specified data node.</returns>
        protected override string GetViewNodeImageKey(DataTreeNode dataNode)
        {
            // Every node's data must be a FileSystemInfo. ImageList must be assigned before nodes
            // are built.
            FileSystemInfo file = (FileSystemInfo)dataNode.Data;
            // Icons are cached by extension, so all files sharing an extension show the icon
            // fetched for the first one. The cache grows by one entry per distinct extension.
            string key = file.Extension;
            if (!ImageList.Images.ContainsKey(key))
            {
                Icon icon = Windows.GetSmallIcon(file.FullName);
                ImageList.Images.Add(key, icon);
            }
            return key;
        }

        ///<summary>Specifies the root directory of the tree.  Includes all extensions.</summary>
        ///<param name="path">The path of the root directory.</param>
        public void SetRootDirectory(string path)
        {
            // An empty extension list includes every file.
            SetRootDirectory(path, string.Empty);
        }

        ///<summary>Specifies the root directory of the tree and extensions to include in the tree.</summary>
        ///<param name="path">The path of the root directory.</param>
        ///<param name="includedExtensions">Comma-separated string of included extensions or an empty string to include all extensions.</param>
        public void SetRootDirectory(string path, string includedExtensions)
        {
            // The wait cursor stays up while the tree is built and bound.
            Cursor = Cursors.WaitCursor;
            DirectoryTree tree = new DirectoryTree(path, includedExtensions, false);
            SetData(tree);
            Cursor = Cursors.Default;
        }

        /// <summary>Release unmanaged resources.</summary>
        /// <param name="disposing">Indicates whether to release unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>Initializes visual properties of this control.</summary>
        private void InitializeComponent()
        {

            SuspendLayout();
            ////
            //// DirectoryTreeView
            ////
            UserCanCheckNodes = false;
            UserCanModifyNodes = false;
            ResumeLayout(false);
        }
    }
}
