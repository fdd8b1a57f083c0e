using System;
using System.Windows.Forms;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Dialog that shows the keynotes of a keynote file before they are imported. The user checks
	/// the keynotes to import, may move a section's keynotes to another section of the destination
	/// (section context menu), and chooses whether they replace the destination's keynotes of the
	/// same sections or are appended to them. The caller runs the import after an OK result.
	/// </summary>
	public class KeynotesImportForm : Form
	{
		KeynoteImportTree importTree;

		KeynotesTreeView keynotesTreeView;
		GroupBox groupBoxMode;
		RadioButton radioButtonAppend;
		RadioButton radioButtonReplace;
		Button buttonOK;
		Button buttonCancel;

		/// <summary>
		/// Creates the dialog.
		/// </summary>
		/// <param name="sourceKeynotes">The keynotes read from the file.</param>
		/// <param name="destinationKeynotes">The keynote set they are imported into.</param>
		public KeynotesImportForm( KeynoteSet sourceKeynotes, KeynoteSet destinationKeynotes )
		{
			InitializeComponent();

			this.importTree = new KeynoteImportTree( sourceKeynotes, destinationKeynotes );
			this.importTree.DisableInvalidSelections();
			this.keynotesTreeView.SetData( this.importTree );
		}

		/// <summary>
		/// Replace when the imported keynotes replace those of the same sections; Add when they are
		/// appended to them.
		/// </summary>
		public ImportMode ImportMode
		{
			get { return this.radioButtonReplace.Checked ? ImportMode.Replace : ImportMode.Add; }
		}

		/// <summary>
		/// The keynotes to import; only the selected ones are imported.
		/// </summary>
		public KeynoteSet Keynotes
		{
			get { return this.importTree.Keynotes; }
		}

		void buttonOK_Click( object sender, EventArgs e )
		{
			if ( Keynotes.GetSectionsHavingSelectedKeynotes().Length == 0 )
			{
				MessageBox.Show( this, "No keynotes are checked for import.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information );
				return;
			}

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		void InitializeComponent()
		{
			this.keynotesTreeView = new KeynotesTreeView();
			this.groupBoxMode = new GroupBox();
			this.radioButtonAppend = new RadioButton();
			this.radioButtonReplace = new RadioButton();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.groupBoxMode.SuspendLayout();
			this.SuspendLayout();
			// 
			// keynotesTreeView
			// 
			this.keynotesTreeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			// As in the keynotes window: every keynote shown, and a checked keynote checks its suffix and section.
			this.keynotesTreeView.CheckBoxes = true;
			this.keynotesTreeView.EnforceHierarchy = true;
			this.keynotesTreeView.CascadeKeys = Keys.Shift;
			this.keynotesTreeView.Filter = new KeynoteTreeNodeFilter { ShowAllSections = true, ShowMasterKeynotes = true, ShowUncheckedKeynotes = true };
			this.keynotesTreeView.Location = new System.Drawing.Point( 12, 12 );
			this.keynotesTreeView.Name = "keynotesTreeView";
			this.keynotesTreeView.Size = new System.Drawing.Size( 460, 330 );
			this.keynotesTreeView.TabIndex = 0;
			// 
			// groupBoxMode
			// 
			this.groupBoxMode.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBoxMode.Controls.Add( this.radioButtonAppend );
			this.groupBoxMode.Controls.Add( this.radioButtonReplace );
			this.groupBoxMode.Location = new System.Drawing.Point( 12, 348 );
			this.groupBoxMode.Name = "groupBoxMode";
			this.groupBoxMode.Size = new System.Drawing.Size( 460, 68 );
			this.groupBoxMode.TabIndex = 1;
			this.groupBoxMode.TabStop = false;
			this.groupBoxMode.Text = "Import mode";
			// 
			// radioButtonAppend
			// 
			this.radioButtonAppend.AutoSize = true;
			this.radioButtonAppend.Checked = true;
			this.radioButtonAppend.Location = new System.Drawing.Point( 10, 19 );
			this.radioButtonAppend.Name = "radioButtonAppend";
			this.radioButtonAppend.TabIndex = 0;
			this.radioButtonAppend.TabStop = true;
			this.radioButtonAppend.Text = "Append the checked keynotes to the existing keynotes of their sections";
			this.radioButtonAppend.UseVisualStyleBackColor = true;
			// 
			// radioButtonReplace
			// 
			this.radioButtonReplace.AutoSize = true;
			this.radioButtonReplace.Location = new System.Drawing.Point( 10, 42 );
			this.radioButtonReplace.Name = "radioButtonReplace";
			this.radioButtonReplace.TabIndex = 1;
			this.radioButtonReplace.Text = "Replace the existing keynotes of their sections with the checked keynotes";
			this.radioButtonReplace.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.Location = new System.Drawing.Point( 316, 426 );
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size( 75, 23 );
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "Import";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new EventHandler( this.buttonOK_Click );
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point( 397, 426 );
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size( 75, 23 );
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// KeynotesImportForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size( 484, 461 );
			this.Controls.Add( this.keynotesTreeView );
			this.Controls.Add( this.groupBoxMode );
			this.Controls.Add( this.buttonOK );
			this.Controls.Add( this.buttonCancel );
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size( 420, 300 );
			this.Name = "KeynotesImportForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Import Keynotes";
			this.groupBoxMode.ResumeLayout( false );
			this.groupBoxMode.PerformLayout();
			this.ResumeLayout( false );
		}
	}
}
