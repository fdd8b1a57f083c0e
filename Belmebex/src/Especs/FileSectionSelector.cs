using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;
using System.IO;
using Belmebex.Base;
using Belmebex.Base.Collections;
using Belmebex.Base.Controls;

namespace Belmebex.Especs
{
    /// <summary>
    /// Selects a section from the files in a root directory.
    /// </summary>
    public partial class FileSectionSelector : UserControl, ISectionSelector, INotifyPropertyChanged
    {
        public FileSectionSelector()
        {
            InitializeComponent();
            
        }

        #region ISectionSelector Members

        public event EventHandler<PathNeededEventArgs> BrowsePathNeeded;

        /// <summary>
        /// Shows allowed document file types only.
        /// </summary>
        private const string DocumentFileExtensions = ".DOC;.DOCX;.RTF";

        /// <summary>
        /// Text for the directory picker.
        /// </summary>
        [Category("Appearance")]
        [Description("Text for root directory selector's label")]
        public string RootDirectorySelectorLabel
        {
            get { return this.labelRootDirectory.Text; }
            set { this.labelRootDirectory.Text = value; }
        }


        /// <summary>
        /// Text for the tree view of directories and documents in the root directory.
        /// </summary>
        [Category("Appearance")]
        [Description("Text for document file selector's label")]
        public string DocumentSelectorLabel
        {
            get { return this.labelDirectoryTree.Text; }
            set { this.labelDirectoryTree.Text = value; }
        }



        /// <summary>
        /// The root directory whose subdirectories and document files can be accessed.
        /// </summary>
        [Category("Data")]
        [Description("Root directory for section selection.")]
        public string RootDirectory
        {
            get { return directoryPicker1.Directory; }
            set { directoryPicker1.Directory = value; }
        }

        /// <summary>
        /// Captures the selection before the tree is rebuilt for the new root, then looks for a
        /// file with the same normalized number under it.
        /// </summary>
        private void directoryPicker1_DirectoryChanged(object sender, EventArgs e)
        {
            // retain selection if directory path changes
            var selected = SelectedSection;

            // make sure directory exists before setting it as the
            // root directory of the tree. If directory doesn't exist,
            // the tree is cleared.

            if (Directory.Exists(directoryPicker1.Directory))
                directoryTreeView1.SetRootDirectory(directoryPicker1.Directory,
                                                    DocumentFileExtensions);
            else
                directoryTreeView1.SetRootDirectory(string.Empty);

            // A missing directory clears the tree instead of failing, and the root is still
            // reported as changed.
            OnPropertyChanged("RootDirectory");

            if (selected != null)
                SelectMatchingSection(selected);
        }


        public event EventHandler SectionDoubleClicked;


        public SectionCollection Sections
        {
            get
            {
                var sections = new SectionCollection();
                var dataTree = directoryTreeView1.DataTree;

                // Returns null, not an empty collection, when no tree is loaded.
                if (dataTree == null)
                    return null;

                Action<DataTreeNode> action = node =>
                {
                    if (node.Data is FileInfo)
                    {
                        var section = GetFileSection((FileInfo)node.Data);
                        // Sections are unique by Id, so a later file with the same Id is skipped.
                        if (!sections.ContainsSection(section.Id))
                            sections.Add(section);
                    }

                    return;
                };

                dataTree.Roots.ForEach(action, true);

                return sections;
            }
        }


        [Browsable(false)]
        public Section SelectedSection
        {
            get
            {
                var treeViewNode = directoryTreeView1.SelectedNode as DataTreeViewNode;

                if (treeViewNode == null)
                    return null;

                // Each call builds a new FileSection, so compare results by number, not by
                // reference. A directory node gives null.
                if (treeViewNode.DataTreeNode.Data is FileInfo)
                {
                    var info = (FileInfo)treeViewNode.DataTreeNode.Data;
                    return GetFileSection(info);
                }
                else
                {
                    return null;
                }
            }

            // Setting has no effect. The selection follows the tree.
            set
            {
            }
        }


        /// <summary>
        /// The path of the selected section. Setting this will point to the path regardless
        /// of whether the path is an absolute path (which should point to a sub-directory under the root directory)
        /// or a relative path (which points to a file somewhere). For example, to set the selected path to a relative
        /// path like "../relativepath/section.doc", the full path will be displayed in the picker as the path to
        /// "c:/path/to/rootdir/relativepath/section.doc".
        /// </summary>
        [Browsable(false)]
        public string SelectedPath
        {
            get { return directoryTreeView1.SelectedPath; }
            set
            {
                directoryTreeView1.SelectedPath = value;
            }
        }

