namespace Belmebex.Integration.Keynotes
{
	partial class KeynotesForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStrip toolStripKeynotes;
		private System.Windows.Forms.ToolStripButton toolStripButtonAdd;
		private System.Windows.Forms.ToolStripButton toolStripButtonRemove;
		private System.Windows.Forms.ToolStripButton toolStripButtonCopy;
		private System.Windows.Forms.ToolStripButton toolStripButtonEdit;
		private System.Windows.Forms.ToolStripButton toolStripButtonExport;
		private System.Windows.Forms.Button buttonHide;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorAfterUpDown;
		private KeynotesTreeView keynotesTreeView;
		private System.Windows.Forms.StatusStrip statusStripKeynotes;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
		private System.Windows.Forms.ToolStripContainer toolStripContainerKeynotes;
		private System.Windows.Forms.ToolStripButton toolStripButtonMoveUp;
		private System.Windows.Forms.ToolStripButton toolStripButtonMoveDown;
		private Belmebex.Base.Controls.FindBar findBarKeynotes;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton toolStripButtonExpandAll;
		private System.Windows.Forms.ToolStripButton toolStripButtonCollapseAll;
		private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonShow;
		private System.Windows.Forms.ToolStripMenuItem showAllSectionsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showMasterKeynotesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showUncheckedKeynotesToolStripMenuItem;
		private System.Windows.Forms.ToolStripButton toolStripButtonExpandAllNodes;
		private System.Windows.Forms.ToolStripButton toolStripButtonCollapseAllNodes;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripProgressBar toolStripProgressBarKeynotes;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripButton toolStripButtonImport;
		private System.Windows.Forms.ToolStripButton toolStripButtonAddFromTag;
		private System.Windows.Forms.ToolStripButton toolStripButtonSettings;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorAfterExport;
		private System.Windows.Forms.ToolStripButton toolStripButtonSync;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			KeynoteTreeNodeFilter keynoteTreeNodeFilter1 = new KeynoteTreeNodeFilter();
			this.toolStripKeynotes = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonAddFromTag = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonAdd = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonCopy = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonEdit = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonRemove = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonMoveUp = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonMoveDown = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparatorAfterUpDown = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonImport = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonExport = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonSync = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparatorAfterExport = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonSettings = new System.Windows.Forms.ToolStripButton();
			this.buttonHide = new System.Windows.Forms.Button();
			this.keynotesTreeView = new KeynotesTreeView();
			this.statusStripKeynotes = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripProgressBarKeynotes = new System.Windows.Forms.ToolStripProgressBar();
			this.toolStripContainerKeynotes = new System.Windows.Forms.ToolStripContainer();
			this.findBarKeynotes = new Belmebex.Base.Controls.FindBar(this.components);
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonExpandAll = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonCollapseAll = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonExpandAllNodes = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonCollapseAllNodes = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripDropDownButtonShow = new System.Windows.Forms.ToolStripDropDownButton();
			this.showAllSectionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showMasterKeynotesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showUncheckedKeynotesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.toolStripKeynotes.SuspendLayout();
			this.statusStripKeynotes.SuspendLayout();
			this.toolStripContainerKeynotes.BottomToolStripPanel.SuspendLayout();
			this.toolStripContainerKeynotes.ContentPanel.SuspendLayout();
			this.toolStripContainerKeynotes.TopToolStripPanel.SuspendLayout();
			this.toolStripContainerKeynotes.SuspendLayout();
			this.findBarKeynotes.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripKeynotes
			// 
			this.toolStripKeynotes.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStripKeynotes.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripKeynotes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripButtonAddFromTag,
				this.toolStripButtonAdd,
				this.toolStripSeparator2,
				this.toolStripButtonCopy,
				this.toolStripButtonEdit,
				this.toolStripButtonRemove,
				this.toolStripSeparator5,
				this.toolStripButtonMoveUp,
				this.toolStripButtonMoveDown,
				this.toolStripSeparatorAfterUpDown,
				this.toolStripButtonImport,
				this.toolStripButtonExport,
				this.toolStripButtonSync,
				this.toolStripSeparatorAfterExport,
				this.toolStripButtonSettings});
			this.toolStripKeynotes.Location = new System.Drawing.Point(0, 0);
			this.toolStripKeynotes.Name = "toolStripKeynotes";
			this.toolStripKeynotes.Padding = new System.Windows.Forms.Padding(2);
			this.toolStripKeynotes.Size = new System.Drawing.Size(603, 27);
			this.toolStripKeynotes.Stretch = true;
			this.toolStripKeynotes.TabIndex = 1;
			this.toolStripKeynotes.Text = "toolStripKeynotes";
			// 
			// toolStripButtonAddFromTag
			// 
			this.toolStripButtonAddFromTag.Image = global::Belmebex.Properties.Resources.KeynotesAddFromTag;
			this.toolStripButtonAddFromTag.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonAddFromTag.Name = "toolStripButtonAddFromTag";
			this.toolStripButtonAddFromTag.Size = new System.Drawing.Size(110, 20);
			this.toolStripButtonAddFromTag.Text = "&Add from Tag...";
			this.toolStripButtonAddFromTag.ToolTipText = "Add New Keynote from Selected Tag...";
			this.toolStripButtonAddFromTag.Click += new System.EventHandler(this.toolStripButtonAddFromTag_Click);
			// 
			// toolStripButtonAdd
			// 
			this.toolStripButtonAdd.Image = global::Belmebex.Properties.Resources.KeynotesAdd;
			this.toolStripButtonAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonAdd.Name = "toolStripButtonAdd";
			this.toolStripButtonAdd.Size = new System.Drawing.Size(58, 20);
			this.toolStripButtonAdd.Text = "&Add...";
			this.toolStripButtonAdd.ToolTipText = "Add New Keynote...";
			this.toolStripButtonAdd.Click += new System.EventHandler(this.toolStripButtonAdd_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 23);
			// 
			// toolStripButtonCopy
			// 
			this.toolStripButtonCopy.Image = global::Belmebex.Properties.Resources.KeynotesCopy;
			this.toolStripButtonCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonCopy.Name = "toolStripButtonCopy";
			this.toolStripButtonCopy.Size = new System.Drawing.Size(64, 20);
			this.toolStripButtonCopy.Text = "&Copy...";
			this.toolStripButtonCopy.ToolTipText = "Copy Selected Keynote...";
			this.toolStripButtonCopy.Click += new System.EventHandler(this.toolStripButtonCopy_Click);
			// 
			// toolStripButtonEdit
			// 
			this.toolStripButtonEdit.Image = global::Belmebex.Properties.Resources.KeynotesEdit;
			this.toolStripButtonEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonEdit.Name = "toolStripButtonEdit";
			this.toolStripButtonEdit.Size = new System.Drawing.Size(56, 20);
			this.toolStripButtonEdit.Text = "&Edit...";
			this.toolStripButtonEdit.ToolTipText = "Edit Selected Keynote...";
			this.toolStripButtonEdit.Click += new System.EventHandler(this.toolStripButtonEdit_Click);
			// 
			// toolStripButtonRemove
			// 
			this.toolStripButtonRemove.Image = global::Belmebex.Properties.Resources.KeynotesRemove;
			this.toolStripButtonRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonRemove.Name = "toolStripButtonRemove";
			this.toolStripButtonRemove.Size = new System.Drawing.Size(70, 20);
			this.toolStripButtonRemove.Text = "&Remove";
			this.toolStripButtonRemove.ToolTipText = "Remove Selected Keynote";
			this.toolStripButtonRemove.Click += new System.EventHandler(this.toolStripButtonRemove_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(6, 23);
			// 
			// toolStripButtonMoveUp
			// 
			this.toolStripButtonMoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonMoveUp.Image = global::Belmebex.Properties.Resources.ArrowUp;
			this.toolStripButtonMoveUp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonMoveUp.Name = "toolStripButtonMoveUp";
			this.toolStripButtonMoveUp.Size = new System.Drawing.Size(23, 20);
			this.toolStripButtonMoveUp.Text = "Move &Up";
			this.toolStripButtonMoveUp.ToolTipText = "Move Selected Keynote Up";
			this.toolStripButtonMoveUp.Click += new System.EventHandler(this.toolStripButtonMoveUp_Click);
			// 
			// toolStripButtonMoveDown
			// 
			this.toolStripButtonMoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonMoveDown.Image = global::Belmebex.Properties.Resources.ArrowDown;
			this.toolStripButtonMoveDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonMoveDown.Name = "toolStripButtonMoveDown";
			this.toolStripButtonMoveDown.Size = new System.Drawing.Size(23, 20);
			this.toolStripButtonMoveDown.Text = "Move &Down";
			this.toolStripButtonMoveDown.ToolTipText = "Move Selected Keynote Down";
			this.toolStripButtonMoveDown.Click += new System.EventHandler(this.toolStripButtonMoveDown_Click);
			// 
			// toolStripSeparatorAfterUpDown
			// 
			this.toolStripSeparatorAfterUpDown.Name = "toolStripSeparatorAfterUpDown";
			this.toolStripSeparatorAfterUpDown.Size = new System.Drawing.Size(6, 23);
			// 
			// toolStripButtonImport
			// 
			this.toolStripButtonImport.Image = global::Belmebex.Properties.Resources.KeynotesImport;
			this.toolStripButtonImport.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonImport.Name = "toolStripButtonImport";
			this.toolStripButtonImport.Size = new System.Drawing.Size(72, 20);
			this.toolStripButtonImport.Text = "&Import...";
			this.toolStripButtonImport.ToolTipText = "Import Keynotes from File...";
			this.toolStripButtonImport.Click += new System.EventHandler(this.toolStripButtonImport_Click);
			// 
			// toolStripButtonExport
			// 
			this.toolStripButtonExport.Image = global::Belmebex.Properties.Resources.KeynotesExport;
			this.toolStripButtonExport.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonExport.Name = "toolStripButtonExport";
			this.toolStripButtonExport.Size = new System.Drawing.Size(69, 20);
			this.toolStripButtonExport.Text = "E&xport...";
			this.toolStripButtonExport.ToolTipText = "Export Checked Keynotes to File...";
			this.toolStripButtonExport.Click += new System.EventHandler(this.toolStripButtonSave_Click);
			// 
			// toolStripButtonSync
			// 
			this.toolStripButtonSync.Image = global::Belmebex.Properties.Resources.KeynotesSync;
			this.toolStripButtonSync.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonSync.Name = "toolStripButtonSync";
			this.toolStripButtonSync.Size = new System.Drawing.Size(132, 20);
			this.toolStripButtonSync.Text = "&Update Keynote File";
			this.toolStripButtonSync.ToolTipText = "Save Keynotes to this Project's Revit Keynote File";
			this.toolStripButtonSync.Click += new System.EventHandler(this.toolStripButtonSync_Click);
			// 
			// toolStripSeparatorAfterExport
			// 
			this.toolStripSeparatorAfterExport.Name = "toolStripSeparatorAfterExport";
			this.toolStripSeparatorAfterExport.Size = new System.Drawing.Size(6, 23);
			// 
			// toolStripButtonSettings
			// 
			this.toolStripButtonSettings.Image = global::Belmebex.Properties.Resources.Settings;
			this.toolStripButtonSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonSettings.Name = "toolStripButtonSettings";
			this.toolStripButtonSettings.Size = new System.Drawing.Size(78, 20);
			this.toolStripButtonSettings.Text = "&Settings...";
			this.toolStripButtonSettings.Click += new System.EventHandler(this.toolStripButtonSettings_Click);
			// 
			// buttonHide
			// 
			this.buttonHide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonHide.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonHide.Location = new System.Drawing.Point(537, 446);
			this.buttonHide.Name = "buttonHide";
			this.buttonHide.Size = new System.Drawing.Size(75, 23);
			this.buttonHide.TabIndex = 3;
			this.buttonHide.Text = "Close";
			this.buttonHide.UseVisualStyleBackColor = true;
			this.buttonHide.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// keynotesTreeView
			// 
			this.keynotesTreeView.ActiveSection = -1L;
			this.keynotesTreeView.AllowDrop = true;
			this.keynotesTreeView.AutoExpandRootNodes = true;
			this.keynotesTreeView.CascadeKeys = System.Windows.Forms.Keys.Shift;
			this.keynotesTreeView.CheckBoxes = true;
			this.keynotesTreeView.CurrentSection = -1L;
			this.keynotesTreeView.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.keynotesTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.keynotesTreeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
			this.keynotesTreeView.EnableDragDrop = false;
			this.keynotesTreeView.EnforceHierarchy = true;
			keynoteTreeNodeFilter1.Section = null;
			keynoteTreeNodeFilter1.SettingsKey = "";
			keynoteTreeNodeFilter1.ShowAllSections = true;
			keynoteTreeNodeFilter1.ShowMasterKeynotes = true;
			keynoteTreeNodeFilter1.ShowUncheckedKeynotes = true;
			this.keynotesTreeView.Filter = keynoteTreeNodeFilter1;
			this.keynotesTreeView.ImageIndex = 0;
			this.keynotesTreeView.Location = new System.Drawing.Point(0, 0);
			this.keynotesTreeView.Name = "keynotesTreeView";
			this.keynotesTreeView.SelectedImageIndex = 0;
			this.keynotesTreeView.SelectedSection = null;
			this.keynotesTreeView.SelectedSectionNumber = "";
			this.keynotesTreeView.ShowAllSections = true;
			this.keynotesTreeView.ShowMasterKeynotes = true;
			this.keynotesTreeView.ShowUncheckedKeynotes = true;
			this.keynotesTreeView.Size = new System.Drawing.Size(603, 374);
			this.keynotesTreeView.Sorted = true;
			this.keynotesTreeView.TabIndex = 5;
			this.keynotesTreeView.UnloadKeynotesOnCollapse = true;
			this.keynotesTreeView.UserCanCheckNodes = true;
			this.keynotesTreeView.UserCanModifyNodes = true;
			this.keynotesTreeView.AfterLoadChildren += new Belmebex.Base.Collections.DataTree.LoadChildrenCompletedEventHandler(this.keynotesTreeView_AfterLoadChildren);
			this.keynotesTreeView.BeforeLoadChildren += new Belmebex.Base.Collections.DataTree.LoadChildrenEventHandler(this.keynotesTreeView_BeforeLoadChildren);
			this.keynotesTreeView.LoadChildrenProgressChanged += new Belmebex.Base.Collections.DataTree.LoadChildrenProgressEventHandler(this.keynotesTreeView_LoadChildrenProgressChanged);
			this.keynotesTreeView.UpdateResumed += new System.EventHandler(this.keynotesTreeView_UpdateResumed);
			this.keynotesTreeView.UpdateSuspended += new System.EventHandler(this.keynotesTreeView_UpdateSuspended);
			this.keynotesTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.keynotesTreeView_AfterSelect);
			this.keynotesTreeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.keynotesTreeView_NodeMouseDoubleClick);
			this.keynotesTreeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.keynotesTreeView_KeyDown);
			// 
			// statusStripKeynotes
			// 
			this.statusStripKeynotes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.statusStripKeynotes.AutoSize = false;
			this.statusStripKeynotes.Dock = System.Windows.Forms.DockStyle.None;
			this.statusStripKeynotes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripStatusLabel,
				this.toolStripProgressBarKeynotes});
			this.statusStripKeynotes.Location = new System.Drawing.Point(9, 446);
			this.statusStripKeynotes.Name = "statusStripKeynotes";
			this.statusStripKeynotes.Size = new System.Drawing.Size(444, 23);
			this.statusStripKeynotes.SizingGrip = false;
			this.statusStripKeynotes.TabIndex = 7;
			this.statusStripKeynotes.Text = "statusStripKeynotes";
			// 
			// toolStripStatusLabel
			// 
			this.toolStripStatusLabel.Margin = new System.Windows.Forms.Padding(0, 3, 10, 2);
			this.toolStripStatusLabel.Name = "toolStripStatusLabel";
			this.toolStripStatusLabel.Size = new System.Drawing.Size(419, 18);
			this.toolStripStatusLabel.Spring = true;
			this.toolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// toolStripProgressBarKeynotes
			// 
			this.toolStripProgressBarKeynotes.Margin = new System.Windows.Forms.Padding(1, 3, -10, 3);
			this.toolStripProgressBarKeynotes.Name = "toolStripProgressBarKeynotes";
			this.toolStripProgressBarKeynotes.Size = new System.Drawing.Size(100, 17);
			this.toolStripProgressBarKeynotes.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.toolStripProgressBarKeynotes.Visible = false;
			// 
			// toolStripContainerKeynotes
			// 
			this.toolStripContainerKeynotes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			// 
			// toolStripContainerKeynotes.BottomToolStripPanel
			// 
			this.toolStripContainerKeynotes.BottomToolStripPanel.Controls.Add(this.findBarKeynotes);
			// 
			// toolStripContainerKeynotes.ContentPanel
			// 
			this.toolStripContainerKeynotes.ContentPanel.Controls.Add(this.keynotesTreeView);
			this.toolStripContainerKeynotes.ContentPanel.Size = new System.Drawing.Size(603, 374);
			this.toolStripContainerKeynotes.LeftToolStripPanelVisible = false;
			this.toolStripContainerKeynotes.Location = new System.Drawing.Point(9, 12);
			this.toolStripContainerKeynotes.Name = "toolStripContainerKeynotes";
			this.toolStripContainerKeynotes.RightToolStripPanelVisible = false;
			this.toolStripContainerKeynotes.Size = new System.Drawing.Size(603, 428);
			this.toolStripContainerKeynotes.TabIndex = 8;
			this.toolStripContainerKeynotes.Text = "toolStripContainer1";
			// 
			// toolStripContainerKeynotes.TopToolStripPanel
			// 
			this.toolStripContainerKeynotes.TopToolStripPanel.Controls.Add(this.toolStripKeynotes);
			// 
			// findBarKeynotes
			// 
			this.findBarKeynotes.Dock = System.Windows.Forms.DockStyle.None;
			this.findBarKeynotes.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.findBarKeynotes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripSeparator1,
				this.toolStripButtonExpandAll,
				this.toolStripButtonCollapseAll,
				this.toolStripSeparator4,
				this.toolStripButtonExpandAllNodes,
				this.toolStripButtonCollapseAllNodes,
				this.toolStripSeparator3,
				this.toolStripDropDownButtonShow});
			this.findBarKeynotes.LabelText = "&Find:";
			this.findBarKeynotes.Location = new System.Drawing.Point(0, 0);
			this.findBarKeynotes.Name = "findBarKeynotes";
			this.findBarKeynotes.Padding = new System.Windows.Forms.Padding(2);
			this.findBarKeynotes.SearchText = "";
			this.findBarKeynotes.Size = new System.Drawing.Size(603, 27);
			this.findBarKeynotes.Stretch = true;
			this.findBarKeynotes.TabIndex = 5;
			this.findBarKeynotes.FindRequested += new Belmebex.Base.Controls.FindBar.FindTextEventHandler(this.findBarKeynotes_FindRequested);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 23);
			// 
			// toolStripButtonExpandAll
			// 
			this.toolStripButtonExpandAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonExpandAll.Image = global::Belmebex.Properties.Resources.TreeExpandAll;
			this.toolStripButtonExpandAll.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonExpandAll.Name = "toolStripButtonExpandAll";
			this.toolStripButtonExpandAll.Size = new System.Drawing.Size(23, 20);
			this.toolStripButtonExpandAll.Text = "Expand All";
			this.toolStripButtonExpandAll.ToolTipText = "Expand Selected Node";
			this.toolStripButtonExpandAll.Click += new System.EventHandler(this.toolStripButtonExpandAll_Click);
			// 
			// toolStripButtonCollapseAll
			// 
			this.toolStripButtonCollapseAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonCollapseAll.Image = global::Belmebex.Properties.Resources.TreeCollapseAll;
			this.toolStripButtonCollapseAll.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonCollapseAll.Name = "toolStripButtonCollapseAll";
			this.toolStripButtonCollapseAll.Size = new System.Drawing.Size(23, 20);
			this.toolStripButtonCollapseAll.Text = "Collapse All";
			this.toolStripButtonCollapseAll.ToolTipText = "Collapse Selected Node";
			this.toolStripButtonCollapseAll.Click += new System.EventHandler(this.toolStripButtonCollapseAll_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(6, 23);
			// 
			// toolStripButtonExpandAllNodes
			// 
			this.toolStripButtonExpandAllNodes.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonExpandAllNodes.Image = global::Belmebex.Properties.Resources.TreeExpandAllNodes;
			this.toolStripButtonExpandAllNodes.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonExpandAllNodes.Name = "toolStripButtonExpandAllNodes";
			this.toolStripButtonExpandAllNodes.Size = new System.Drawing.Size(23, 20);
			this.toolStripButtonExpandAllNodes.Text = "Expand All Nodes";
			this.toolStripButtonExpandAllNodes.Click += new System.EventHandler(this.toolStripButtonExpandAllNodes_Click);
			// 
			// toolStripButtonCollapseAllNodes
			// 
			this.toolStripButtonCollapseAllNodes.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonCollapseAllNodes.Image = global::Belmebex.Properties.Resources.TreeCollapseAllNodes;
			this.toolStripButtonCollapseAllNodes.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonCollapseAllNodes.Name = "toolStripButtonCollapseAllNodes";
			this.toolStripButtonCollapseAllNodes.Size = new System.Drawing.Size(23, 20);
			this.toolStripButtonCollapseAllNodes.Text = "Collapse All Nodes";
			this.toolStripButtonCollapseAllNodes.Click += new System.EventHandler(this.toolStripButtonCollapseAllNodes_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 23);
			// 
			// toolStripDropDownButtonShow
			// 
			this.toolStripDropDownButtonShow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.showAllSectionsToolStripMenuItem,
				this.showMasterKeynotesToolStripMenuItem,
				this.showUncheckedKeynotesToolStripMenuItem});
			this.toolStripDropDownButtonShow.Image = global::Belmebex.Properties.Resources.View;
			this.toolStripDropDownButtonShow.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripDropDownButtonShow.Name = "toolStripDropDownButtonShow";
			this.toolStripDropDownButtonShow.Size = new System.Drawing.Size(65, 20);
			this.toolStripDropDownButtonShow.Text = "Sho&w";
			// 
			// showAllSectionsToolStripMenuItem
			// 
			this.showAllSectionsToolStripMenuItem.CheckOnClick = true;
			this.showAllSectionsToolStripMenuItem.Name = "showAllSectionsToolStripMenuItem";
			this.showAllSectionsToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
			this.showAllSectionsToolStripMenuItem.Text = "Show &All Sections' Keynotes";
			this.showAllSectionsToolStripMenuItem.Click += new System.EventHandler(this.showAllSectionsToolStripMenuItem_CheckedChanged);
			// 
			// showMasterKeynotesToolStripMenuItem
			// 
			this.showMasterKeynotesToolStripMenuItem.CheckOnClick = true;
			this.showMasterKeynotesToolStripMenuItem.Name = "showMasterKeynotesToolStripMenuItem";
			this.showMasterKeynotesToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
			this.showMasterKeynotesToolStripMenuItem.Text = "Show &Master Keynotes";
			this.showMasterKeynotesToolStripMenuItem.Click += new System.EventHandler(this.showMasterKeynotesToolStripMenuItem_CheckedChanged);
			// 
			// showUncheckedKeynotesToolStripMenuItem
			// 
			this.showUncheckedKeynotesToolStripMenuItem.CheckOnClick = true;
			this.showUncheckedKeynotesToolStripMenuItem.Name = "showUncheckedKeynotesToolStripMenuItem";
			this.showUncheckedKeynotesToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
			this.showUncheckedKeynotesToolStripMenuItem.Text = "Show &Unchecked Keynotes";
			this.showUncheckedKeynotesToolStripMenuItem.Click += new System.EventHandler(this.showUncheckedKeynotesToolStripMenuItem_CheckedChanged);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.Location = new System.Drawing.Point(456, 446);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 9;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Visible = false;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// KeynotesForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(624, 481);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.statusStripKeynotes);
			this.Controls.Add(this.toolStripContainerKeynotes);
			this.Controls.Add(this.buttonHide);
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(100, 100);
			this.Name = "KeynotesForm";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "e-SPECS Keynotes";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.KeynotesForm_FormClosing);
			this.Shown += new System.EventHandler(this.KeynotesForm_Shown);
			this.VisibleChanged += new System.EventHandler(this.KeynotesForm_VisibleChanged);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeynotesForm_KeyDown);
			this.toolStripKeynotes.ResumeLayout(false);
			this.toolStripKeynotes.PerformLayout();
			this.statusStripKeynotes.ResumeLayout(false);
			this.statusStripKeynotes.PerformLayout();
			this.toolStripContainerKeynotes.BottomToolStripPanel.ResumeLayout(false);
			this.toolStripContainerKeynotes.BottomToolStripPanel.PerformLayout();
			this.toolStripContainerKeynotes.ContentPanel.ResumeLayout(false);
			this.toolStripContainerKeynotes.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainerKeynotes.TopToolStripPanel.PerformLayout();
			this.toolStripContainerKeynotes.ResumeLayout(false);
			this.toolStripContainerKeynotes.PerformLayout();
			this.findBarKeynotes.ResumeLayout(false);
			this.findBarKeynotes.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
