/*
 * Lets the user create keynotes in a KeynoteSet through an embedded edit control, which the
 * constructors seed with a section, suffix, modifier and value. Create reads those fields back,
 * adds a new keynote to the set, and then either resets the control for another entry or closes.
 * The keep-open choice is loaded from and saved to settings only when the caller allows keep-open;
 * otherwise the checkbox is hidden. On closing, the dialog result becomes OK if anything was
 * added.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Belmebex.Base.Forms;
using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
	public class KeynoteNewForm : PersistentForm
	{
		#region Private data

		private Keynote keynote;
		/// <summary>
		/// Set by the first successful add and never cleared, so FormClosed reports OK even if the
		/// user later closes or cancels.
		/// </summary>
		private bool keynoteAdded;
		private KeynotesNewFormSettings settings;
		private KeynoteSet keynoteSet;
		/// <summary>
		/// Defaults to -1 through the shorter constructors and is passed unchanged to every keynote
		/// this form creates.
		/// </summary>
		private int tagId;

		#endregion

		public KeynoteNewForm(KeynoteSet keynotes, long sectionId, string suffix,
			int suffixModifier, bool allowKeepOpen)
			: this(keynotes, sectionId, suffix, suffixModifier, string.Empty, -1, allowKeepOpen)
		{
		}

		public KeynoteNewForm(KeynoteSet keynotes, long sectionId, string suffix,
			int suffixModifier, string value, bool allowKeepOpen)
			: this(keynotes, sectionId, suffix, suffixModifier, value, -1, allowKeepOpen)
		{
		}

		public KeynoteNewForm(KeynoteSet keynotes, long sectionId, string suffix,
			int suffixModifier, string value, int tagId, bool allowKeepOpen)
		{
			InitializeComponent();

			this.keynote = null;
			this.tagId = tagId;
			keynoteAdded = false;

			this.keynoteSet = keynotes;
			keynoteEditControl.KeynoteSet = keynotes;
			keynoteEditControl.SectionId = sectionId;
			// Only the annotation section ID (-2) gives an annotation keynote; any other ID gives
			// a section keynote.
			keynoteEditControl.KeynoteType = (sectionId == Keynote.AnnotationSectionID) ?
				KeynoteType.AnnotationKeynote : KeynoteType.SectionKeynote;
			keynoteEditControl.Suffix = suffix;
			keynoteEditControl.SuffixModifier = suffixModifier;
			keynoteEditControl.Value = value;

			// When keep-open is not allowed, the hidden checkbox makes AddKeynote close after one
			// add, and FormClosed skips saving settings.
			if (allowKeepOpen)
			{
				LoadSettings();
			}
			else
			{
				checkBoxKeepOpen.Visible = false;
			}
		}

		#region Public properties

		public Keynote Keynote
		{
			get { return keynote; }
		}

		#endregion

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Escape)
			{
				// Setting DialogResult on a modal form closes it, and returning true consumes the
				// key.
				DialogResult = DialogResult.Cancel;
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		private void LoadSettings()
		{
			settings = new KeynotesNewFormSettings();
			checkBoxKeepOpen.Checked = settings.KeepOpen;
		}

		#region Event handlers

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			// Holds only the most recent keynote; with keep-open, earlier ones are reachable only
			// through the set.
			this.keynote = AddKeynote();
		}

		/// <summary>
		/// Creates the new Keynote, then either starts a new entry or closes the form.
		/// The result is returned even though the new Keynote is stored locally, too.
		/// </summary>
		private Keynote AddKeynote()
		{
			long id = keynoteEditControl.SectionId;
			string suffix = keynoteEditControl.Suffix;
			int modifier = keynoteEditControl.SuffixModifier;
			string value = keynoteEditControl.Value;

			// New keynotes start selected and take their origin from the set.
			Keynote newKeynote = keynoteSet.AddNewKeynote(
				id, suffix, modifier, value, true, tagId, keynoteSet.NewKeynoteOrigin);
			keynoteAdded = true;

			// See if we need to close the form.
			if (checkBoxKeepOpen.Visible && checkBoxKeepOpen.Checked)
			{
				keynoteEditControl.StartNew();
			}
			else
			{
				// The key is now the added keynote's own, so a validation on closing (Mono validates
				// a modal form as it closes) does not find it taken.
				keynoteEditControl.RememberCurrentKey();
				Close();
			}
			return newKeynote;
		}
		
		private void buttonClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void KeynoteNewForm_Shown(object sender, EventArgs e)
		{
			if (Owner != null)
			{
				Owner.Refresh();
			}
			// Refreshing the owner first redraws it before focus moves to the value field.
			keynoteEditControl.SelectValue();
		}

		private void KeynoteNewForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (checkBoxKeepOpen.Visible)
			{
				SaveSettings();
			}

			if (keynoteAdded)
			{
				// Overrides the Cancel result from the Close button or Escape once at least one
				// keynote exists.
				DialogResult = DialogResult.OK;
			}
		}
		private void SaveSettings()
		{
			settings.Save();
		}

		private void checkBoxKeepOpen_CheckedChanged(object sender, EventArgs e)
		{
			// Records the choice immediately; it is written out only by SaveSettings at close.
			settings.KeepOpen = checkBoxKeepOpen.Checked;
		}

		#endregion

		#region Component designer generated code

		private IContainer components = null;
		private Button buttonClose;
		private KeynoteEditControl keynoteEditControl;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.CheckBox checkBoxKeepOpen;
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KeynoteNewForm));
			this.buttonClose = new System.Windows.Forms.Button();
			this.keynoteEditControl = new Belmebex.Integration.Keynotes.KeynoteEditControl();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.checkBoxKeepOpen = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.CausesValidation = false;
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(328, 73);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 23);
			this.buttonClose.TabIndex = 2;
			this.buttonClose.TabStop = false;
			this.buttonClose.Text = "C&lose";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// keynoteEditControl
			// 
			this.keynoteEditControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.keynoteEditControl.KeynoteSet = null;
			this.keynoteEditControl.Location = new System.Drawing.Point(12, 12);
			this.keynoteEditControl.Name = "keynoteEditControl";
			this.keynoteEditControl.SectionId = ((long)(-1));
			this.keynoteEditControl.Size = new System.Drawing.Size(395, 54);
			this.keynoteEditControl.Suffix = "";
			this.keynoteEditControl.SuffixModifier = 0;
			this.keynoteEditControl.TabIndex = 0;
			this.keynoteEditControl.Value = "";
			// 
			// buttonAdd
			// 
			this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonAdd.Location = new System.Drawing.Point(247, 73);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(75, 23);
			this.buttonAdd.TabIndex = 1;
			this.buttonAdd.TabStop = false;
			this.buttonAdd.Text = "&Create";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// checkBoxKeepOpen
			// 
			this.checkBoxKeepOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.checkBoxKeepOpen.AutoSize = true;
			this.checkBoxKeepOpen.CausesValidation = false;
			this.checkBoxKeepOpen.Location = new System.Drawing.Point(163, 77);
			this.checkBoxKeepOpen.Name = "checkBoxKeepOpen";
			this.checkBoxKeepOpen.Size = new System.Drawing.Size(78, 17);
			this.checkBoxKeepOpen.TabIndex = 3;
			this.checkBoxKeepOpen.TabStop = false;
			this.checkBoxKeepOpen.Text = "Keep &open";
			this.checkBoxKeepOpen.UseVisualStyleBackColor = true;
			this.checkBoxKeepOpen.CheckedChanged += new System.EventHandler(this.checkBoxKeepOpen_CheckedChanged);
			// 
			// KeynoteNewForm
			// 
			this.AcceptButton = this.buttonAdd;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(415, 108);
			this.Controls.Add(this.checkBoxKeepOpen);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.keynoteEditControl);
			this.Controls.Add(this.buttonClose);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 130);
			this.Name = "KeynoteNewForm";
			this.ShowIcon = false;
			this.Text = "New e-SPECS Keynote";
			this.Shown += new System.EventHandler(this.KeynoteNewForm_Shown);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.KeynoteNewForm_FormClosed);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
