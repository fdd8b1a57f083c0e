/*
 * Collects section files, picked through an open-file dialog, into a checked list. Files whose
 * name gives no section number are reported and skipped, and files whose id is already listed are
 * dropped. Each entry whose id is in ExistingSections is labelled as a replacement. The Import
 * button closes with OK through its DialogResult, and SelectedSections is then built from the
 * checked entries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Belmebex.Especs
{
	/// <summary>
	/// Dialog for choosing section files to import. Each file becomes a <see cref="FileSection"/>
	/// whose number comes from the file name; a section whose id is already among
	/// <see cref="ExistingSections"/> is marked as replacing it. After OK the caller imports
	/// <see cref="SelectedSections"/>, e.g. through an <see cref="IEspecsSectionImporter"/>.
	/// </summary>
	public class SectionImportForm : Form
	{
		private System.ComponentModel.IContainer components = null;
		private Label labelSections;
		private CheckedListBox checkedListBoxSections;
		private Button buttonAddFiles;
		private Button buttonOK;
		private Button buttonCancel;

		public SectionImportForm()
		{
			InitializeComponent();
			// Created here so the Format handler can query it even when a subclass adds no
			// sections.
			ExistingSections = new SectionCollection();
		}

		/// <summary>
		/// Gets the sections already in the target; subclasses fill it.
		/// </summary>
		protected SectionCollection ExistingSections { get; private set; }

		/// <summary>
		/// Gets the checked sections, in list order.
		/// </summary>
		public SectionCollection SelectedSections
		{
			get
			{
				// A new collection is built on every get, so later checks in the list are not seen
				// by a collection read earlier.
				SectionCollection sections = new SectionCollection();
				foreach (FileSection section in checkedListBoxSections.CheckedItems)
				{
					sections.Add(section);
				}
				return sections;
			}
		}

		private void buttonAddFiles_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Title = "Select section files";
				dialog.Multiselect = true;
				if (dialog.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}

				List<string> rejected = new List<string>();
				// Duplicates are caught by id, not by path: when two picked files give the same
				// id, only the first is added, and the second is neither listed nor reported.
				foreach (string path in dialog.FileNames)
				{
					FileSection section = new FileSection(path);
					// A file name without a section number gives id -1 and cannot be imported.
					if (section.Id == -1)
					{
						rejected.Add(section.FileName);
					}
					else if (!IsListed(section.Id))
					{
						// New entries start checked, so every added file is imported unless the
						// user unchecks it.
						checkedListBoxSections.Items.Add(section, true);
					}
				}

				if (rejected.Count > 0)
				{
					// Rejected names are shown one per line; the accepted files remain in the
					// list.
					MessageBox.Show(this, "These file names hold no section number and were not added:\n" + string.Join("\n", rejected),
						this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// Linear scan over every listed entry, compared by id only.
		/// </summary>
		private bool IsListed(long sectionId)
		{
			foreach (FileSection listed in checkedListBoxSections.Items)
			{
				if (listed.Id == sectionId)
				{
					return true;
				}
			}
			return false;
		}

		private void checkedListBoxSections_Format(object sender, ListControlConvertEventArgs e)
		{
			FileSection section = (FileSection)e.ListItem;
			// Only the shown text changes; the item stays a FileSection, so SelectedSections still
			// gets the section objects.
			e.Value = ExistingSections.ContainsSection(section.Id)
				? section.GetTitle() + " (replaces the existing section)"
				: section.GetTitle();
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
			this.labelSections = new System.Windows.Forms.Label();
			this.checkedListBoxSections = new System.Windows.Forms.CheckedListBox();
			this.buttonAddFiles = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelSections
			// 
			this.labelSections.AutoSize = true;
			this.labelSections.Location = new System.Drawing.Point(12, 9);
			this.labelSections.Name = "labelSections";
			this.labelSections.Size = new System.Drawing.Size(120, 13);
			this.labelSections.TabIndex = 0;
			this.labelSections.Text = "Sections to import:";
			// 
			// checkedListBoxSections
			// 
			this.checkedListBoxSections.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.checkedListBoxSections.CheckOnClick = true;
			this.checkedListBoxSections.FormattingEnabled = true;
			this.checkedListBoxSections.IntegralHeight = false;
			this.checkedListBoxSections.Location = new System.Drawing.Point(12, 25);
			this.checkedListBoxSections.Name = "checkedListBoxSections";
			this.checkedListBoxSections.Size = new System.Drawing.Size(410, 220);
			this.checkedListBoxSections.TabIndex = 1;
			this.checkedListBoxSections.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.checkedListBoxSections_Format);
			// 
			// buttonAddFiles
			// 
			this.buttonAddFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonAddFiles.Location = new System.Drawing.Point(12, 251);
			this.buttonAddFiles.Name = "buttonAddFiles";
			this.buttonAddFiles.Size = new System.Drawing.Size(90, 23);
			this.buttonAddFiles.TabIndex = 2;
			this.buttonAddFiles.Text = "&Add Files...";
			this.buttonAddFiles.UseVisualStyleBackColor = true;
			this.buttonAddFiles.Click += new System.EventHandler(this.buttonAddFiles_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(266, 251);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "Import";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(347, 251);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// SectionImportForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(434, 286);
			this.Controls.Add(this.labelSections);
			this.Controls.Add(this.checkedListBoxSections);
			this.Controls.Add(this.buttonAddFiles);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(350, 200);
			this.Name = "SectionImportForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Import Sections";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
