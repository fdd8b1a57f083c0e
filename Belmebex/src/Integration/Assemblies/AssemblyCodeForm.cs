/*
 * Shows a dialog where the user picks one assembly code from a tree, which can be narrowed to one
 * category chosen in a combo box. The constructor fills the category list and selects a category.
 * That selection change fires comboBoxCategories_SelectedIndexChanged, which builds the tree
 * through LoadCodeTree, and every later category change rebuilds it the same way. initialCode and
 * initialCategory hold the current code and filter between rebuilds, so each rebuild is given the
 * code selected before it. Find Next and Previous walk the tree in depth-first order with
 * wrap-around, and SelectedCode still answers after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Belmebex.Base.Forms;
using Belmebex.Utilities;

namespace Belmebex.Integration.Assemblies
{
	public class AssemblyCodeForm : HelpEnabledForm
	{
		/// <summary>
		/// Code passed to PopulateTreeView on each rebuild. treeViewCodes_AfterSelect keeps it
		/// equal to the selected code, or "" when the selection is not a selectable code.
		/// </summary>
		private string initialCode;
		/// <summary>
		/// Category filter applied by LoadCodeTree. It is set from the constructor argument and
		/// then from the combo box on every change; "" or ShowAll means no filtering.
		/// </summary>
		private string initialCategory;
		private AssemblyCodeCollection assemblyCodes;

		/// <summary>
		/// Must match the item the designer puts into comboBoxCategories. SelectCategory falls back
		/// to it, and LoadCodeTree treats it like an empty filter.
		/// </summary>
		const string ShowAll = "Show All";

		/// <summary>
		/// Persists the Auto-Expand All checkbox: it is read in the constructor and saved in
		/// AssemblyCodeForm_FormClosing.
		/// </summary>
		AssemblyCodeFormSettings settings;

		/// <summary>
		/// The tree's selection when the form closed. Once its window is gone a tree may report an
		/// earlier selection, so SelectedCode reads this after closing.
		/// </summary>
		private TreeNode selectionAtClose;
		/// <summary>
		/// Set in FormClosing; from then on SelectedCode reads selectionAtClose instead of the
		/// tree.
		/// </summary>
		private bool closed = false;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Button buttonOK;
		private Button buttonCancel;
		private TreeView treeViewCodes;
		private Label labelCategory;
		private ComboBox comboBoxCategories;
		private CheckBox checkBoxAutoExpand;
		private Button buttonExpandAll;
		private Button buttonCollapseAll;
		private Label labelSearchCodes;
		private TextBox textBoxFind;
		private Button buttonNext;
		private Button buttonPrev;

		#endregion

		/// <summary>
		/// The order of these steps matters: the tree is first built inside LoadCategories, so
		/// assemblyCodes and the checkbox state that LoadCodeTree reads must already be set. An
		/// unknown initialFilter falls back to Show All.
		/// </summary>
		public AssemblyCodeForm(string initialSelection, string initialFilter)
		{
			InitializeComponent();

			initialCode = initialSelection;
			initialCategory = initialFilter;

			settings = new AssemblyCodeFormSettings();
			checkBoxAutoExpand.Checked = settings.AutoExpandAll;

			assemblyCodes = AssemblyCodes.GetAssemblyCodes();

			LoadCategories();

			HelpFilePath = DirectoryGetter.GetExecutingDirectory() + @"\RevitPlug-in.chm";
			HelpTopicName = "Setting_an_Assembly_Code";
		}

		/// <summary>
		/// Returns the AssemblyCode tagged on the selected node, or null when nothing is selected,
		/// the node has no tag, or the code is at level 0.
		/// </summary>
		public AssemblyCode SelectedCode
		{
			get
			{
				AssemblyCode code = null;

				TreeNode node = closed ? selectionAtClose : treeViewCodes.SelectedNode;
				if (node != null)
				{
					if (node.Tag != null)
					{
						code = node.Tag as AssemblyCode;
						
						// Root level codes cannot be selected
						if (code.Level == 0)
						{
							code = null;
						}
					}
				}

				return code;
			}
		}

		/// <summary>
		/// Returns the combo box item's text, "Show All" included; it is "" only when nothing is
		/// selected.
		/// </summary>
		public string SelectedCategory
		{
			get
			{
				string ret = "";

				object selitem = comboBoxCategories.SelectedItem;
				if (selitem != null)
				{
					ret = selitem.ToString();
				}
				
				return ret;
			}
		}

		#region Helpers

		/// <summary>
		/// The SortedList drops duplicate names and orders them, and codes with an empty
		/// CategoryName are left out. Items are appended after the designer's "Show All", which
		/// stays first.
		/// </summary>
		private void LoadCategories()
		{
			// Get unique categories
			SortedList<string, string> cats = new SortedList<string, string>();
			foreach (AssemblyCode code in assemblyCodes)
			{
				if (code.CategoryName != "")
				{
					if (!cats.ContainsKey(code.CategoryName))
					{
						cats.Add(code.CategoryName, code.CategoryName);
					}
				}
			}

			// Load categories
			foreach (KeyValuePair<string, string> kvp in cats)
			{
				comboBoxCategories.Items.Add(kvp.Key);
			}

			SelectCategory(initialCategory);
		}
		/// <summary>
		/// Matches by exact, case-sensitive text. When no item matches, for example for "" or a
		/// name no code carries, Show All is selected instead.
		/// </summary>
		private void SelectCategory(string category)
		{
			bool found = false;
			foreach (object catItem in comboBoxCategories.Items)
			{
				if (catItem.ToString() == category)
				{
					comboBoxCategories.SelectedItem = catItem;
					found = true;
					break;
				}
			}

			if (!found)
			{
				// Select "Show All"
				object showall = GetShowAllItem();
				if (showall != null)
				{
					comboBoxCategories.SelectedItem = showall;
				}
			}
		}
		/// <summary>
		/// Looks the item up by its text rather than its index, and returns null if no item reads
		/// ShowAll.
		/// </summary>
		private object GetShowAllItem()
		{
			object ret = null;

			foreach (object catItem in comboBoxCategories.Items)
			{
				if (catItem.ToString() == ShowAll)
				{
					ret = catItem;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Rebuilds the whole tree from assemblyCodes on each call. BeginUpdate and EndUpdate
		/// bracket the clear, fill, prune and expand steps so the control redraws once.
		/// </summary>
		private void LoadCodeTree()
		{
			treeViewCodes.BeginUpdate();
			treeViewCodes.Nodes.Clear();

			assemblyCodes.PopulateTreeView(treeViewCodes, initialCode);

			string filterCat = initialCategory;

			// Pruning runs only for a real category. It works under the top-level node titled
			// "Assembly Codes" and leaves other top-level nodes as PopulateTreeView made them.
			if (filterCat != "" && filterCat != ShowAll && treeViewCodes.Nodes.Count > 0)
			{
				// Find the node containing all codes
				TreeNode numNode = null;
				foreach (TreeNode node in treeViewCodes.Nodes)
				{
					if (node.Text == "Assembly Codes")
					{
						numNode = node;
						break;
					}
				}

				// Remove all nodes that do not belong to the filter category
				List<TreeNode> rmNodeList = new List<TreeNode>();

				// Nodes are gathered first and removed afterwards, because removing them inside
				// the recursive walk would change root.Nodes while it is being enumerated.
				BuildFilterList(numNode, filterCat, ref rmNodeList);

				TreeNode[] rmNodes = rmNodeList.ToArray();
				for (int i = 0; i < rmNodes.Length; i++)
				{
					if (rmNodes[i] != null)
					{
						rmNodes[i].Remove();
					}
				}
			}
			
			// Auto-expand opens every level; otherwise only the first top-level node is opened, so
			// one level of codes is always in view.
			if (checkBoxAutoExpand.Checked)
			{
				treeViewCodes.ExpandAll();
			}
			else
			{
				// At minimum expand the first level
				if (treeViewCodes.Nodes.Count > 0)
				{
					treeViewCodes.Nodes[0].Expand();
				}
			}

			// Scrolls to the selection if there is one, otherwise to the top of the tree.
			if (treeViewCodes.SelectedNode != null)
			{
				treeViewCodes.SelectedNode.EnsureVisible();
			}
			else if (treeViewCodes.Nodes.Count > 0)
			{
				treeViewCodes.Nodes[0].EnsureVisible();
			}

			treeViewCodes.EndUpdate();

			// The rebuild may have changed or removed the selection, so the OK and find buttons
			// are evaluated again.
			UpdateControls();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			MakeSelection();
		}
		/// <summary>
		/// Shared by the OK button and a double-click on a node. An invalid choice, such as a
		/// level-0 node, leaves the dialog open and only refreshes the button states.
		/// </summary>
		private void MakeSelection()
		{
			if (SelectionIsValid())
			{
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
				this.Close();
			}
			else
			{
				UpdateControls();
			}
		}

		/// <summary>
		/// Keeps the OK button in step with the selection and records the code in initialCode. A
		/// level-0 node or a node with no code records "".
		/// </summary>
		private void treeViewCodes_AfterSelect(object sender, TreeViewEventArgs e)
		{
			UpdateControls();

			// Update selected code
			if (SelectedCode != null)
			{
				initialCode = SelectedCode.Code;
			}
			else
			{
				initialCode = "";
			}
		}

		/// <summary>
		/// The find buttons need non-empty search text, and OK needs a valid selection.
		/// </summary>
		private void UpdateControls()
		{
			// Find
			buttonNext.Enabled = buttonPrev.Enabled = (textBoxFind.Text.Length > 0);

			// OK
			buttonOK.Enabled = SelectionIsValid();
		}
		/// <summary>
		/// Unlike SelectedCode, this reads the live tree selection. It also accepts a node whose
		/// text is exactly "(None)" even when SelectedCode is null, so a caller can get OK together
		/// with a null SelectedCode.
		/// </summary>
		private bool SelectionIsValid()
		{
			bool valid = (SelectedCode != null);

			if (!valid)
			{
				TreeNode selNode = treeViewCodes.SelectedNode;
				if (selNode != null)
				{
					// Special case for "None" nodes (level 1)
					if (selNode.Text == "(None)")
					{
						valid = true;
					}
				}
			}

			return valid;
		}

		private void treeViewCodes_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			MakeSelection();
		}

		/// <summary>
		/// Lists every node from root down, root included, whose subtree holds no code of
		/// filterCategory. It descends into all children even below a listed node, so a removed
		/// branch is listed node by node.
		/// </summary>
		private void BuildFilterList(TreeNode root, string filterCategory, ref List<TreeNode> nodesToRemove)
		{
			if (!NodeContainsCategory(root, filterCategory))
			{
				nodesToRemove.Add(root);
			}

			foreach (TreeNode child in root.Nodes)
			{
				BuildFilterList(child, filterCategory, ref nodesToRemove);
			}
		}
		/// <summary>
		/// Returns true when the node's own code, or any descendant's code, is in the category.
		/// Example: a group node with no code, whose children are codes of categories X and Y,
		/// survives both filter X and filter Y, while a leaf in Y is removed under filter X.
		/// </summary>
		private bool NodeContainsCategory(TreeNode node, string category)
		{
			bool ret = false;

			if (GetNodeCategory(node) == category)
			{
				ret = true;
			}
			else
			{
				// Check children
				foreach (TreeNode child in node.Nodes)
				{
					if (NodeContainsCategory(child, category))
					{
						ret = true;
						break;
					}
				}
			}

			return ret;
		}
		/// <summary>
		/// Returns "" for a null node, an untagged node, or a tag whose runtime type is not exactly
		/// AssemblyCode. The filter category is never "", so such nodes are kept only because of
		/// their descendants.
		/// </summary>
		private string GetNodeCategory(TreeNode node)
		{
			string cat = "";

			if (node != null)
			{
				if (node.Tag != null)
				{
					if (node.Tag.GetType() == typeof(AssemblyCode))
					{
						cat = (node.Tag as AssemblyCode).CategoryName;
					}
				}
			}

			return cat;
		}

		/// <summary>
		/// Searches from the node after the current selection, or after the first top-level node
		/// when none is selected, so pressing Next again moves on to the next match. Both sides are
		/// upper-cased, so the substring test ignores case.
		/// </summary>
		private void FindNodeSubstring(string text, bool forward)
		{
			if ("" == text)
			{
				// Nothing to find -> maintain current selection
				return;
			}

			if (treeViewCodes.Nodes == null || treeViewCodes.Nodes.Count == 0)
			{
				// Tree is empty -> maintain current selection
				return;
			}

			TreeNode selNode = treeViewCodes.SelectedNode;
			if (selNode == null)
			{
				selNode = treeViewCodes.Nodes[0];
			}

			if (forward)
			{
				selNode = GetNextNode(selNode);
			}
			else
			{
				selNode = GetPrevNode(selNode);
			}

			if (selNode == null)
			{
				// There are no nodes
				return;
			}

			// Found out if node text contains search text (case insensitive)
			string searchText = text.ToUpper();
			string selText = selNode.Text.ToUpper();

			bool resetSearch = false;

			// When the walk runs off either end, it restarts once: from the first node going
			// forward, or from the deepest last node going backward. resetSearch prevents a second
			// restart. An empty selText ends the loop, which happens after the second run off the
			// end or at a node with empty text, and in both cases the selection is left unchanged.
			while ("" != selText && !selText.Contains(searchText))
			{
				if (forward)
				{
					selNode = GetNextNode(selNode);
				}
				else
				{
					selNode = GetPrevNode(selNode);
				}

				if (selNode == null && !resetSearch)
				{
					// Start search from first node (or last node if going backwards)
					selNode = (forward ? treeViewCodes.Nodes[0] : GetLastNode(treeViewCodes.Nodes[treeViewCodes.Nodes.Count - 1]));
					resetSearch = true;
				}

				selText = (selNode == null ? "" : selNode.Text.ToUpper());
			}

			// selNode would be null if we didn't find anything
			if ("" != selText && selNode != null)
			{
				treeViewCodes.SelectedNode = selNode;
			}
		}

		#region TreeView Utilities

		/// <summary>
		/// Get the next visible node
		/// </summary>
		private TreeNode GetNextNode(TreeNode node)
		{
			// Returns the pre-order successor: the first child, else the next sibling, else the
			// next sibling of the nearest ancestor that has one; null after the last node.
			// Expansion state is not consulted, so collapsed children are visited too.
			if (node == null)
			{
				return null;
			}

			if (node.Nodes != null && node.Nodes.Count > 0)
			{
				// This is the easy step
				return node.Nodes[0];
			}

			if (node.NextNode != null)
			{
				// Same as above, really
				return node.NextNode;
			}

			// If you are lucky to get here, we'll need to step out
			// until we find a parent with a next node, if no such
			// node can ever be found, then we are at the end of the
			// tree -> return null
			TreeNode parent = node.Parent;
			while (parent != null && parent.NextNode == null)
			{
				parent = parent.Parent;
			}

			if (parent != null)
			{
				return parent.NextNode;
			}

			return null;
		}

		/// <summary>
		/// Get the previous visible node
		/// </summary>
		private TreeNode GetPrevNode(TreeNode node)
		{
			// Returns the pre-order predecessor: the last descendant of the previous sibling, the
			// previous sibling itself when it has no children, or else the parent; null for the
			// first top-level node.
			if (node == null)
			{
				return null;
			}

			TreeNode prev = node.PrevNode;

			if (prev == null)
			{
				return node.Parent;
			}
			else
			{
				if (prev.Nodes == null || prev.Nodes.Count == 0)
				{
					// If this node has no children, then this is the previous node
					return prev;
				}
				else
				{
					// Get last node of previous node (this one is NOT null)
					return (GetLastNode(prev));
				}
			}
		}

		/// <summary>
		/// Get the last node below the given root
		/// </summary>
		private TreeNode GetLastNode(TreeNode root)
		{
			// Walks forward in pre-order while nodes are deeper than root, keeping the last one.
			// Example: for root A with children B and C, where C has child D, it visits B, C and
			// D, then stops at the next node at A's level or above and returns D. A root with no
			// children is returned itself.
			if (root == null)
			{
				return null;
			}

			TreeNode last = root;
			TreeNode child = GetNextNode(root);

			// As long as the child is deeper that root, it is a child of root, and thus, last is not yet
			// the true last node of the tree. We need to get the next node, which may be child if it has
			// any children, until we hit a node that is at the level of current node or higher
			while (child != null && root.Level < child.Level)
			{
				last = child;
				child = GetNextNode(child);
			}

			return last;
		}

		#endregion

		#endregion

		#region Events

		/// <summary>
		/// Records the new filter in initialCategory before rebuilding, because LoadCodeTree
		/// filters by that field rather than by the combo box.
		/// </summary>
		private void comboBoxCategories_SelectedIndexChanged(object sender, EventArgs e)
		{
			initialCategory = SelectedCategory;
			LoadCodeTree();
		}

		/// <summary>
		/// Only checking the box expands the tree at once. Unchecking leaves the tree as it is and
		/// only affects later rebuilds and the saved setting.
		/// </summary>
		private void checkBoxAutoExpand_CheckedChanged(object sender, EventArgs e)
		{
			if (checkBoxAutoExpand.Checked)
			{
				ExpandAllCodes();
			}
		}

		private void buttonExpandAll_Click(object sender, EventArgs e)
		{
			ExpandAllCodes();
		}
		private void buttonCollapseAll_Click(object sender, EventArgs e)
		{
			CollapseAllCodes();
		}

		#endregion

		#region Misc

		private void ExpandAllCodes()
		{
			if (treeViewCodes.Nodes.Count > 0)
			{
				treeViewCodes.BeginUpdate();
				treeViewCodes.ExpandAll();
				if (treeViewCodes.SelectedNode != null)
				{
					treeViewCodes.SelectedNode.EnsureVisible();
				}
				treeViewCodes.EndUpdate();
			}
		}
		/// <summary>
		/// After collapsing, the first top-level node is reopened so its children stay in view, as
		/// LoadCodeTree does without auto-expand.
		/// </summary>
		private void CollapseAllCodes()
		{
			if (treeViewCodes.Nodes.Count > 0)
			{
				treeViewCodes.BeginUpdate();
				treeViewCodes.CollapseAll();
				treeViewCodes.Nodes[0].Expand();
				treeViewCodes.EndUpdate();
			}
		}

		/// <summary>
		/// Captures the selection while the tree still exists, then sets closed so SelectedCode
		/// uses that capture. The checkbox state is saved on every close, whether by OK or by
		/// Cancel.
		/// </summary>
		private void AssemblyCodeForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			selectionAtClose = treeViewCodes.SelectedNode;
			closed = true;

			settings.AutoExpandAll = checkBoxAutoExpand.Checked;
			settings.Save();
		}

		#endregion

		/// <summary>
		/// Brings a node selected during construction into view and gives the tree keyboard focus.
		/// </summary>
		private void AssemblyCodeForm_Load(object sender, EventArgs e)
		{
			if (treeViewCodes.SelectedNode != null)
			{
				treeViewCodes.SelectedNode.EnsureVisible();
			}

			treeViewCodes.Focus();
		}

		/// <summary>
		/// Focus returns to the tree after searching, so the arrow keys continue from the found
		/// node.
		/// </summary>
		private void FindNext()
		{
			FindNodeSubstring(textBoxFind.Text, true);
			treeViewCodes.Focus();
		}
		private void FindPrev()
		{
			FindNodeSubstring(textBoxFind.Text, false);
			treeViewCodes.Focus();
		}

		private void textBoxFind_TextChanged(object sender, EventArgs e)
		{
			UpdateControls();
		}

		private void buttonNext_Click(object sender, EventArgs e)
		{
			FindNext();
		}

		private void buttonPrev_Click(object sender, EventArgs e)
		{
			FindPrev();
		}

		private void textBoxFind_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				FindNext();
			}
		}

		/// <summary>
		/// Selecting the existing text on entry lets the next search be typed over it.
		/// </summary>
		private void textBoxFind_Enter(object sender, EventArgs e)
		{
			textBoxFind.SelectAll();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.treeViewCodes = new System.Windows.Forms.TreeView();
			this.labelCategory = new System.Windows.Forms.Label();
			this.comboBoxCategories = new System.Windows.Forms.ComboBox();
			this.checkBoxAutoExpand = new System.Windows.Forms.CheckBox();
			this.buttonExpandAll = new System.Windows.Forms.Button();
			this.buttonCollapseAll = new System.Windows.Forms.Button();
			this.labelSearchCodes = new System.Windows.Forms.Label();
			this.textBoxFind = new System.Windows.Forms.TextBox();
			this.buttonNext = new System.Windows.Forms.Button();
			this.buttonPrev = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(323, 438);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(76, 23);
			this.buttonOK.TabIndex = 10;
			this.buttonOK.Text = "&OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(405, 438);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 11;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// treeViewCodes
			// 
			this.treeViewCodes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.treeViewCodes.HideSelection = false;
			this.treeViewCodes.HotTracking = true;
			this.treeViewCodes.Indent = 19;
			this.treeViewCodes.ItemHeight = 16;
			this.treeViewCodes.Location = new System.Drawing.Point(15, 39);
			this.treeViewCodes.Name = "treeViewCodes";
			this.treeViewCodes.ShowNodeToolTips = true;
			this.treeViewCodes.Size = new System.Drawing.Size(465, 332);
			this.treeViewCodes.TabIndex = 2;
			this.treeViewCodes.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewCodes_AfterSelect);
			this.treeViewCodes.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewCodes_NodeMouseDoubleClick);
			// 
			// labelCategory
			// 
			this.labelCategory.AutoSize = true;
			this.labelCategory.Location = new System.Drawing.Point(12, 9);
			this.labelCategory.Name = "labelCategory";
			this.labelCategory.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
			this.labelCategory.Size = new System.Drawing.Size(77, 20);
			this.labelCategory.TabIndex = 0;
			this.labelCategory.Text = "Ca&tegory Filter:";
			// 
			// comboBoxCategories
			// 
			this.comboBoxCategories.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxCategories.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCategories.FormattingEnabled = true;
			this.comboBoxCategories.Items.AddRange(new object[] {
            "Show All"});
			this.comboBoxCategories.Location = new System.Drawing.Point(95, 12);
			this.comboBoxCategories.Name = "comboBoxCategories";
			this.comboBoxCategories.Size = new System.Drawing.Size(385, 21);
			this.comboBoxCategories.TabIndex = 1;
			this.comboBoxCategories.SelectedIndexChanged += new System.EventHandler(this.comboBoxCategories_SelectedIndexChanged);
			// 
			// checkBoxAutoExpand
			// 
			this.checkBoxAutoExpand.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBoxAutoExpand.AutoSize = true;
			this.checkBoxAutoExpand.Location = new System.Drawing.Point(16, 409);
			this.checkBoxAutoExpand.Name = "checkBoxAutoExpand";
			this.checkBoxAutoExpand.Size = new System.Drawing.Size(101, 17);
			this.checkBoxAutoExpand.TabIndex = 7;
			this.checkBoxAutoExpand.Text = "&Auto-Expand All";
			this.checkBoxAutoExpand.UseVisualStyleBackColor = true;
			this.checkBoxAutoExpand.CheckedChanged += new System.EventHandler(this.checkBoxAutoExpand_CheckedChanged);
			// 
			// buttonExpandAll
			// 
			this.buttonExpandAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonExpandAll.Location = new System.Drawing.Point(123, 409);
			this.buttonExpandAll.Name = "buttonExpandAll";
			this.buttonExpandAll.Size = new System.Drawing.Size(75, 23);
			this.buttonExpandAll.TabIndex = 8;
			this.buttonExpandAll.Text = "&Expand All";
			this.buttonExpandAll.UseVisualStyleBackColor = true;
			this.buttonExpandAll.Click += new System.EventHandler(this.buttonExpandAll_Click);
			// 
			// buttonCollapseAll
			// 
			this.buttonCollapseAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonCollapseAll.Location = new System.Drawing.Point(204, 409);
			this.buttonCollapseAll.Name = "buttonCollapseAll";
			this.buttonCollapseAll.Size = new System.Drawing.Size(75, 23);
			this.buttonCollapseAll.TabIndex = 9;
			this.buttonCollapseAll.Text = "Co&llapse All";
			this.buttonCollapseAll.UseVisualStyleBackColor = true;
			this.buttonCollapseAll.Click += new System.EventHandler(this.buttonCollapseAll_Click);
			// 
			// labelSearchCodes
			// 
			this.labelSearchCodes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelSearchCodes.AutoSize = true;
			this.labelSearchCodes.Location = new System.Drawing.Point(12, 383);
			this.labelSearchCodes.Name = "labelSearchCodes";
			this.labelSearchCodes.Size = new System.Drawing.Size(30, 13);
			this.labelSearchCodes.TabIndex = 3;
			this.labelSearchCodes.Text = "&Find:";
			// 
			// textBoxFind
			// 
			this.textBoxFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxFind.Location = new System.Drawing.Point(48, 380);
			this.textBoxFind.Name = "textBoxFind";
			this.textBoxFind.Size = new System.Drawing.Size(269, 20);
			this.textBoxFind.TabIndex = 4;
			this.textBoxFind.TextChanged += new System.EventHandler(this.textBoxFind_TextChanged);
			this.textBoxFind.Enter += new System.EventHandler(this.textBoxFind_Enter);
			this.textBoxFind.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxFind_KeyDown);
			// 
			// buttonNext
			// 
			this.buttonNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNext.Location = new System.Drawing.Point(323, 378);
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.Size = new System.Drawing.Size(76, 23);
			this.buttonNext.TabIndex = 5;
			this.buttonNext.Text = "&Next";
			this.buttonNext.UseVisualStyleBackColor = true;
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// buttonPrev
			// 
			this.buttonPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonPrev.Location = new System.Drawing.Point(405, 378);
			this.buttonPrev.Name = "buttonPrev";
			this.buttonPrev.Size = new System.Drawing.Size(75, 23);
			this.buttonPrev.TabIndex = 6;
			this.buttonPrev.Text = "&Previous";
			this.buttonPrev.UseVisualStyleBackColor = true;
			this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
			// 
			// AssemblyCodeForm
			// 
			this.AcceptButton = this.buttonNext;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(492, 473);
			this.Controls.Add(this.buttonPrev);
			this.Controls.Add(this.buttonNext);
			this.Controls.Add(this.textBoxFind);
			this.Controls.Add(this.labelSearchCodes);
			this.Controls.Add(this.treeViewCodes);
			this.Controls.Add(this.buttonCollapseAll);
			this.Controls.Add(this.checkBoxAutoExpand);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.comboBoxCategories);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonExpandAll);
			this.Controls.Add(this.labelCategory);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 300);
			this.Name = "AssemblyCodeForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Choose Assembly Code";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AssemblyCodeForm_FormClosing);
			this.Load += new System.EventHandler(this.AssemblyCodeForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}

	#region Form Settings

	/// <summary>
	/// Holds the user-scoped settings; AutoExpandAll defaults to false and persists per user once
	/// Save is called.
	/// </summary>
	public class AssemblyCodeFormSettings : System.Configuration.ApplicationSettingsBase
	{
		[System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("false")]
		public bool AutoExpandAll
		{
			get
			{
				return ((bool)(this["AutoExpandAll"]));
			}
			set
			{
				this["AutoExpandAll"] = value;
			}
		}
	}

	#endregion
}
