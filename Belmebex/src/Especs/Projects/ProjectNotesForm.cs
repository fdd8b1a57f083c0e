/*
 * Shows a set of project or master notes as a tree grouped by section, author or date, and lets
 * the user add, reply to, edit and remove notes before saving them. The caller sets projectnotes,
 * sorttype, CurrentAuthor and either project or Master before the form loads; Load then calls
 * ReloadTreeItems, which picks one of the three Load methods by sorttype. Adds and removes change
 * projectnotes at once and also record the note in newprojectnotes, removedprojectnotes or
 * modifieddprojectnotes. Only the OK handler, after the user confirms, sends those three lists to
 * ProjectNoteDalc. A null project means master mode, which writes through Master instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Belmebex.Base;
using Belmebex.Base.Forms;
using Belmebex.Especs.Projects.Dalc;

namespace Belmebex.Especs.Projects
{

	public class ProjectNotesForm : HelpEnabledForm
	{
		private System.Windows.Forms.Button btn_Cancel;
		private System.Windows.Forms.Button btn_ok;
		private System.Windows.Forms.Button btn_remove;
		private System.Windows.Forms.Button btn_respond;
		private System.Windows.Forms.Button btn_new;
		private System.Windows.Forms.Button btn_Expand;
		private System.Windows.Forms.Button btn_Collapse;
		private System.Windows.Forms.TreeView treeView_Notes;
		private System.Windows.Forms.ImageList imageList_Main;
		/// <summary>
		/// Notes created in this session; together with the removed and modified lists below, these
		/// are the only notes btn_ok_Click writes back.
		/// </summary>
		public ProjectNoteCollection newprojectnotes = new ProjectNoteCollection();
		public ProjectNoteCollection modifieddprojectnotes = new ProjectNoteCollection();
		public ProjectNoteCollection removedprojectnotes = new ProjectNoteCollection();
		/// <summary>
		/// Set by every add, remove or accepted edit; while it is false, OK closes without
		/// prompting or saving anything.
		/// </summary>
		private bool _dirtyflag = false;
		/// <summary>
		/// A null value selects master-note mode, both for the title set in the constructor and for
		/// which ProjectNoteDalc calls btn_ok_Click makes.
		/// </summary>
		public Belmebex.Especs.Projects.Project project;
		public ProjectNoteCollection projectnotes;
		/// <summary>
		/// Notes already placed during the current tree build, checked before each insert so a note
		/// shows up only once even if several groups or parents would claim it; each Load method
		/// clears it first.
		/// </summary>
		public List<ProjectNote> listedprojectnotes = new List<ProjectNote>();
		public string CurrentAuthor = "";
		/// <summary>
		/// Must be exactly "NOTES BY SECTION", "NOTES BY DATE" or "NOTES BY AUTHOR"; any other
		/// value makes ReloadTreeItems change nothing and GetDisplayValue return an empty label.
		/// </summary>
		public string sorttype = "";
		public BaseDocument Master;
		/// <summary>
		/// Section title handed to the note dialog for top-level notes created with New.
		/// </summary>
		public string SectionTitleForNewNotes = "GENERAL NOTE";

		private System.ComponentModel.IContainer components;

		public ProjectNotesForm()
		{
			InitializeComponent();
			// project has no initializer and can only be assigned after construction, so this test
			// holds here and the title is set to Master Notes.
			if(this.project == null)
			{
				this.Text = "Master Notes";
			}
		}

		private void ProjectNotesForm_Load(object sender, System.EventArgs e)
		{
			this.ReloadTreeItems();
		}

		/// <summary>
		/// Attaches under parent every not-yet-listed note whose ParentID equals the ID of the note
		/// in parent.Tag, then recurses into each new node, so reply chains of any depth are built
		/// depth-first. parent.Tag must hold a ProjectNote, which is why callers pass only note
		/// nodes and never group headers; each call scans the whole note list.
		/// </summary>
		private void _addTreeitemNote(TreeNode parent)
		{
			ProjectNote parentnote = null;
			parentnote = parent.Tag as ProjectNote;
			foreach (ProjectNote n in this.projectnotes.ProjectNotes)
			{
				if (!this.listedprojectnotes.Contains(n) && n.ParentID == parentnote.ID)
				{
					TreeNode nn = parent.Nodes.Add(this.GetDisplayValue(n));
					nn.Tag = n;
					this.listedprojectnotes.Add(n);
					_addTreeitemNote(nn);
				}
			}
		}

		/// <summary>
		/// Rebuilds the tree with one top-level node per key of GetNotesBySection, in the
		/// dictionary's sorted key order, each group's notes under it and their replies nested
		/// below. Nesting depends on visiting order: with note 5 and its reply 7 both in one group,
		/// 7 sits under 5 if 5 comes first, but stays directly under the group if 7 comes first,
		/// since it is then already listed. An empty note list returns before Clear, so the
		/// previous tree stays on screen.
		/// </summary>
		public void LoadBySection()
		{
			if (this.projectnotes.ProjectNotes.Count == 0)
				return;
			this.treeView_Notes.Nodes.Clear();
			this.listedprojectnotes.Clear();
			SortedDictionary<string, List<ProjectNote>> notesbysection = this.projectnotes.GetNotesBySection();
			foreach (string s in notesbysection.Keys)
			{
				TreeNode sectiononde = this.treeView_Notes.Nodes.Add(s);
				List<ProjectNote> notes = null;
				notesbysection.TryGetValue(s, out notes);
				foreach (ProjectNote n in notes)
				{
					if (!this.listedprojectnotes.Contains(n))
					{
						TreeNode noteone = sectiononde.Nodes.Add(this.GetDisplayValue(n));
						noteone.Tag = n;
						this.listedprojectnotes.Add(n);
						_addTreeitemNote(noteone);
					}
				}
			}
		}
		/// <summary>
		/// Same build as LoadBySection, but grouped by the keys of GetNotesByAuthor, so the same
		/// ordering and nesting rules apply.
		/// </summary>
		public void LoadByAuthor()
		{
			if (this.projectnotes.ProjectNotes.Count == 0)
				return;
			this.listedprojectnotes.Clear();
			this.treeView_Notes.Nodes.Clear();
			SortedDictionary<string, List<ProjectNote>> notesbysection = this.projectnotes.GetNotesByAuthor();
			foreach (string s in notesbysection.Keys)
			{
				TreeNode node = this.treeView_Notes.Nodes.Add(s);
				List<ProjectNote> notes = null;
				notesbysection.TryGetValue(s, out notes);
				foreach (ProjectNote n in notes)
				{
					if (!this.listedprojectnotes.Contains(n))
					{
						TreeNode noteone = node.Nodes.Add(this.GetDisplayValue(n));
						noteone.Tag = n;
						this.listedprojectnotes.Add(n);
						_addTreeitemNote(noteone);
					}
				}
			}
		}
		/// <summary>
		/// Same build as LoadBySection, grouped by GetNotesByDate; the keys are strings, so groups
		/// are ordered by string comparison rather than by date value.
		/// </summary>
		public void LoadByDate()
		{
			if (this.projectnotes.ProjectNotes.Count == 0)
				return;
			this.listedprojectnotes.Clear();
			this.treeView_Notes.Nodes.Clear();
			SortedDictionary<string, List<ProjectNote>> notesbysection = this.projectnotes.GetNotesByDate();
			foreach (string s in notesbysection.Keys)
			{
				TreeNode node = this.treeView_Notes.Nodes.Add(s);
				List<ProjectNote> notes = null;
				notesbysection.TryGetValue(s, out notes);
				foreach (ProjectNote n in notes)
				{
					if (!this.listedprojectnotes.Contains(n))
					{
						TreeNode noteone = node.Nodes.Add(this.GetDisplayValue(n));
						noteone.Tag = n;
						this.listedprojectnotes.Add(n);
						_addTreeitemNote(noteone);
					}
				}
			}
		}

		/// <summary>
		/// Layout is suspended and a wait cursor shown while the tree is rebuilt; an unrecognised
		/// sorttype leaves the tree as it was.
		/// </summary>
		private void ReloadTreeItems()
		{
			this.Cursor = Cursors.WaitCursor;
			this.SuspendLayout();
			switch (this.sorttype)
			{
				case "NOTES BY SECTION":
					this.LoadBySection();
					break;
				case "NOTES BY DATE":
					this.LoadByDate();
					break;
				case "NOTES BY AUTHOR":
					this.LoadByAuthor();
					break;
			}
			this.ResumeLayout();
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// The label is the summary plus the two fields not used for grouping, for example by
		/// section "Summary [date ] [author]", with the space before the first closing bracket as
		/// written.
		/// </summary>
		private string GetDisplayValue(ProjectNote note)
		{
			string s = "";
			switch (this.sorttype)
			{
				case "NOTES BY SECTION":
					s = note.Summary + " [" + note.DateAsString + " ] [" + note.Author + "]";
					break;
				case "NOTES BY AUTHOR":
					s = note.Summary + " [" + note.SectionNumber + " ] [" + note.DateAsString + "]"; ;
					break;
				case "NOTES BY DATE":
					s = note.Summary + " [" + note.SectionNumber + " ] [" + note.Author + "]";
					break;
			}
			return s;
		}


		/// <summary>
		/// Group header nodes have no Tag and are ignored. Every note node sits under a group
		/// header or another note, so Parent is non-null when the node is taken out of the tree.
		/// enableButtons only enables Remove for the current author's notes with no child nodes.
		/// </summary>
		private void btn_remove_Click(object sender, System.EventArgs e)
		{
			if (this.treeView_Notes.SelectedNode == null)
				return;
			if (this.treeView_Notes.SelectedNode.Tag == null)
				return;
			ProjectNote note  = this.treeView_Notes.SelectedNode.Tag as ProjectNote;
			this.projectnotes.ProjectNotes.Remove(note);
			this.removedprojectnotes.Add(note);
			TreeNode del = this.treeView_Notes.SelectedNode;
			if (del == null)
				return;
			TreeNode parent = del.Parent;
			parent.Nodes.Remove(del);
			this.treeView_Notes.SelectedNode = parent;
			_dirtyflag = true;
		}

		/// <summary>
		/// Adds a reply under the selected note, taking its section, ParentID and the current
		/// author from the context; cancelling the dialog changes nothing. enableButtons keeps
		/// Respond disabled for a note whose ID is -1.
		/// </summary>
		private void btn_respond_Click(object sender, System.EventArgs e)
		{
			if (this.treeView_Notes.SelectedNode == null)
				return;
			if (this.treeView_Notes.SelectedNode.Tag == null)
				return;
			ProjectNote parentnote = this.treeView_Notes.SelectedNode.Tag as ProjectNote;
			ProjectNoteForm f = new ProjectNoteForm();
			f.SetSectionTitle(parentnote.SectionNumber);
			if (f.ShowDialog() == DialogResult.Cancel)
				return;
			ProjectNote n = f.GetNewNote();
			n.SetDate();
			n.ParentID = parentnote.ID;
			n.Author = this.CurrentAuthor;
			this.projectnotes.ProjectNotes.Add(n);
			this.newprojectnotes.Add(n);
			TreeNode tn = this.treeView_Notes.SelectedNode.Nodes.Add(GetDisplayValue(n));
			tn.Tag = n;
			tn.EnsureVisible();
			_dirtyflag = true;
		}

		/// <summary>
		/// Creates a top-level note with ParentID 0. With a node selected it is shown under that
		/// node at once, but a later reload regroups it through the collection's grouping methods;
		/// with nothing selected the tree is rebuilt so it appears in its group.
		/// </summary>
		private void btn_new_Click(object sender, System.EventArgs e)
		{
			ProjectNoteForm f = new ProjectNoteForm();
			f.SetSectionTitle(this.SectionTitleForNewNotes);
			if (f.ShowDialog() == DialogResult.Cancel)
				return;
			ProjectNote n = f.GetNewNote();
			n.SetDate();
			n.ParentID = 0;
			n.Author = this.CurrentAuthor;
			this.projectnotes.ProjectNotes.Add(n);
			this.newprojectnotes.Add(n);
			if (this.treeView_Notes.SelectedNode != null)
			{
				TreeNode tn = this.treeView_Notes.SelectedNode.Nodes.Add(GetDisplayValue(n));
				tn.Tag = n;
				tn.EnsureVisible();
			}
			else
			{
				this.ReloadTreeItems();
			}
			_dirtyflag = true;

		}

		private void btn_Expand_Click(object sender, System.EventArgs e)
		{
			this.treeView_Notes.ExpandAll();
		}

		private void btn_Collapse_Click(object sender, System.EventArgs e)
		{
			this.treeView_Notes.CollapseAll();
		}

		/// <summary>
		/// Saves only when something changed and the user answers Yes, in the order new, removed,
		/// then modified; the form closes whatever the answer.
		/// </summary>
		private void btn_ok_Click(object sender, System.EventArgs e)
		{
			bool ismaster = (this.project == null);
			if (_dirtyflag)
			{
				if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show("Save changes to Project Notes?", "e-SPECS Project Notes", MessageBoxButtons.YesNo))
				{
					foreach (ProjectNote n in this.newprojectnotes.ProjectNotes)
					{
						if (ismaster)
						{
							ProjectNoteDalc.AddNoteToMaster(this.Master,n);
						}
						else
						{
							Belmebex.Especs.Projects.Dalc.ProjectNoteDalc.AddProjectNote(this.project, n);
						}
					}
					foreach (ProjectNote n in this.removedprojectnotes.ProjectNotes)
					{
						if (ismaster)
						{
							ProjectNoteDalc.RemoveMasterNote(this.Master, n.ID);
						}
						else
						{
							ProjectNoteDalc.RemoveProjectNote(n.ID);
						}
					}
					foreach (ProjectNote n in this.modifieddprojectnotes.ProjectNotes)
					{
						if (ismaster)
						{
							ProjectNoteDalc.UpdateMasterNote(this.Master, n);
						}
						else
						{
							ProjectNoteDalc.UpdateProjectNote(this.project, n);
						}
					}
				}
			}
			this.Close();
		}

		/// <summary>
		/// Empties the pending add and remove lists so a caller reading them after close finds
		/// nothing; modifieddprojectnotes and projectnotes keep their current contents.
		/// </summary>
		private void btn_Cancel_Click(object sender, System.EventArgs e)
		{
			this.newprojectnotes.ProjectNotes.Clear();
			this.removedprojectnotes.ProjectNotes.Clear();
			this.Close();
		}

		private void treeView_Notes_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.treeView_Notes.SelectedNode == null)
				return;
			if (this.treeView_Notes.SelectedNode.Tag == null)
				return;
			ProjectNote n = this.treeView_Notes.SelectedNode.Tag as ProjectNote;
			ProjectNoteForm f = new ProjectNoteForm(n, this.CurrentAuthor);
			// A note edited and accepted several times is added to the modified list each time, so
			// OK sends one update per accepted edit.
			if (System.Windows.Forms.DialogResult.OK == f.ShowDialog() && f.notemodified)
			{
				this.modifieddprojectnotes.ProjectNotes.Add(n);
				this.ReloadTreeItems();
				_dirtyflag = true;
			}
		}

		private void treeView_Notes_NodeMouseClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
		{
			this.enableButtons();
		}
		/// <summary>
		/// New needs any selected node; Remove and Respond are only re-evaluated for note nodes, so
		/// selecting a group header leaves them as they were.
		/// </summary>
		private void enableButtons()
		{
			if (this.treeView_Notes.SelectedNode == null)
			{
				this.btn_new.Enabled = false;
				return;
			}
			else
			{
				this.btn_new.Enabled = true;
			}
			if (this.treeView_Notes.SelectedNode.Tag == null)
				return;
			ProjectNote n = this.treeView_Notes.SelectedNode.Tag as ProjectNote;
			// Remove is limited to notes by the current author that have no replies in the tree,
			// so a removal never drops child nodes.
			if (n.Author != this.CurrentAuthor || this.treeView_Notes.SelectedNode.Nodes.Count > 0)
			{
				this.btn_remove.Enabled = false;
			}
			else
			{
				this.btn_remove.Enabled = true;
			}
			if (n.ID == -1)
			{
				this.btn_respond.Enabled = false;
				return;
			}
			this.btn_respond.Enabled = true;
		}

		private void treeView_Notes_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			this.enableButtons();
		}
		
		#region Dispose of Components
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btn_Cancel = new System.Windows.Forms.Button();
			this.btn_ok = new System.Windows.Forms.Button();
			this.btn_remove = new System.Windows.Forms.Button();
			this.btn_respond = new System.Windows.Forms.Button();
			this.btn_new = new System.Windows.Forms.Button();
			this.btn_Expand = new System.Windows.Forms.Button();
			this.btn_Collapse = new System.Windows.Forms.Button();
			this.treeView_Notes = new System.Windows.Forms.TreeView();
			this.imageList_Main = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			//
			// btn_Cancel
			//
			this.btn_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btn_Cancel.Location = new System.Drawing.Point(597, 351);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new System.Drawing.Size(75, 23);
			this.btn_Cancel.TabIndex = 0;
			this.btn_Cancel.Text = "Cancel";
			this.btn_Cancel.UseVisualStyleBackColor = true;
			this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
			//
			// btn_ok
			//
			this.btn_ok.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btn_ok.Location = new System.Drawing.Point(516, 351);
			this.btn_ok.Name = "btn_ok";
			this.btn_ok.Size = new System.Drawing.Size(75, 23);
			this.btn_ok.TabIndex = 0;
			this.btn_ok.Text = "OK";
			this.btn_ok.UseVisualStyleBackColor = true;
			this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
			//
			// btn_remove
			//
			this.btn_remove.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.btn_remove.Enabled = false;
			this.btn_remove.Location = new System.Drawing.Point(12, 351);
			this.btn_remove.Name = "btn_remove";
			this.btn_remove.Size = new System.Drawing.Size(75, 23);
			this.btn_remove.TabIndex = 1;
			this.btn_remove.Text = "&Remove";
			this.btn_remove.UseVisualStyleBackColor = true;
			this.btn_remove.Click += new System.EventHandler(this.btn_remove_Click);
			//
			// btn_respond
			//
			this.btn_respond.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.btn_respond.Location = new System.Drawing.Point(93, 351);
			this.btn_respond.Name = "btn_respond";
			this.btn_respond.Size = new System.Drawing.Size(75, 23);
			this.btn_respond.TabIndex = 1;
			this.btn_respond.Text = "Respond To";
			this.btn_respond.UseVisualStyleBackColor = true;
			this.btn_respond.Click += new System.EventHandler(this.btn_respond_Click);
			//
			// btn_new
			//
			this.btn_new.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.btn_new.Location = new System.Drawing.Point(174, 351);
			this.btn_new.Name = "btn_new";
			this.btn_new.Size = new System.Drawing.Size(75, 23);
			this.btn_new.TabIndex = 1;
			this.btn_new.Text = "&New...";
			this.btn_new.UseVisualStyleBackColor = true;
			this.btn_new.Click += new System.EventHandler(this.btn_new_Click);
			//
			// btn_Expand
			//
			this.btn_Expand.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.btn_Expand.Location = new System.Drawing.Point(273, 351);
			this.btn_Expand.Name = "btn_Expand";
			this.btn_Expand.Size = new System.Drawing.Size(75, 23);
			this.btn_Expand.TabIndex = 1;
			this.btn_Expand.Text = "E&xpand All";
			this.btn_Expand.UseVisualStyleBackColor = true;
			this.btn_Expand.Click += new System.EventHandler(this.btn_Expand_Click);
			//
			// btn_Collapse
			//
			this.btn_Collapse.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.btn_Collapse.Location = new System.Drawing.Point(354, 351);
			this.btn_Collapse.Name = "btn_Collapse";
			this.btn_Collapse.Size = new System.Drawing.Size(75, 23);
			this.btn_Collapse.TabIndex = 1;
			this.btn_Collapse.Text = "Collapse All";
			this.btn_Collapse.UseVisualStyleBackColor = true;
			this.btn_Collapse.Click += new System.EventHandler(this.btn_Collapse_Click);
			//
			// treeView_Notes
			//
			this.treeView_Notes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
			this.treeView_Notes.Location = new System.Drawing.Point(0, 0);
			this.treeView_Notes.Name = "treeView_Notes";
			this.treeView_Notes.Size = new System.Drawing.Size(684, 345);
			this.treeView_Notes.TabIndex = 3;
			this.treeView_Notes.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_Notes_AfterSelect);
			this.treeView_Notes.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_Notes_NodeMouseClick);
			this.treeView_Notes.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.treeView_Notes_MouseDoubleClick);
			//
			// imageList_Main
			//
			this.imageList_Main.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList_Main.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList_Main.TransparentColor = System.Drawing.Color.Teal;
			//
			// ProjectNotesForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btn_Cancel;
			this.ClientSize = new System.Drawing.Size(684, 382);
			this.ControlBox = false;
			this.Controls.Add(this.treeView_Notes);
			this.Controls.Add(this.btn_Collapse);
			this.Controls.Add(this.btn_Expand);
			this.Controls.Add(this.btn_new);
			this.Controls.Add(this.btn_respond);
			this.Controls.Add(this.btn_remove);
			this.Controls.Add(this.btn_ok);
			this.Controls.Add(this.btn_Cancel);
			this.MinimumSize = new System.Drawing.Size(700, 421);
			this.Name = "ProjectNotesForm";
			this.ShowIcon = false;
			this.Text = "Project Notes";
			this.Load += new System.EventHandler(this.ProjectNotesForm_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
