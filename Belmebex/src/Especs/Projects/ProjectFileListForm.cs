/*
 * Lets the user pick which project files to open. OnLoad titles the dialog from CurrentProject and
 * lists every entry of FileList unchecked, and the Open handler trims that same list in place
 * before closing with OK. Cancel closes through the button's DialogResult without touching
 * FileList, so the caller should read the list only after OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Belmebex.Especs.Projects
{
	/// <summary>
	/// Dialog listing project files with a check box each. Set <see cref="FileList"/> and
	/// <see cref="CurrentProject"/> before showing it; OK removes the unchecked files from that
	/// list, so the caller opens only the checked ones.
	/// </summary>
	public class ProjectFileListForm : Form
	{
		private System.ComponentModel.IContainer components = null;
		private Label labelFiles;
		private CheckedListBox checkedListBoxFiles;
		private Button buttonOK;
		private Button buttonCancel;

		public ProjectFileListForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets or sets the files to list; after OK, only the files the user checked remain in it.
		/// </summary>
		public List<ProjectFile> FileList { get; set; }

		/// <summary>
		/// Gets or sets the project the files belong to; its name is shown in the title.
		/// </summary>
		public Project CurrentProject { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			if (CurrentProject != null)
			{
				this.Text = "Project Files - " + CurrentProject.GetName();
			}

			checkedListBoxFiles.Items.Clear();
			// FileList must be set before the form loads; a null list makes this foreach throw.
			foreach (ProjectFile file in FileList)
			{
				// The items are the ProjectFile objects themselves, so the OK handler can match
				// CheckedItems against FileList entries directly.
				checkedListBoxFiles.Items.Add(file, false);
			}

			base.OnLoad(e);
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Example: with files A, B and C and only B checked, A and C are removed and FileList
			// holds just B; with nothing checked the list ends up empty but the result is still
			// OK.
			FileList.RemoveAll(file => !checkedListBoxFiles.CheckedItems.Contains(file));

			DialogResult = DialogResult.OK;
			Close();
		}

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
			this.labelFiles = new System.Windows.Forms.Label();
			this.checkedListBoxFiles = new System.Windows.Forms.CheckedListBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelFiles
			// 
			this.labelFiles.AutoSize = true;
			this.labelFiles.Location = new System.Drawing.Point(12, 9);
			this.labelFiles.Name = "labelFiles";
			this.labelFiles.Size = new System.Drawing.Size(100, 13);
			this.labelFiles.TabIndex = 0;
			this.labelFiles.Text = "Check the files to open:";
			// 
			// checkedListBoxFiles
			// 
			this.checkedListBoxFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.checkedListBoxFiles.CheckOnClick = true;
			this.checkedListBoxFiles.FormattingEnabled = true;
			this.checkedListBoxFiles.IntegralHeight = false;
			this.checkedListBoxFiles.Location = new System.Drawing.Point(12, 25);
			this.checkedListBoxFiles.Name = "checkedListBoxFiles";
			this.checkedListBoxFiles.Size = new System.Drawing.Size(360, 200);
			this.checkedListBoxFiles.TabIndex = 1;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.Location = new System.Drawing.Point(216, 231);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "Open";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(297, 231);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// ProjectFileListForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(384, 266);
			this.Controls.Add(this.labelFiles);
			this.Controls.Add(this.checkedListBoxFiles);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 200);
			this.Name = "ProjectFileListForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Project Files";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