        public string SelectedSectionNumber
        {
            get
            {
                // Returns an empty string, never null, when no file is selected.
                Section selected = SelectedSection;

                if (selected != null)
                    return selected.GetDisplayNumber();
                else
                    return string.Empty;
            }

            set
            {
            }
        }


        public void EnableAllSections(bool enable)
        {
            var dataTree = directoryTreeView1.DataTree;

            if (dataTree == null)
                return;

            dataTree.Roots.ForEach(x => x.Enabled = enable, true);
            // The data nodes changed, so the view nodes are refreshed to show it.
            directoryTreeView1.RefreshViewNodes();
        }


        public void DisableSectionsNotIn(SectionCollection sections)
        {
            if (sections == null)
                throw new ArgumentNullException("sections");

            // The action reads its children's Enabled, so it depends on ForEachDepthFirst visiting
            // children before their parent. For example, a folder holding one listed and one
            // unlisted file stays enabled, while a folder whose files are all unlisted, or which
            // is empty, is disabled.
            Action<DataTreeNode> action = node =>
            {
                // if it's a file, check if it's in collection
                var fileInfo = node.Data as FileInfo;

                if (fileInfo != null)
                {
                    var normalizedNumber = GetFileSection(fileInfo).GetNormalizedNumber();
                    // Both sides are compared in normalized form.
                    node.Enabled = sections.ContainsSection(normalizedNumber);
                }

                if (node.Children.Count > 0)
                {
                    var hasFileInBranch = node.Children.Find(x => x.Enabled, false) != null;
                    node.Enabled = hasFileInBranch;
                }

                if (node.Data is DirectoryInfo && node.Children.Count == 0)
                    node.Enabled = false;
            };

            var dataTree = directoryTreeView1.DataTree;

            if (dataTree != null)
            {
                // Every node is loaded first so the traversal reaches all files.
                dataTree.LoadAllNodes();
                dataTree.Roots.ForEachDepthFirst(action);
                directoryTreeView1.RefreshViewNodes();
            }
        }


        public void SelectMatchingSection(Section section)
        {
            // section must not be null. Matching is by normalized number, so a file in another
            // directory can match.
            var searchNumber = section.GetNormalizedNumber();

            Predicate<DataTreeNode> pred = node =>
            {
                var fileInfo = node.Data as FileInfo;

                // only match sections
                if (fileInfo == null)
                    return false;

                var sectionNumber = GetFileSection(fileInfo).GetNormalizedNumber();
                return sectionNumber.Equals(searchNumber);
            };


            // if view node is already selected and matches, retain selection
            // e.g. when user changes the root directory, we may be in another dir
            // but it's a matching dir
            if (directoryTreeView1.SelectedNode != null &&
                pred(((DataTreeViewNode)directoryTreeView1.SelectedNode).DataTreeNode))
                return;

            // otherwise, select matching section if possible
            var newSelected = directoryTreeView1.Find(pred);

            // When nothing matches, the selection is cleared so the previous file is not reported
            // as the section.
            directoryTreeView1.SelectedNode = newSelected;
        }

        void directoryTreeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Both are raised on every selection, including a directory, whose section number is
            // empty.
            OnPropertyChanged("SelectedPath");
            OnPropertyChanged("SelectedSectionNumber");
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        protected virtual void OnBrowsePathNeeded(PathNeededEventArgs args)
        {
            var handler = BrowsePathNeeded;
            if (handler != null)
                handler(this, args);
        }

        protected virtual void OnSectionDoubleClicked(EventArgs args)
        {
            if (SectionDoubleClicked != null)
                SectionDoubleClicked(this, args);
        }


        /// <summary>
        /// Overriden when this class is used by a subclass to create specific section type (e.g. not 'FileSection'
        /// which must be overlaoded).
        /// </summary>
        protected virtual FileSection GetFileSection(FileInfo info)
        {
            // The section is built from the file's full path.
            return new FileSection(info.FullName);
        }

        #endregion

        private void directoryTreeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // ignore if it's not a selected section
            var fileInfo = ((DataTreeViewNode)e.Node).DataTreeNode.Data as FileInfo;

            if (fileInfo == null)
                return;

            // SelectedSection reads the tree's selected node, not e.Node, so a double-click with
            // no file selected is ignored.
            if (SelectedSection == null)
                return;

            OnSectionDoubleClicked(new EventArgs());
        }

        private void directoryPicker1_BrowsePathNeeded(object sender, PathNeededEventArgs e)
        {
            OnBrowsePathNeeded(e);
        }

        /// <summary>
        /// Explicit implementation that maps the interface's Visible onto Control.Visible, which
        /// the multi-source selector uses to show and hide this control.
        /// </summary>
        bool ISectionSelector.Visible
        {
            get
            {
                return Visible;
            }
            set
            {
                Visible = value;
            }
        }
    }
}
