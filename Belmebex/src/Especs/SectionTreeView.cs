/*
 * A WinForms tree control that shows folders and sections from a SectionTree and lets callers
 * select, enable or disable sections. SetSections wraps the given collection in a new SectionTree,
 * sets its root parent ID and passes it to SetData. Reading or changing the selection goes through
 * the data node behind each view node. Enabling and disabling walk the data tree and then refresh
 * the view nodes. A selection change raises PropertyChanged for SelectedSectionNumber,
 * double-clicking a section raises SectionDoubleClicked, and section nodes can carry a context
 * menu that opens a properties dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Belmebex.Base.Collections;
using Belmebex.Base.Controls;
using Belmebex.Especs.Forms;
using Belmebex.Properties;

namespace Belmebex.Especs
{
    public class SectionTreeView : DataTreeView, ISectionSelector, INotifyPropertyChanged
    {
        /// <summary>
        /// These keys are used both to register images in LoadImages and to pick them in
        /// GetViewNodeImageKey, so the two places must use the same strings.
        /// </summary>
        private const string ImageKeyFolder = "Division";
        private const string ImageKeyFolderCheck = "DivisionCheck";
        private const string ImageKeySection = "Section";
        private const string ImageKeySectionCheck = "SectionCheck";

        private IContainer components;
        private ContextMenuStrip contextMenuStripSection;
        private ToolStripMenuItem toolStripMenuItemSectionProperties;

        /// <summary>
        /// Adding the control to the container lets it be disposed with that container; after that
        /// it initializes exactly like the parameterless constructor.
        /// </summary>
        public SectionTreeView(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
            Init();
        }

        public SectionTreeView()
        {
            InitializeComponent();
            Init();
        }

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;        
        public event EventHandler SectionDoubleClicked;

        #endregion Public Events

        #region Public Properties

        /// <summary>
        /// The true default is actually set in Init. AddViewNode reads this flag, so changing it
        /// only affects view nodes added afterwards.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool EnableSectionContextMenu { get; set; }
        /// <summary>
        /// Gets the collection of sections in the tree view.
        /// </summary>
        [Browsable(false)]
        public SectionCollection Sections
        {
            get
            {
                // Returns null until SetSections or SetData has supplied a tree.
                if (DataTree != null)
                    return ((SectionTree)DataTree).Sections;
                else
                    return null;
            }
        }
        /// <summary>
        /// Gets or sets the selected section.
        /// </summary>
        [Browsable(false)]
        public Section SelectedSection
        {
            get
            {
                TreeNode node = this.SelectedNode;

                if (node == null)
                    return null;

                // Every node in this view is treated as a DataTreeViewNode; the result is a
                // Section only when the backing data is one, so folders give null.
                var dataNode = ((DataTreeViewNode)node).DataTreeNode;

                if (dataNode.Data is Section)
                    return (Section)dataNode.Data;

                else return null;
            }
            set
            {
                var dataTree = this.DataTree as SectionTree;

                if (dataTree == null)
                    return;

                // The setter does nothing if no tree is loaded, the section has no node in it, or
                // that data node has no view node.
                var dataNode = dataTree.GetSectionNode(value);

                if (dataNode == null)
                    return;

                var viewNode = this.GetViewNode(dataNode);

                if (viewNode != null)
                    this.SelectedNode = viewNode;
            }
        }
        /// <summary>
        /// Gets or sets the selected section number. Returns String.Empty if there is no selected section.
        /// </summary>
        [Browsable(false)]
        public String SelectedSectionNumber
        {
            get
            {
                var section = this.SelectedSection;

                if (section != null)
                    return section.GetDisplayNumber();
                else
                    return String.Empty;
            }
            set
            {
                // Matching uses the display number, ignoring case, so any section whose display
                // number equals the value counts as a match, not only one particular instance.
                this.Find(node =>
                {
                    var section = node.Data as Section;

                    if (section != null && section.GetDisplayNumber().Equals(value, StringComparison.InvariantCultureIgnoreCase))
                        return true;
                    else
                        return false;
                });
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Disables all sections that are not contained in the specified section collection.
        /// </summary>
        /// <param name="sections">The section collection that contains the sections that should be enabled.</param>
        public void DisableSectionsNotIn(SectionCollection sections)
        {
            if (sections == null)
                throw new ArgumentNullException("sections");

            // Check if all the sections in the tree are in the specified collection.
            Action<DataTreeNode> func = node =>
            {
                // Disable/enable if node is a section.
                var section = node.Data as Section;

                if (section != null)
                {
                    // Here the normalized number is used for the lookup, while selection by number
                    // uses the display number.
                    node.Enabled = sections.ContainsSection(section.GetNormalizedNumber());
                }

                // Enable parents if any children are enabled.
                if (node.Children.Count > 0)
                {
                    bool enabled = node.Children.Find(x => x.Enabled, false) != null;
                    node.Enabled = enabled;
                }
            };

            var tree = this.DataTree;

            if (tree != null)
            {
                tree.Roots.ForEachDepthFirst(func);

                // The view nodes are refreshed only after the whole data tree has been updated, so
                // the display shows the new enabled states.
                this.RefreshViewNodes();
            }
        }
        /// <summary>
        /// Enables or disables all of the sections.
        /// </summary>
        /// <param name="enable">Specify true to enable otherwis false.</param>
        public void EnableAllSections(bool enable)
        {
            var tree = this.DataTree;

            if (tree == null)
                return;

            // Each root is passed to the setter; the view is then refreshed so it shows the
            // change.
            tree.Roots.ForEach(x => x.Enabled = enable, true);

            this.RefreshViewNodes();
        }
        /// <summary>
        /// Selects the section that has the same display number as the specified section.
        /// </summary>
        /// <param name="section"></param>
        public void SelectMatchingSection(Section section)
        {
            this.Find(node =>
            {
                var secNode = node.Data as Section;

                if (secNode != null && secNode.GetDisplayNumber().Equals(section.GetDisplayNumber(), StringComparison.InvariantCultureIgnoreCase))
                    return true;

                return false;

            });
        }
        /// <summary>
        /// Sets the sections.
        /// </summary>
        /// <param name="sections"></param>
        public virtual void SetSections(SectionCollection sections)
        {
            // The root parent ID is the parent ID of the first division found. With no divisions
            // it stays empty.
            String parentNodeID = String.Empty;

            var division = sections.GetDivisions().FirstOrDefault();
            if (division != null)
                parentNodeID = division.GetParentID();

            SetSections(sections, parentNodeID);
        }
        /// <summary>
        /// Sets the sections.
        /// </summary>
        public virtual void SetSections(SectionCollection sections, BaseDocument baseDocument)
        {
            // A null base document gives an empty root ID.
            SetSections(sections, baseDocument == null ? String.Empty : baseDocument.GetID());
        }

        #endregion Public Methods

        #region Protected Methods

        protected override DataTreeViewNode AddViewNode(DataTreeNode dataNode)
        {
            var viewNode = base.AddViewNode(dataNode);

            // Only section nodes get the menu; folder nodes and other data keep whatever the base
            // class gave them.
            if (this.EnableSectionContextMenu && viewNode != null && viewNode.DataTreeNode.Data is Section)
            {
                viewNode.ContextMenuStrip = contextMenuStripSection;
            }

            return viewNode;
        }
        protected override String GetViewNodeImageKey(DataTreeNode dataNode)
        {
            // The check variants are shown only when check boxes are off, since the check box
            // shows the state otherwise. For example, Checked true with CheckBoxes false gives
            // SectionCheck, and with CheckBoxes true gives Section.
            bool showChecked = dataNode.Checked && !this.CheckBoxes;

            // If node is a folder, then use the folder icon.
            if (dataNode.Data is Folder)
            {
                if (!showChecked)
                    return ImageKeyFolder;
                else
                    return ImageKeyFolderCheck;

                
            }
            // If node is a section then use the section icon.
            else if (dataNode.Data is Section)
            {
                if (!showChecked)
                    return ImageKeySection;
                else
                    return ImageKeySectionCheck;

            }

            // Data that is neither a folder nor a section falls back to the base key.
            return base.GetViewNodeImageKey(dataNode);
        }
        protected override void LoadImages(ImageList imageList)
        {
            base.LoadImages(imageList);

            // These are added after the base images, under the same keys GetViewNodeImageKey
            // returns.
            imageList.Images.Add(ImageKeyFolder, Resources.Division);
            imageList.Images.Add(ImageKeyFolderCheck, Resources.DivisionCheck);
            imageList.Images.Add(ImageKeySection, Resources.Section);
            imageList.Images.Add(ImageKeySectionCheck, Resources.SectionCheck);


        }
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            // The notification is raised before the base method, so property listeners run before
            // AfterSelect handlers.
            OnPropertyChanged("SelectedSectionNumber");

            base.OnAfterSelect(e);
        }
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        protected virtual void OnSectionDoubleClicked(EventArgs args)
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot cause a null invocation.
            var handler = this.SectionDoubleClicked;
            if (handler != null)
                handler(this, args);
        }
        protected virtual void SetSections(SectionCollection sections, String rootNodeID)
        {
            var sectionTree = new SectionTree();

            // The root parent ID is set before the sections are loaded into the new tree.
            sectionTree.RootNodeParentId = rootNodeID;
            sectionTree.SetSections(sections);

            // Each call builds a fresh tree and replaces the data shown, so earlier enabled or
            // checked states are not carried over.
            this.SetData(sectionTree);
        }

        #endregion Protected Methods

        #region Private Methods

        private void Init()
        {
            this.EnableSectionContextMenu = true;
        }
        private void SectionTreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // The clicked node must hold a section, and a section must also be selected; the event
            // itself carries no section, so handlers read SelectedSection.
            var section = ((DataTreeViewNode)e.Node).DataTreeNode.Data as Section;

            // If selected node is not a section, return.
            if (section == null)
                return;

            if (this.SelectedSection == null)
                return;

            // Raise the SectionDoubleClicked event.
            this.OnSectionDoubleClicked(new EventArgs());
        }
        private void toolStripMenuItemSectionProperties_Click(object sender, EventArgs e)
        {
            var section = this.SelectedSection;

            // If there is no selected section, return.
            if (section == null)
                return;

            // Display the section properties form.
            var form = new SectionPropertiesForm(section, true);
            // The dialog is modal, so this handler returns only after the form is closed.
            form.ShowDialog();
        }

        #endregion Private Methods

        #region Component Initialization

        protected override void Dispose(bool disposing)
        {
            // components owns the context menu created in InitializeComponent, so disposing it
            // releases the menu too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Creates the section context menu with its single Properties item and hooks up the menu
        /// click and node double-click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStripSection = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemSectionProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripSection.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStripSection
            // 
            this.contextMenuStripSection.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemSectionProperties});
            this.contextMenuStripSection.Name = "contextMenuStripSection";
            this.contextMenuStripSection.Size = new System.Drawing.Size(128, 26);
            // 
            // toolStripMenuItemSectionProperties
            // 
            this.toolStripMenuItemSectionProperties.Name = "toolStripMenuItemSectionProperties";
            this.toolStripMenuItemSectionProperties.Size = new System.Drawing.Size(127, 22);
            this.toolStripMenuItemSectionProperties.Text = "&Properties";
            this.toolStripMenuItemSectionProperties.Click += new System.EventHandler(this.toolStripMenuItemSectionProperties_Click);
            // 
            // SectionTreeView
            // 
            this.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.SectionTreeView_NodeMouseDoubleClick);
            this.contextMenuStripSection.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Component Initialization

        #region ISectionSelector Members

        /// <summary>
        /// The explicit interface member forwards to the control's own Visible property, so both
        /// always agree.
        /// </summary>
        Boolean ISectionSelector.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }

        #endregion ISectionSelector Members
    }
}
