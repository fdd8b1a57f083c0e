using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Belmebex.Base.Controls;
using Belmebex.Especs;
using Belmebex.ErrorHandling;

namespace Belmebex.Integration.Bindings
{
	/// <summary>
	/// Grid with one row per imported binding base document id, each mapped to a target base
	/// document or "(None)" through a combo box column.
	/// </summary>
	public class ImportedBindingBaseDocSelectorGridView : PersistentDataGridView
	{
		#region Fields

		private const string ColumnName_BindingBaseDocID = "Binding Base Document ID";
		private const string ColumnName_TargetBaseDocument = "Target Base Document";

		#endregion

		#region Constructor

		public ImportedBindingBaseDocSelectorGridView()
		{
			this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.AllowUserToAddRows = false;
			this.AllowUserToResizeRows = false;
			this.AllowUserToDeleteRows = false;
			this.RowHeadersVisible = false;
			this.EditMode = DataGridViewEditMode.EditOnEnter;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds both columns and then one row per id. Calling it again adds a second pair of
		/// columns.
		/// </summary>
		public void SetBaseDocumentIDs(MasterFormat masterFormat, IEnumerable<int> baseDocIDs)
		{
			//set up column for binding base document ID (binding number)
			DataGridViewTextBoxColumn bindingIDColumn = new DataGridViewTextBoxColumn();
			bindingIDColumn.Name = ImportedBindingBaseDocSelectorGridView.ColumnName_BindingBaseDocID;
			bindingIDColumn.ReadOnly = true;
			this.Columns.Add(bindingIDColumn);
			//set up column for base document selection
			DataGridViewComboBoxColumn baseDocumentSelectorColumn = new BaseDocumentComboBoxColumn(masterFormat, true);
			baseDocumentSelectorColumn.Name = ImportedBindingBaseDocSelectorGridView.ColumnName_TargetBaseDocument;
			this.Columns.Add(baseDocumentSelectorColumn);
			//fit to screen after new columns are added
			this.FitColumns();
			//populate rows with provided values
			foreach (int bdId in baseDocIDs)
			{
				// "(None)" is used when the id has no base document or its name is not among the
				// combo items, since a combo cell value outside its items raises a DataGridView
				// data error.
				string bdName = "(None)";
				//if the base doc exists, populate cell with its name if it is in the list; otherwise populate it with "(None)"
				if (BaseDocuments.DoesBaseDocumentExist(bdId))
				{
					bdName = BaseDocuments.GetBaseDocument(bdId).GetName();
					if (!baseDocumentSelectorColumn.Items.Contains(bdName))
					{
						bdName = "(None)";
					}
				}
				this.Rows.Add(new object[] { bdId, bdName });
			}
		}

		protected override void OnCellClick(DataGridViewCellEventArgs e)
		{
			//open the drop-down and engage edit mode on a single click of the combo box cell
			if (e.ColumnIndex == this.Columns[ColumnName_TargetBaseDocument].Index && e.RowIndex >= 0 && e.RowIndex <= this.Rows.Count)
			{
				this.CurrentCell = this[e.ColumnIndex, e.RowIndex];
				this.BeginEdit(false);
				ComboBox cb = this.EditingControl as ComboBox;
				if (cb != null)
				{
					cb.DroppedDown = true;
				}
			}
			base.OnCellContentClick(e);
		}

		protected override void OnCellValidating(DataGridViewCellValidatingEventArgs e)
		{
			//if the this column was not updated or if the row is not valid, just proceed
			if (e.RowIndex < 0 || e.ColumnIndex != Columns[ColumnName_TargetBaseDocument].Index)
			{
				base.OnCellValidating(e);
				return;
			}
			//otherwise, we want to perform some validation
			//get the new value, the ID of the base doc we are editing, and a list of existing target base document values
			string newValue = e.FormattedValue.ToString();
			int bindingBaseDocID = Convert.ToInt32(this.Rows[e.RowIndex].Cells[ColumnName_BindingBaseDocID].Value);
			//check the new value against the existing values; throw an error if this target base doc is already targeted; do not alert for more than one selecting (None)
			foreach (DataGridViewRow row in this.Rows)
			{
				string targetBindingBaseDocValue = row.Cells[ColumnName_TargetBaseDocument].Value.ToString();
				int targetBindingBaseDocID = Convert.ToInt32(row.Cells[ColumnName_BindingBaseDocID].Value);
				// "(None)" is exempt, so many rows may stay unmapped; any other name may be the
				// target of only one row. Names are compared exactly, including case.
				if (row.Index != e.RowIndex && targetBindingBaseDocValue != "(None)" && targetBindingBaseDocValue == newValue)
				{
					ErrorReporter.ShowMessage(string.Format("Base document ID {0} is already targeting base document {1}; please choose a different base document for base document ID {2}.",
						targetBindingBaseDocID, newValue, bindingBaseDocID), MessageBoxIcon.Exclamation);
					// Cancelling keeps the user in the cell until a target no other row uses is
					// chosen.
					e.Cancel = true;
					break;
				}
			}
			//proceed if the validation succeeded
			if (!e.Cancel)
			{
				base.OnCellValidating(e);
			}
		}

		protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
		{
			//when the editing control is going to be the combo box, configure the selectedindexchanged event
			ComboBox cb = e.Control as ComboBox;
			if (cb != null)
			{
				// The grid reuses editing controls across cells, so the handler is removed before
				// it is added to keep it from firing twice.
				cb.SelectedIndexChanged -= combo_SelectedIndexChanged;
				cb.SelectedIndexChanged += combo_SelectedIndexChanged;
			}
			base.OnEditingControlShowing(e);
		}

		private void combo_SelectedIndexChanged(object sender, EventArgs e)
		{
			//in combination with a referenced BLL event, this makes the selection of a new value save correctly;
			//without it, the user has to change selection then change it back to something else besides the newly
			//selected value (kind of weird)
			this.NotifyCurrentCellDirty(true);
			this.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		/// <summary>
		/// Maps each binding id to the target base document id, or -1 for "(None)". The target is
		/// looked up by its display name.
		/// </summary>
		public Dictionary<int, int> GetBaseDocumentAssociations()
		{
			Dictionary<int, int> assoc = new Dictionary<int, int>();
			foreach (DataGridViewRow row in this.Rows)
			{
				int bindingBaseDocID = Convert.ToInt32(row.Cells[ColumnName_BindingBaseDocID].Value);
				int targetBaseDocID = -1;
				string targetBaseDoc = Convert.ToString(row.Cells[ColumnName_TargetBaseDocument].Value);
				if (targetBaseDoc != "(None)")
				{
					targetBaseDocID = BaseDocuments.GetBaseDocument(targetBaseDoc).Id;
				}
				// Assigning by indexer means a repeated binding id keeps the last row's target
				// instead of throwing.
				assoc[bindingBaseDocID] = targetBaseDocID;
			}
			return assoc;
		}

		#endregion
	}
}
