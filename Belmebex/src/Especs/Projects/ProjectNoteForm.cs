using System;
using System.Windows.Forms;

namespace Belmebex.Especs.Projects
{
	/// <summary>
	/// Dialog for writing one note of <see cref="ProjectNotesForm"/> (summary and message), or for
	/// reading and editing an existing one. Only the note's author may change an existing note;
	/// for anyone else the text is read-only.
	/// </summary>
	public class ProjectNoteForm : Form
	{
		private System.ComponentModel.IContainer components = null;
		private Label labelSection;
		private TextBox textBoxSection;
		private Label labelSummary;
		private TextBox textBoxSummary;
		private Label labelMessage;
		private TextBox textBoxMessage;
		private Button buttonOK;
		private Button buttonCancel;

		/// <summary>
		/// The note being edited; null when writing a new note.
		/// </summary>
		private ProjectNote note;

		/// <summary>
		/// Opens the dialog for writing a new note.
		/// </summary>
		public ProjectNoteForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Opens the dialog on an existing note. The note is changed in place when the user
		/// presses OK after changing its text.
		/// </summary>
		/// <param name="note">The note to show.</param>
		/// <param name="author">The current user; if this is not the note's author the note is
		/// shown read-only.</param>
		public ProjectNoteForm(ProjectNote note, string author)
			: this()
		{
			this.note = note;
			this.Text = "Project Note - " + note.Author;
			textBoxSection.Text = note.SectionNumber;
			textBoxSummary.Text = note.Summary;
			textBoxMessage.Text = note.MessageBody;

			bool canEdit = note.Author == author;
			textBoxSummary.ReadOnly = !canEdit;
			textBoxMessage.ReadOnly = !canEdit;
		}

		/// <summary>
		/// Gets whether OK changed the existing note's summary or message.
		/// </summary>
		public bool notemodified { get; private set; }

		/// <summary>
		/// Sets the section the new note belongs to, e.g. a section title or "GENERAL NOTE".
		/// </summary>
		public void SetSectionTitle(string title)
		{
			textBoxSection.Text = title;
		}

		/// <summary>
		/// Returns a new, unsaved note holding the section, summary and message entered. The caller
		/// sets its date, parent and author.
		/// </summary>
		public ProjectNote GetNewNote()
		{
			ProjectNote newNote = new ProjectNote();
			newNote.SectionNumber = textBoxSection.Text;
			newNote.Summary = textBoxSummary.Text;
			newNote.MessageBody = textBoxMessage.Text;
			return newNote;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (note != null && (note.Summary != textBoxSummary.Text || note.MessageBody != textBoxMessage.Text))
			{
				note.Summary = textBoxSummary.Text;
				note.MessageBody = textBoxMessage.Text;
				notemodified = true;
			}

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
			this.labelSection = new System.Windows.Forms.Label();
			this.textBoxSection = new System.Windows.Forms.TextBox();
			this.labelSummary = new System.Windows.Forms.Label();
			this.textBoxSummary = new System.Windows.Forms.TextBox();
			this.labelMessage = new System.Windows.Forms.Label();
			this.textBoxMessage = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelSection
			// 
			this.labelSection.AutoSize = true;
			this.labelSection.Location = new System.Drawing.Point(12, 15);
			this.labelSection.Name = "labelSection";
			this.labelSection.Size = new System.Drawing.Size(46, 13);
			this.labelSection.TabIndex = 0;
			this.labelSection.Text = "Section:";
			// 
			// textBoxSection
			// 
			this.textBoxSection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxSection.Location = new System.Drawing.Point(80, 12);
			this.textBoxSection.Name = "textBoxSection";
			this.textBoxSection.ReadOnly = true;
			this.textBoxSection.Size = new System.Drawing.Size(392, 20);
			this.textBoxSection.TabIndex = 1;
			this.textBoxSection.TabStop = false;
			// 
			// labelSummary
			// 
			this.labelSummary.AutoSize = true;
			this.labelSummary.Location = new System.Drawing.Point(12, 41);
			this.labelSummary.Name = "labelSummary";
			this.labelSummary.Size = new System.Drawing.Size(53, 13);
			this.labelSummary.TabIndex = 2;
			this.labelSummary.Text = "&Summary:";
			// 
			// textBoxSummary
			// 
			this.textBoxSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxSummary.Location = new System.Drawing.Point(80, 38);
			this.textBoxSummary.Name = "textBoxSummary";
			this.textBoxSummary.Size = new System.Drawing.Size(392, 20);
			this.textBoxSummary.TabIndex = 3;
			// 
			// labelMessage
			// 
			this.labelMessage.AutoSize = true;
			this.labelMessage.Location = new System.Drawing.Point(12, 67);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(53, 13);
			this.labelMessage.TabIndex = 4;
			this.labelMessage.Text = "&Message:";
			// 
			// textBoxMessage
			// 
			this.textBoxMessage.AcceptsReturn = true;
			this.textBoxMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxMessage.Location = new System.Drawing.Point(80, 64);
			this.textBoxMessage.Multiline = true;
			this.textBoxMessage.Name = "textBoxMessage";
			this.textBoxMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxMessage.Size = new System.Drawing.Size(392, 180);
			this.textBoxMessage.TabIndex = 5;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.Location = new System.Drawing.Point(316, 250);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 6;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(397, 250);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// ProjectNoteForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(484, 285);
			this.Controls.Add(this.labelSection);
			this.Controls.Add(this.textBoxSection);
			this.Controls.Add(this.labelSummary);
			this.Controls.Add(this.textBoxSummary);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.textBoxMessage);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(350, 250);
			this.Name = "ProjectNoteForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Project Note";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
