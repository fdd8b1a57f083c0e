/*
 * Shows sections in a grid with a check box, number and title column. Each row's Tag holds its
 * Section, so checks can be set and read back by id without a separate lookup. SetSections
 * rebuilds the rows, SetCheckedSections overwrites every row's check, and GetCheckedSections
 * collects the Tags of the checked rows. Check box edits are committed as soon as the cell turns
 * dirty.
 */
using System;
using System.Windows.Forms;

namespace Belmebex.Especs
{
	/// <summary>
	/// Dialog listing sections in a grid with a check box per row, for choosing some of them.
	/// Call <see cref="SetSections"/> first, then optionally <see cref="SetCheckedSections"/>;
	/// rows start unchecked.
	/// </summary>
	public class SectionSelectionGridForm : Form
	{
		private System.ComponentModel.IContainer components = null;
		private DataGridView dataGridViewSections;
		private DataGridViewCheckBoxColumn columnChecked;
		private DataGridViewTextBoxColumn columnNumber;
		private DataGridViewTextBoxColumn columnTitle;
		private Button buttonOK;
		private Button buttonCancel;

		public SectionSelectionGridForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Fills the grid with one unchecked row per section, in the collection's order.
		/// </summary>
		public void SetSections(SectionCollection sections)
		{
			// Clearing first means a second call replaces the rows instead of appending to them.
			dataGridViewSections.Rows.Clear();
			foreach (Section section in sections)
			{
				// Rows.Add returns the new row's index; the three values fill the columns in
				// order: check, number, title.
				int index = dataGridViewSections.Rows.Add(false, section.GetDisplayNumber(), section.GetShortTitle());
				dataGridViewSections.Rows[index].Tag = section;
			}
		}

		/// <summary>
		/// Checks exactly the rows whose section id is in the given collection.
		/// </summary>
		public void SetCheckedSections(SectionCollection sections)
		{
			foreach (DataGridViewRow row in dataGridViewSections.Rows)
			{
				// Every row is overwritten, so rows whose id is absent become unchecked; matching
				// by id also works when the collection holds other Section objects with the same
				// id.
				row.Cells[columnChecked.Index].Value = sections.ContainsSection(((Section)row.Tag).Id);
			}
		}

		/// <summary>
		/// Gets the sections of the checked rows.
		/// </summary>
		public SectionCollection GetCheckedSections()
		{
			SectionCollection sections = new SectionCollection();
			foreach (DataGridViewRow row in dataGridViewSections.Rows)
			{
				// A null or non-boolean cell value is not equal to true, so such a row counts as
				// unchecked.
				if (true.Equals(row.Cells[columnChecked.Index].Value))
				{
					sections.Add((Section)row.Tag);
				}
			}
			return sections;
		}

		private void dataGridViewSections_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// A check box edit is committed at once, so the value is read correctly even when the
			// dialog closes while the cell is still being edited.
			if (dataGridViewSections.IsCurrentCellDirty)
			{
				dataGridViewSections.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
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
			this.dataGridViewSections = new System.Windows.Forms.DataGridView();
			this.columnChecked = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.columnNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnTitle = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewSections)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridViewSections
			// 
			this.dataGridViewSections.AllowUserToAddRows = false;
			this.dataGridViewSections.AllowUserToDeleteRows = false;
			this.dataGridViewSections.AllowUserToResizeRows = false;
			this.dataGridViewSections.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridViewSections.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.columnChecked,
			this.columnNumber,
			this.columnTitle});
			this.dataGridViewSections.Location = new System.Drawing.Point(12, 12);
			this.dataGridViewSections.Name = "dataGridViewSections";
			this.dataGridViewSections.RowHeadersVisible = false;
			this.dataGridViewSections.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewSections.Size = new System.Drawing.Size(460, 300);
			this.dataGridViewSections.TabIndex = 0;
			this.dataGridViewSections.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewSections_CurrentCellDirtyStateChanged);
			// 
			// columnChecked
			// 
			this.columnChecked.HeaderText = "";
			this.columnChecked.Name = "columnChecked";
			this.columnChecked.Width = 30;
			// 
			// columnNumber
			// 
			this.columnNumber.HeaderText = "Number";
			this.columnNumber.Name = "columnNumber";
			this.columnNumber.ReadOnly = true;
			// 
			// columnTitle
			// 
			this.columnTitle.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.columnTitle.HeaderText = "Title";
			this.columnTitle.Name = "columnTitle";
			this.columnTitle.ReadOnly = true;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(316, 318);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(397, 318);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// SectionSelectionGridForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(484, 353);
			this.Controls.Add(this.dataGridViewSections);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 200);
			this.Name = "SectionSelectionGridForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Sections";
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewSections)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
