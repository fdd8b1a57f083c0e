/*
 * The dialog fills its list with the server's base documents, preselects the one passed in, and
 * keeps OK enabled only while an item is selected. A choice is made either by OK, whose
 * DialogResult closes the form, or by double-clicking an item. SelectedLibrary reads the list only
 * after an OK result, so a cancelled dialog yields null.
 */
using System;
using System.Windows.Forms;

namespace Belmebex.Especs
{
	/// <summary>
	/// Dialog that lists the base documents (document masters) on the server and lets the user
	/// choose one.
	/// </summary>
	public class BaseDocumentSelectionForm : Form
	{
		private System.ComponentModel.IContainer components = null;
		private Label labelBaseDocuments;
		private BaseDocumentListBox listBoxBaseDocuments;
		private Button buttonOK;
		private Button buttonCancel;

		public BaseDocumentSelectionForm()
			: this(null)
		{
		}

		/// <summary>
		/// Opens the dialog with the given base document selected; null selects none.
		/// </summary>
		public BaseDocumentSelectionForm(BaseDocument selected)
		{
			InitializeComponent();

			// The list is filled first so that the selection below has items to match against.
			listBoxBaseDocuments.Populate();
			// The list holds the cached documents, so a document from BaseDocuments is found by
			// reference; any other object leaves nothing selected.
			listBoxBaseDocuments.SelectedBaseDocument = selected;
			// Sets OK's starting state, since with nothing selected no SelectedIndexChanged runs
			// to disable it.
			EnableControls();
		}

		/// <summary>
		/// Gets the chosen base document, or null when the dialog was cancelled or nothing was
		/// chosen.
		/// </summary>
		public BaseDocument SelectedLibrary
		{
			get
			{
				// Cancel and Escape set DialogResult to Cancel, so any selection left in the list
				// is ignored then.
				if (DialogResult != DialogResult.OK)
				{
					return null;
				}
				return listBoxBaseDocuments.SelectedBaseDocument;
			}
		}

		private void EnableControls()
		{
			buttonOK.Enabled = listBoxBaseDocuments.SelectedBaseDocument != null;
		}

		private void listBoxBaseDocuments_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableControls();
		}

		private void listBoxBaseDocuments_DoubleClick(object sender, EventArgs e)
		{
			// Only a double-click on an item chooses it; one below the last item does nothing.
			if (listBoxBaseDocuments.IndexFromPoint(listBoxBaseDocuments.PointToClient(Cursor.Position)) != ListBox.NoMatches)
			{
				// Setting OK here is what lets SelectedLibrary return the item once the form has
				// closed.
				DialogResult = DialogResult.OK;
				Close();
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
			this.labelBaseDocuments = new System.Windows.Forms.Label();
			this.listBoxBaseDocuments = new Belmebex.Especs.BaseDocumentListBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelBaseDocuments
			// 
			this.labelBaseDocuments.AutoSize = true;
			this.labelBaseDocuments.Location = new System.Drawing.Point(12, 9);
			this.labelBaseDocuments.Name = "labelBaseDocuments";
			this.labelBaseDocuments.Size = new System.Drawing.Size(100, 13);
			this.labelBaseDocuments.TabIndex = 0;
			this.labelBaseDocuments.Text = "Document masters:";
			// 
			// listBoxBaseDocuments
			// 
			this.listBoxBaseDocuments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.listBoxBaseDocuments.IntegralHeight = false;
			this.listBoxBaseDocuments.Location = new System.Drawing.Point(12, 25);
			this.listBoxBaseDocuments.Name = "listBoxBaseDocuments";
			this.listBoxBaseDocuments.Size = new System.Drawing.Size(290, 200);
			this.listBoxBaseDocuments.TabIndex = 1;
			this.listBoxBaseDocuments.SelectedIndexChanged += new System.EventHandler(this.listBoxBaseDocuments_SelectedIndexChanged);
			this.listBoxBaseDocuments.DoubleClick += new System.EventHandler(this.listBoxBaseDocuments_DoubleClick);
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(146, 231);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(227, 231);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// BaseDocumentSelectionForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(314, 266);
			this.Controls.Add(this.labelBaseDocuments);
			this.Controls.Add(this.listBoxBaseDocuments);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(250, 200);
			this.Name = "BaseDocumentSelectionForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Document Master";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
