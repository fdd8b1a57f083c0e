/*
 * Lets the user link project files to the assembly code picked in a tree. Load fills the tree from
 * the full code set and the checked list from the project's files. Picking a tree node checks each
 * file whose AssemblyList holds that node's code. Ticking a file adds or removes that code on the
 * file object and queues the file, and picking a file bolds the nodes for its codes. Queued files
 * are written through Update only when OK is pressed and the save prompt is answered Yes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Belmebex.Base.Forms;
using Belmebex.Integration.Assemblies;

using AssemblyCode=Belmebex.Integration.Assemblies.Assembly;

namespace Belmebex.Especs.Projects {
    /// <summary>
    /// Dialog linking project files to assembly codes. ProjectName and SelectAssembly must be set
    /// before the form loads; with an empty ProjectName the load step does nothing and the tree and
    /// list stay empty.
    /// </summary>
    public class ProjectFilesForm : PersistentForm {
        public string ProjectName = "";
        /// <summary>
        /// Passed with the tree to PopulateTreeView when the form loads.
        /// </summary>
        public string SelectAssembly = "";

        /// <summary>
        /// The full code set that fills the tree; it is not limited to the project.
        /// </summary>
        private AssemblyCodeCollection assemblyCodes;
        private AssemblyCollection assemblies;
        Project project;
        /// <summary>
        /// The same objects the checked list holds, so edits made in ItemCheck change these objects
        /// directly.
        /// </summary>
        List<ProjectFile> ProjectFiles;
        /// <summary>
        /// Files waiting to be saved; it only grows while the form is open and is never cleared,
        /// even after a save.
        /// </summary>
        List<ProjectFile> ModifiedProjectFiles;

        /// <summary>
        /// Public result read by the caller; it is set on each node click and again from the tree's
        /// selection when OK is pressed.
        /// </summary>
        public TreeNode SelectedAssemblyNode = null;
        /// <summary>
        /// Set by the first user tick and never reset; OK asks to save only when it is true.
        /// </summary>
        bool _dirtyFlag = false;
        /// <summary>
        /// True only while AfterSelect sets check marks, which tells ItemCheck to ignore those
        /// changes.
        /// </summary>
        bool _CheckItemFlag = false;

        private System.ComponentModel.IContainer components = null;
        private SplitContainer splitContainer1;
        private GroupBox groupBox1;
        private TreeView treeViewAssemblies;
        private Button buttonCancel;
        private Button buttonOK;
        private GroupBox groupBox2;
        private CheckedListBox checkedListBoxFiles;
        private ContextMenuStrip contextMenuStripFile;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private CheckBox checkBoxShowProjectOnly;
        private Button buttonPrev;
        private Button buttonNext;
        private Label labelSearchCodes;
        private TextBox textBoxFind;
        private GroupBox groupBoxProjectFiles;


        public ProjectFilesForm() {
            InitializeComponent();
            // Made here rather than on load, so it is empty and not null when the load step
            // returns early.
            ModifiedProjectFiles = new List<ProjectFile>();
        }

        private void ProjectFilesForm_Load(object sender, EventArgs e) {
            if( ProjectName == "" ) return;

            // Load project
            project = Projects.GetProject(ProjectName);

            // assemblies in project
            assemblies = project.GetAssemblies();

            // assembly codes
            assemblyCodes = AssemblyCodes.GetAssemblyCodes();
            // Redraw is suspended while the tree is cleared and filled, and resumed once filling
            // is done.
            treeViewAssemblies.BeginUpdate();
            treeViewAssemblies.Nodes.Clear();
            assemblyCodes.PopulateTreeView(treeViewAssemblies, SelectAssembly);
            treeViewAssemblies.EndUpdate();

            checkedListBoxFiles.Items.Clear();

            // Files are added as objects, so the list shows their ToString text and the handlers
            // cast items back to ProjectFile.
            ProjectFiles = project.GetProjectFiles().Projectfiles;
            foreach (ProjectFile file in ProjectFiles) {
                checkedListBoxFiles.Items.Add(file);
                // Runs for each file during load, before any tree selection reads that file's
                // AssemblyList.
                project.GetFileAssociations(file);
            }

            // The find box starts empty, so Next and Previous start disabled.
            UpdateControls();
        }

        /// <summary>
        /// Calls Update once on each queued file, in the order the files were first changed.
        /// </summary>
        private void _saveChanges() {
            // save list of files made dirty to database
            foreach (ProjectFile pfile in ModifiedProjectFiles) {
                pfile.Update();
            }
        }

        private void buttonOK_Click(object sender, EventArgs e) {
            // Changes are written only if the user confirms. Answering No still closes with
            // DialogResult.OK, and the edits stay in memory on the file objects without being
            // saved.
            if (_dirtyFlag) {
                if (DialogResult.Yes == MessageBox.Show("Save changes to File Associations", "e-SPECS", MessageBoxButtons.YesNo)) {
                    _saveChanges();
                }
            }

            // Read after the save prompt, so the node selected when the dialog closes replaces any
            // value stored by a click.
            SelectedAssemblyNode = treeViewAssemblies.SelectedNode;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void viewToolStripMenuItem_Click(object sender, EventArgs e) {
            // A right-click can open the menu when no item is selected; nothing happens then.
            if( checkedListBoxFiles.SelectedItem == null ) return;
            ProjectFile file = checkedListBoxFiles.SelectedItem as ProjectFile;
            if (file == null) return;

            file.Show();
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e) {

        }

        /// <summary>
        /// Runs before the checked state changes, so e.NewValue holds the state being applied.
        /// Programmatic checks from AfterSelect are skipped through _CheckItemFlag, so only user
        /// clicks mark the form dirty.
        /// </summary>
        private void checkedListBoxFiles_ItemCheck(object sender, ItemCheckEventArgs e) {
            if (treeViewAssemblies.SelectedNode == null) return;
            if (_CheckItemFlag) return;

            // The wait cursor is put back by SelectedIndexChanged, not by this handler.
            Cursor = Cursors.WaitCursor;

            _dirtyFlag = true;
            checkedListBoxFiles.Refresh();

            // e.Index refers to the sorted Items list, not to ProjectFiles, so the file comes from
            // Items.
            ProjectFile file = checkedListBoxFiles.Items[e.Index] as ProjectFile;

            // Choosing the "None" node wipes every code from the file before the code taken from
            // that node's text is added or removed.
            if (treeViewAssemblies.SelectedNode.Text == "None") {
                file.AssemblyList.Clear();
            }

            // Node text is expected as "code - description"; the part after " - " is what goes
            // into AssemblyList. With no separator the whole node text is used.
            int index = treeViewAssemblies.SelectedNode.Text.IndexOf(" - ");
            // Example: for node text "B20 - ROOF", IndexOf returns 3 and Substring(6) gives
            // "ROOF".
            string code = index > -1 ? treeViewAssemblies.SelectedNode.Text.Substring(index + 3) : treeViewAssemblies.SelectedNode.Text;
            // NewValue is the state the item is about to get, because CurrentValue still holds the
            // old state.
            if (e.NewValue == System.Windows.Forms.CheckState.Checked) {
                if (!file.AssemblyList.Contains(code)) {
                    file.AssemblyList.Add(code);
                }
            } else {
                if (file.AssemblyList.Contains(code)) {
                    file.AssemblyList.Remove(code);
                }
            }

            // Each file is queued once however often it changes; OK saves only the files queued
            // here.
            if (!ModifiedProjectFiles.Contains(file)) {
                ModifiedProjectFiles.Add(file);
            }
            // Highlights are only added here. A node for a code just removed stays bold until the
            // file is selected again, when SelectedIndexChanged clears and redraws them.
            UpdateAssemblyTreeSelections(file);
        }

        private void checkedListBoxFiles_SelectedIndexChanged(object sender, EventArgs e) {
            // The cast gives null when no item is selected, and the cursor is still reset on that
            // path.
            ProjectFile file = checkedListBoxFiles.SelectedItem as ProjectFile;
            if (file == null) {
                Cursor = Cursors.Default;
                return;
            }

            // Clearing first leaves bold only the nodes for the file now selected.
            ClearAllAssemblyHighlights();
            UpdateAssemblyTreeSelections(file);

            // Needed because clearing resets every ForeColor and removes the grey that the
            // project-only view applies.
            if (checkBoxShowProjectOnly.CheckState == System.Windows.Forms.CheckState.Checked) {
                DisableAssembliesNotInProject();
            }

            Cursor = Cursors.Default;
        }

        private void ClearAllAssemblyHighlights() {
            // Starts at each root; ClearHighlightNode handles the nodes below.
            foreach (TreeNode node in treeViewAssemblies.Nodes) {
                ClearHighlightNode(node);
            }
        }

        private void ClearHighlightNode(TreeNode node) {
            // A new Font is made for every node on each pass.
            Font normalFont = new Font(treeViewAssemblies.Font, FontStyle.Regular);
            node.NodeFont = normalFont;
            // Resetting ForeColor also removes grey from nodes that DisableAssembliesNotInProject
            // greyed.
            node.ForeColor = treeViewAssemblies.ForeColor;

            foreach (TreeNode childnode in node.Nodes) {
                ClearHighlightNode(childnode);
            }
        }

        private void UpdateAssemblyTreeSelections(ProjectFile file) {
            // Each code is checked against every root and every node below it, so the work grows
            // with codes times nodes.
            foreach (string descr in file.AssemblyList) {
                foreach (TreeNode node in treeViewAssemblies.Nodes) {
                    // The match is against upper-cased text with no upper-casing of descr, so a
                    // code holding lower-case letters never matches a top-level node.
                    if (node.Text.ToUpper().IndexOf(descr) > -1) {
                        HighlightNode(node);
                    }

                    // Child nodes are checked by exact match on the upper-cased part after " - ",
                    // while top-level nodes use the substring match above.
                    HighlightAssembly(descr, node.Nodes);
                }
            }

        }

        /// <summary>
        /// Sets the bold font and scrolls the node into view; it changes neither ForeColor nor the
        /// selection.
        /// </summary>
        private void HighlightNode(TreeNode node) {
            string text = node.Text;
            // Node text is cleared and set again so the tree redraws the node with the bold font.
            node.Text = ""; // force redraw or the highlight won't display
            Font highlightFont = new Font(treeViewAssemblies.Font, FontStyle.Bold);
            node.NodeFont = highlightFont;
            node.Text = text; // force redraw or the highlight won't display;
            // EnsureVisible expands collapsed parents, so each matching node is shown.
            node.EnsureVisible();
        }

        private void HighlightAssembly(string desc, TreeNodeCollection childlist) {
            foreach (TreeNode node in childlist) {
                // Example: node text "B20 - ROOF" gives "ROOF", which matches the code "ROOF"
                // exactly.
                if( node.Text.Substring(node.Text.IndexOf(" - ")+3).ToUpper() == desc ) {
                    HighlightNode(node);
                }

                // The recursion visits every depth under the root that the caller passed in.
                HighlightAssembly(desc, node.Nodes);
            }
        }

        /// <summary>
        /// The whole upper-cased node text must equal an entry exactly, so a node matches only when
        /// its text has the form "CODE - DESCRIPTION". Nodes are visited parent first, so a greyed
        /// parent is turned black again when a descendant matches.
        /// </summary>
        private void RecurseDisableIfNotInList(TreeNode node, List<string> list) {

            // if not in list, disable to be greyed out and unselectable
            if (!list.Contains( node.Text.ToUpper() )) {
                node.ForeColor = Color.Gray;
            } else {
                // enable parents
                TreeNode parent = node.Parent;
                // A match turns every ancestor black, even one that was greyed earlier; later
                // siblings of that parent can still be greyed.
                while (parent != null) {
                    parent.ForeColor = Color.Black;
                    parent = parent.Parent;
                }
            }

            // The recursion runs even under a greyed node, so a matching child deeper down still
            // turns its ancestors black.
            foreach (TreeNode childnode in node.Nodes) {
                RecurseDisableIfNotInList(childnode, list);
            }
        }

        private void DisableAssembliesNotInProject() {
            List<string> codesInProject = new List<string>();
            // The project's assemblies are read again on every call, not taken from the copy held
            // in the field.
            AssemblyCollection assemblies = project.GetAssemblies();
            foreach (AssemblyCode assembly in assemblies) {
                // Example: code "b20" with description "Roof" becomes "B20 - ROOF", the form
                // RecurseDisableIfNotInList compares against.
                codesInProject.Add(assembly.Code.ToUpper() +" - " +assembly.Description.ToUpper());
            }

            foreach (TreeNode node in treeViewAssemblies.Nodes) {
                RecurseDisableIfNotInList(node, codesInProject);
            }

       }

        private void UpdateControls() {
            // Both search buttons are enabled together, and only when the find box has text.
            buttonNext.Enabled = buttonPrev.Enabled = textBoxFind.Text.Length > 0;
        }

        private void buttonCancel_Click(object sender, EventArgs e) {
            // Cancel writes nothing, but ticks already made stay on the file objects held in
            // memory.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void buttonNext_Click(object sender, EventArgs e) {
            FindNext();
        }

        private void buttonPrev_Click(object sender, EventArgs e) {
            FindPrev();
        }

        private void FindNext() {
            FindNodeSubstring(textBoxFind.Text, true);
            treeViewAssemblies.Focus();
        }

        private void FindPrev() {
            FindNodeSubstring(textBoxFind.Text, false);
            treeViewAssemblies.Focus();
        }

        private void treeViewAssemblies_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e) {
            // Records the tree's selection when a node is clicked; OK later replaces this value.
            SelectedAssemblyNode = treeViewAssemblies.SelectedNode;
        }

        private void FindNodeSubstring(string text, bool forward) {
            
            // The search starts after the selected node, or after the first root node when nothing
            // is selected, so the start node itself is only reached after a full wrap.
            if (string.Empty == text || treeViewAssemblies.Nodes == null || treeViewAssemblies.Nodes.Count == 0) return;
            // Falls back to the first root, so the first search with no selection starts at that
            // root's next node.
            TreeNode root = treeViewAssemblies.SelectedNode;
            if (root == null) root = treeViewAssemblies.Nodes[0];

            if (forward)
                root = GetNextNode(root);
            else
                root = GetPrevNode(root);

            if (root == null) return;
            // Both sides are upper-cased, so the search ignores case.
            string ltext = text.ToUpper();
            string lnodeText = root.Text.ToUpper();

            // Search in every possible position (in every node)
            bool rootWarpped = false;
            // The loop stops on a match or when root becomes null. It wraps around once; a second
            // null ends the search with the selection unchanged.
            while (string.Empty != lnodeText && !lnodeText.Contains(ltext)) {
                root = forward ? GetNextNode(root) : GetPrevNode(root);

                // Example: searching forward from the last node, GetNextNode returns null, so root
                // becomes the first root and the flag blocks any second wrap.
                if (root == null && !rootWarpped) {
                    // lets go other way
                    root = forward ? treeViewAssemblies.Nodes[0] : GetLastNode(treeViewAssemblies.Nodes[treeViewAssemblies.Nodes.Count - 1]);
                    // Prevent endless loop when no match found
                    rootWarpped = true;
                }

                lnodeText = (root == null) ? string.Empty : root.Text.ToUpper();
            }              

            // The selection changes only on a match; a search that finds nothing leaves the tree
            // as it was.
            if (string.Empty != lnodeText && root != null) {
                treeViewAssemblies.SelectedNode = root;
            }
        }

        #region Get Node Helpers

        /// <summary>
        /// Pre-order step: first child, then next sibling, then the next sibling of the nearest
        /// ancestor that has one; returns null after the last node.
        /// </summary>
        private TreeNode GetNextNode(TreeNode node) {
            if (node == null) return null;

            // Children come first, which gives the pre-order walk.
            if (node.Nodes != null && 0 < node.Nodes.Count) {
                return node.Nodes[0];
            }
            else if (node.NextNode != null) {
                return node.NextNode;
            }
            else {
                // Climbs through the ancestors until one has a next sibling. Example: from the
                // last child of root A, with a root B after A, the method returns B.
                TreeNode p = node.Parent;
                while (p != null && p.NextNode == null) p = p.Parent;
                if (p != null)
                    return p.NextNode;
                else
                    return null;
            }
        }

        /// <summary>
        /// Reverse pre-order step: the deepest last descendant of the previous sibling, or else the
        /// parent.
        /// </summary>
        private TreeNode GetPrevNode(TreeNode node) {
            if (node == null) return null;

            TreeNode p = node.PrevNode;
            if ( p == null ) {
                // A first child returns its parent, and the first root returns null, which ends a
                // backward walk.
                return node.Parent;
            }
            else {
                if (p.Nodes == null || p.Nodes.Count == 0) {
                    return p;
                }
                else {
                    return GetLastNode(p);
                }
            }
        }

        /// <summary>
        /// Walks forward while nodes lie deeper than root and returns the last one, which is root's
        /// deepest last descendant; a node with no children returns itself.
        /// </summary>
        private TreeNode GetLastNode(TreeNode root) {
            if (root == null) return null;

            TreeNode lastRootChild = root;
            TreeNode node = GetNextNode(root);

            // A Level deeper than root's means the node is still inside root's subtree; the first
            // node at root's level or higher ends the walk.
            while (node != null && root.Level < node.Level) {
                lastRootChild = node;
                node = GetNextNode(node);
            }

            return lastRootChild;
        }

        #endregion
        
        private void textBoxFind_TextChanged(object sender, EventArgs e) {
            UpdateControls();
        }

        private void textBoxFind_KeyDown(object sender, KeyEventArgs e) {
            // Enter runs a forward search, the same as the Next button.
            if (Keys.Return == e.KeyCode) {
                FindNext();
            }
        }

        private void textBoxFind_Enter(object sender, EventArgs e) {
            // Selecting all the text lets new typing replace the previous search.
            textBoxFind.SelectAll();
        }

        private void contextMenuStripFile_Opening(object sender, CancelEventArgs e) {
            ContextMenuStrip strip = sender as ContextMenuStrip;
            // The enabled states depend on the fixed item order set up in InitializeComponent.
            if( checkedListBoxFiles.SelectedItem == null ) {
                // Indices 0 and 2 are View and Properties; index 1 is the separator between them.
                strip.Items[0].Enabled = false;
                strip.Items[2].Enabled = false;
            }
            else {
                strip.Items[0].Enabled = true;
                strip.Items[2].Enabled = true;
            }

        }

        private void checkedListBoxFiles_MouseDoubleClick(object sender, MouseEventArgs e) {
        }

        private void treeViewAssemblies_AfterSelect(object sender, TreeViewEventArgs e) {

            // Greyed codes disable the file list, so files can't be linked to a code the project
            // doesn't use.
            if (e.Node.ForeColor == Color.Gray) {
                checkedListBoxFiles.Enabled = false;
            }
            else {
                checkedListBoxFiles.Enabled = true;
            }

            // Set so the SetItemChecked calls below don't run the ItemCheck handler and change the
            // files.
            _CheckItemFlag = true;

            // desc starts as the full node text and is replaced below by the part after " - " when
            // that separator is present.
            string desc = treeViewAssemblies.SelectedNode.Text;
            string text = treeViewAssemblies.SelectedNode.Text;
            int index = text.IndexOf(" - ");
            if (index > -1) {
                desc = text.Substring(index + 3);
            }

            // Every item is given a state, so files checked for the previous node are unchecked
            // when they lack this code.
            for (int i = 0; i < checkedListBoxFiles.Items.Count; i++) {
                ProjectFile file = checkedListBoxFiles.Items[i] as ProjectFile;
                if (file != null) {
                    // The match ignores case here, while ItemCheck adds and removes codes with a
                    // case-sensitive match.
                    if( true == file.AssemblyList.Contains(desc, StringComparer.CurrentCultureIgnoreCase )) {
                        checkedListBoxFiles.SetItemChecked(i, true);
                    } else {
                        checkedListBoxFiles.SetItemChecked(i, false);
                    }
                }
            }
            // Cleared after the loop, so later user clicks reach ItemCheck again.
            _CheckItemFlag = false;
        }

        private void checkBoxShowProjectOnly_CheckedChanged(object sender, EventArgs e) {

            // Highlights and colours are reset first so clearing the checkbox puts back the normal
            // colour.
            ClearAllAssemblyHighlights();

            // When the box is cleared, nothing is greyed again, and the reset above leaves every
            // node in the normal colour.
            if (checkBoxShowProjectOnly.Checked) {
                DisableAssembliesNotInProject();
            }
        }



        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // components holds the context menu, so the menu is disposed with the form.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        /// <summary>
        /// Builds the layout and wires every handler. The file list is Sorted, so its order can
        /// differ from ProjectFiles. It also uses CheckOnClick, so one click can both select an
        /// item and toggle it, and both ItemCheck and SelectedIndexChanged then run. HideSelection
        /// is off, so the selected tree node stays visible while the list has focus.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.treeViewAssemblies = new System.Windows.Forms.TreeView();
            this.buttonPrev = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.labelSearchCodes = new System.Windows.Forms.Label();
            this.textBoxFind = new System.Windows.Forms.TextBox();
            this.groupBoxProjectFiles = new System.Windows.Forms.GroupBox();
            this.checkedListBoxFiles = new System.Windows.Forms.CheckedListBox();
            this.contextMenuStripFile = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.checkBoxShowProjectOnly = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBoxProjectFiles.SuspendLayout();
            this.contextMenuStripFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(6, 10);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBoxProjectFiles);
            this.splitContainer1.Size = new System.Drawing.Size(631, 460);
            this.splitContainer1.SplitterDistance = 380;
            this.splitContainer1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.treeViewAssemblies);
            this.groupBox1.Controls.Add(this.buttonPrev);
            this.groupBox1.Controls.Add(this.buttonNext);
            this.groupBox1.Controls.Add(this.labelSearchCodes);
            this.groupBox1.Controls.Add(this.textBoxFind);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(380, 460);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Assembly Descriptions";
            // 
            // treeViewAssemblies
            // 
            this.treeViewAssemblies.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewAssemblies.HideSelection = false;
            this.treeViewAssemblies.Location = new System.Drawing.Point(5, 19);
            this.treeViewAssemblies.Name = "treeViewAssemblies";
            this.treeViewAssemblies.Size = new System.Drawing.Size(365, 409);
            this.treeViewAssemblies.TabIndex = 16;
            this.treeViewAssemblies.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewAssemblies_AfterSelect);
            this.treeViewAssemblies.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewAssemblies_NodeMouseClick);
            // 
            // buttonPrev
            // 
            this.buttonPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonPrev.Location = new System.Drawing.Point(308, 433);
            this.buttonPrev.Name = "buttonPrev";
            this.buttonPrev.Size = new System.Drawing.Size(63, 23);
            this.buttonPrev.TabIndex = 15;
            this.buttonPrev.Text = "&Previous";
            this.buttonPrev.UseVisualStyleBackColor = true;
            this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonNext.Location = new System.Drawing.Point(237, 433);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(67, 23);
            this.buttonNext.TabIndex = 14;
            this.buttonNext.Text = "&Next";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // labelSearchCodes
            // 
            this.labelSearchCodes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelSearchCodes.AutoSize = true;
            this.labelSearchCodes.Location = new System.Drawing.Point(5, 438);
            this.labelSearchCodes.Name = "labelSearchCodes";
            this.labelSearchCodes.Size = new System.Drawing.Size(30, 13);
            this.labelSearchCodes.TabIndex = 12;
            this.labelSearchCodes.Text = "&Find:";
            // 
            // textBoxFind
            // 
            this.textBoxFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFind.Location = new System.Drawing.Point(41, 434);
            this.textBoxFind.Name = "textBoxFind";
            this.textBoxFind.Size = new System.Drawing.Size(193, 20);
            this.textBoxFind.TabIndex = 13;
            this.textBoxFind.TextChanged += new System.EventHandler(this.textBoxFind_TextChanged);
            this.textBoxFind.Enter += new System.EventHandler(this.textBoxFind_Enter);
            this.textBoxFind.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxFind_KeyDown);
            // 
            // groupBoxProjectFiles
            // 
            this.groupBoxProjectFiles.Controls.Add(this.checkedListBoxFiles);
            this.groupBoxProjectFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxProjectFiles.Location = new System.Drawing.Point(0, 0);
            this.groupBoxProjectFiles.Name = "groupBoxProjectFiles";
            this.groupBoxProjectFiles.Size = new System.Drawing.Size(247, 460);
            this.groupBoxProjectFiles.TabIndex = 1;
            this.groupBoxProjectFiles.TabStop = false;
            this.groupBoxProjectFiles.Text = "Project Files";
            // 
            // checkedListBoxFiles
            // 
            this.checkedListBoxFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBoxFiles.CheckOnClick = true;
            this.checkedListBoxFiles.ContextMenuStrip = this.contextMenuStripFile;
            this.checkedListBoxFiles.FormattingEnabled = true;
            this.checkedListBoxFiles.Location = new System.Drawing.Point(6, 19);
            this.checkedListBoxFiles.Name = "checkedListBoxFiles";
            this.checkedListBoxFiles.Size = new System.Drawing.Size(234, 424);
            this.checkedListBoxFiles.Sorted = true;
            this.checkedListBoxFiles.TabIndex = 0;
            this.checkedListBoxFiles.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxFiles_ItemCheck);
            this.checkedListBoxFiles.SelectedIndexChanged += new System.EventHandler(this.checkedListBoxFiles_SelectedIndexChanged);
            // 
            // contextMenuStripFile
            // 
            this.contextMenuStripFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewToolStripMenuItem,
            this.toolStripMenuItem1,
            this.propertiesToolStripMenuItem});
            this.contextMenuStripFile.Name = "contextMenuStripFile";
            this.contextMenuStripFile.Size = new System.Drawing.Size(137, 54);
            this.contextMenuStripFile.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripFile_Opening);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.viewToolStripMenuItem.Text = "&View...";
            this.viewToolStripMenuItem.Click += new System.EventHandler(this.viewToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(133, 6);
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.propertiesToolStripMenuItem.Text = "Properties...";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(555, 476);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(474, 476);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // checkBoxShowProjectOnly
            // 
            this.checkBoxShowProjectOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxShowProjectOnly.AutoSize = true;
            this.checkBoxShowProjectOnly.Location = new System.Drawing.Point(19, 477);
            this.checkBoxShowProjectOnly.Name = "checkBoxShowProjectOnly";
            this.checkBoxShowProjectOnly.Size = new System.Drawing.Size(279, 17);
            this.checkBoxShowProjectOnly.TabIndex = 2;
            this.checkBoxShowProjectOnly.Text = "&Disable Assemblies not currently being used in Project";
            this.checkBoxShowProjectOnly.UseVisualStyleBackColor = true;
            this.checkBoxShowProjectOnly.CheckedChanged += new System.EventHandler(this.checkBoxShowProjectOnly_CheckedChanged);
            // 
            // ProjectFilesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(642, 523);
            this.Controls.Add(this.checkBoxShowProjectOnly);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.splitContainer1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(658, 562);
            this.Name = "ProjectFilesForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Project Files";
            this.Load += new System.EventHandler(this.ProjectFilesForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBoxProjectFiles.ResumeLayout(false);
            this.contextMenuStripFile.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
