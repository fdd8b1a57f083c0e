/*
 * Combines a base-document picker with a section tree, so the user first chooses a document and
 * then one of its sections. When the picker raises BaseDocumentChanged, the tree is reloaded while
 * its updates are suspended. The tree is then asked to select the section matching the previous
 * selection, and its first root node is expanded. Base document changes and tree selection changes
 * are reported through PropertyChanged, and double-clicking a section node raises
 * SectionDoubleClicked. The tree is built in code after InitializeComponent, through the
 * overridable GetSectionTreeView, so derived controls can supply their own tree type.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Belmebex.Base.Controls;

namespace Belmebex.Especs
{
	public class BaseDocumentSectionSelector : UserControl, ISectionSelector, INotifyPropertyChanged
	{
		/// <summary>
		/// Explicit interface implementation: callers holding an ISectionSelector reach the
		/// control's own Visible through it, while the public Visible stays the one inherited from
		/// Control.
		/// </summary>
		bool ISectionSelector.Visible
		{
			get { return this.Visible; }
			set { this.Visible = value; }
		}

        #region Fields

        /// <summary>
        /// Not created by InitializeComponent; AddSectionTree assigns it in the constructor, so it
        /// is null until that step has run.
        /// </summary>
        private BaseDocumentSectionTreeView sectionTreeView;
        private System.ComponentModel.IContainer components;	// required by the Win Designer
        private System.Windows.Forms.Label labelBaseDocument;
        private System.Windows.Forms.Label labelSections;
        private BaseDocumentSelector baseDocumentSelector1;

        #endregion //Fields


        public BaseDocumentSectionSelector()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the designer code never creates the tree;
            // the tree is added to Controls after the labels and the picker.
            AddSectionTree();
        }
        [Browsable(false)]
        public BaseDocument BaseDocument
        {
            // Delegates to the picker, which resolves the document from its displayed name on
            // every read.
            get { return this.baseDocumentSelector1.BaseDocument; }
            set { this.baseDocumentSelector1.BaseDocument = value; }
        }

        [
        Category("Data"),
        Description("Name of base document to use.")
        ]
        public string BaseDocumentName
        {
            get { return this.baseDocumentSelector1.BaseDocumentName; }
            set { this.baseDocumentSelector1.BaseDocumentName = value; }
        }
       
        [
        Category("Appearance"),
        Description("Text to use for the base document selector's label.")
        ]
        public string BaseDocumentSelectorLabelText
        {
            get { return this.labelBaseDocument.Text; }
            set { this.labelBaseDocument.Text = value; }
        }

        [
        Category("Appearance"),
        Description("Text to use for the section tree's label.")
        ]
        public String SectionSelectorLabelText
        {
            get { return this.labelSections.Text; }
            set { this.labelSections.Text = value; }
        }

        private void AddSectionTree()
        {
            // A virtual call made from the base constructor, so an override runs before any
            // derived constructor body; overrides must not depend on state set there.
            sectionTreeView = this.GetSectionTreeView();
            sectionTreeView.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            sectionTreeView.CascadeKeys = Keys.Shift;
            sectionTreeView.DrawMode = TreeViewDrawMode.OwnerDrawText;
            sectionTreeView.EnableDragDrop = false;
            sectionTreeView.EnableSectionContextMenu = true;
            sectionTreeView.EnforceHierarchy = true;
            sectionTreeView.ImageIndex = 0;
            // Y of 61 places the tree just below the "Section:" label, which the designer puts at
            // Y 45.
            sectionTreeView.Location = new Point(3, 61);
            sectionTreeView.Name = "sectionTreeView";
            sectionTreeView.SelectedImageIndex = 0;
            sectionTreeView.Size = new Size(294, 236);
            sectionTreeView.Sorted = true;
            sectionTreeView.TabIndex = 3;
            sectionTreeView.UserCanCheckNodes = false;
            sectionTreeView.UserCanModifyNodes = false;
            sectionTreeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(sectionTreeView_NodeMouseDoubleClick);
            sectionTreeView.AfterSelect +=new TreeViewEventHandler(sectionTreeView_AfterSelect);
            this.Controls.Add(sectionTreeView);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        private void baseDocumentSelector1_BaseDocumentChanged(object sender, System.EventArgs e)
        {
            // Read before the tree is given the new document, so the old selection can be matched
            // again afterwards.
            Section selectedSection = this.SelectedSection;
            // Paired with ResumeUpdate at the end of this handler, so the reload, reselection and
            // expansion happen while updates are suspended.
            this.sectionTreeView.SuspendUpdate();
            BaseDocument doc = this.baseDocumentSelector1.BaseDocument;
            // When the picker has no resolvable document, BaseDocument is null and the tree is not
            // given a new document.
            if (doc != null)
            {
                this.sectionTreeView.SetBaseDocument(doc);
            }
            // Raised whether or not a document was found, so bound clients also see a cleared
            // name.
            this.OnPropertyChanged("BaseDocumentName");
            if (selectedSection != null)
            {
                this.sectionTreeView.SelectMatchingSection(selectedSection);
            }
            // Guard needed because Nodes[0] would throw on an empty tree.
            if (this.sectionTreeView.Nodes.Count > 0)
            {
                this.sectionTreeView.Nodes[0].Expand();
            }
            this.sectionTreeView.ResumeUpdate();
        }

		public event EventHandler SectionDoubleClicked;

        public SectionCollection Sections
        {
            get 
            {
                if (this.BaseDocument != null)
                {
                    // With no base document the getter returns a new empty collection rather than
                    // null, so callers can iterate without a null check.
                    return this.BaseDocument.GetSections(false);
                }
                else
                {
                    return new SectionCollection();
                }
            }
        }

        [Browsable(false)]
        public Section SelectedSection
        {
            get { return this.sectionTreeView.SelectedSection; }
            set { this.sectionTreeView.SelectedSection = value; }
        }

        protected BaseDocumentSectionTreeView TreeView
        {
            get { return this.sectionTreeView; }
        }
        [
        Category("Data"),
        Description("Number of selected section")
        ]
        public string SelectedSectionNumber
        {
            get { return this.sectionTreeView.SelectedSectionNumber; }
            set { this.sectionTreeView.SelectedSectionNumber = value; }
        }

        /// <summary>
        /// Rejects null before delegating to the tree.
        /// </summary>
        public void DisableSectionsNotIn(SectionCollection sections)
        {
            if (sections == null)
            {
                throw new ArgumentNullException("sections");
            }
            this.sectionTreeView.DisableSectionsNotIn(sections);
        }

        public void EnableAllSections(bool enable)
        {
            this.sectionTreeView.EnableAllSections(enable);
        }

        /// <summary>
        /// Matches on normalized numbers, so two sections whose raw numbers differ but normalize to
        /// the same string are treated as equal.
        /// </summary>
        public void SelectMatchingSection(Section section)
        {
            string searchNumber = section.GetNormalizedNumber();
            DataTreeViewNode foundNode = this.sectionTreeView.Find( delegate(Belmebex.Base.Collections.DataTreeNode node)
                {
                    // Nodes whose data is not a Section never match.
                    Section sec = node.Data as Section;
                    if (sec == null)
                        return false;

                    return sec.GetNormalizedNumber().Equals(searchNumber);
                } );

            // Whatever Find returns becomes the selected node, so a failed search also replaces
            // the current selection.
            this.sectionTreeView.SelectedNode = foundNode;
        }

        private void sectionTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // SelectedSectionNumber has no change logic of its own; this handler is what notifies
            // bindings after any selection in the tree.
            this.OnPropertyChanged("SelectedSectionNumber");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region Protected Methods
        
        protected virtual BaseDocumentSectionTreeView GetSectionTreeView()
        {
            return new BaseDocumentSectionTreeView();
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

		protected virtual	void OnSectionDoubleClicked(EventArgs args)
		{
			// The delegate is copied to a local so that it cannot become null between the check
			// and the call.
			EventHandler handler = this.SectionDoubleClicked;
			if(handler != null)
			{
				handler(this, args);
			}
		}

        #endregion //Protected Methods

        private void sectionTreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Assumes every node in the tree is a DataTreeViewNode; nodes whose data is not a
            // Section are ignored.
            Section section = ((DataTreeViewNode)e.Node).DataTreeNode.Data as Section;

            if (section == null)
                return;

            // Raises the event only when the tree also reports a selected section.
            if (this.SelectedSection == null)
                return;

            OnSectionDoubleClicked( new EventArgs() );
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Designer Stuff
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelBaseDocument = new System.Windows.Forms.Label();
            this.labelSections = new System.Windows.Forms.Label();
            this.baseDocumentSelector1 = new Belmebex.Especs.BaseDocumentSelector();
            this.SuspendLayout();
            // 
            // labelBaseDocument
            // 
            this.labelBaseDocument.AutoSize = true;
            this.labelBaseDocument.Location = new System.Drawing.Point(0, 0);
            this.labelBaseDocument.Name = "labelBaseDocument";
            this.labelBaseDocument.Size = new System.Drawing.Size(84, 13);
            this.labelBaseDocument.TabIndex = 1;
            this.labelBaseDocument.Text = "Base document:";
            // 
            // labelSections
            // 
            this.labelSections.AutoSize = true;
            this.labelSections.Location = new System.Drawing.Point(0, 45);
            this.labelSections.Name = "labelSections";
            this.labelSections.Size = new System.Drawing.Size(46, 13);
            this.labelSections.TabIndex = 2;
            this.labelSections.Text = "Section:";
            // 
            // baseDocumentSelector1
            // 
            this.baseDocumentSelector1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.baseDocumentSelector1.BaseDocument = null;
            this.baseDocumentSelector1.BaseDocumentName = "";
            this.baseDocumentSelector1.Location = new System.Drawing.Point(0, 16);
            this.baseDocumentSelector1.Name = "baseDocumentSelector1";
            this.baseDocumentSelector1.Size = new System.Drawing.Size(300, 26);
            this.baseDocumentSelector1.TabIndex = 2;
            this.baseDocumentSelector1.BaseDocumentChanged += new System.EventHandler(this.baseDocumentSelector1_BaseDocumentChanged);
            // 
            // BaseDocumentSectionSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelBaseDocument);
            this.Controls.Add(this.baseDocumentSelector1);
            this.Controls.Add(this.labelSections);
            this.Name = "BaseDocumentSectionSelector";
            this.Size = new System.Drawing.Size(300, 300);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Designer Stuff
    }
}
