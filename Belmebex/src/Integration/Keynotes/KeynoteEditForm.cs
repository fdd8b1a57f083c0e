/*
 * A dialog for editing one keynote's suffix, suffix modifier and value. The constructor loads the
 * keynote into a KeynoteEditControl and records its current key there. OK writes any change back
 * through KeynoteSet.ModifyKeynote and then closes the form. Cancel and Escape close the form
 * without writing anything.
 */
using System;
using System.Windows.Forms;
using Belmebex.Base.Forms;
using Belmebex.Utilities;

namespace Belmebex.Integration.Keynotes
{
	public class KeynoteEditForm : PersistentForm
	{
		Keynote keynote;
		KeynoteSet keynoteSet;

		System.ComponentModel.IContainer components;
		Button buttonCancel;
		KeynoteEditControl keynoteEditControl;
		Button buttonOK;

		/// <summary>
		/// RememberCurrentKey runs only after all key fields are set, so the recorded key is the
		/// keynote's own. Key editing is allowed only when the set permits modifying keys.
		/// </summary>
		public KeynoteEditForm( KeynoteSet keynotes, Keynote kn ) : base()
		{
			InitializeComponent();

			this.keynoteSet = keynotes;
			this.keynote = kn;


			this.keynoteEditControl.KeynoteSet = keynotes;
			this.keynoteEditControl.KeynoteType = kn.KeynoteType;
			this.keynoteEditControl.SectionId = kn.SectionId;
			this.keynoteEditControl.Suffix = kn.Suffix;
			this.keynoteEditControl.SuffixModifier = kn.SuffixModifier;
			this.keynoteEditControl.Value = kn.Value;
			this.keynoteEditControl.RememberCurrentKey();
			this.keynoteEditControl.CanChangeKey = keynotes.CanModifyKeys;
		}

		protected override bool ProcessDialogKey( Keys keyData )
		{
			// Escape returns Cancel here directly, before the base dialog-key handling sees it.
			if ( keyData == Keys.Escape )
			{
				this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				return true;
			}

			return base.ProcessDialogKey( keyData );
		}



		void buttonOK_Click( object sender, EventArgs e )
		{
			UpdateKeynote();
			// The key is now the keynote's own, so a validation on closing (Mono validates a
			// modal form as it closes) does not find it taken.
			this.keynoteEditControl.RememberCurrentKey();
			this.Close();
		}

		/// <summary>
		/// Only a change of suffix, suffix modifier or value counts. If none of them changed,
		/// DialogResult is not set to OK and ModifyKeynote is not called.
		/// </summary>
		void UpdateKeynote()
		{
			KeynoteSet keynotes = this.keynoteEditControl.KeynoteSet;
			long sectionId = this.keynoteEditControl.SectionId;
			string suffix = this.keynoteEditControl.Suffix;
			int suffixModifier = this.keynoteEditControl.SuffixModifier;
			string value = this.keynoteEditControl.Value;

			bool keyChanged = suffix != keynote.Suffix ||
				suffixModifier != keynote.SuffixModifier;

			bool valueChanged = value != keynote.Value;

			if ( !keyChanged && !valueChanged )
				return;

			this.DialogResult = System.Windows.Forms.DialogResult.OK;

			// The original section id and keynote id identify the keynote. Selected and TagId are
			// passed through unchanged.
			keynotes.ModifyKeynote( keynote.SectionId, keynote.Id,
				suffix, suffixModifier, value, keynote.Selected, keynote.TagId,
				keynoteSet.NewKeynoteOrigin );
		}

		void buttonCancel_Click( object sender, EventArgs e )
		{
			this.Close();
		}

		/// <summary>
		/// The owner is repainted first, then focus goes to the value field of the edit control.
		/// </summary>
		void KeynoteEditForm_Shown( object sender, EventArgs e )
		{
			if ( this.Owner != null )
				this.Owner.Refresh();

			this.keynoteEditControl.SelectValue();
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// buttonCancel has CausesValidation off, so clicking it skips the edit control's
		/// validation.
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( KeynoteEditForm ) );
			this.buttonCancel = new Button();
			this.keynoteEditControl = new KeynoteEditControl();
			this.buttonOK = new Button();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.CausesValidation = false;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point( 328, 73 );
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size( 75, 23 );
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.TabStop = false;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new EventHandler( this.buttonCancel_Click );
			// 
			// keynoteEditControl
			// 
			this.keynoteEditControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.keynoteEditControl.KeynoteSet = null;
			this.keynoteEditControl.Location = new System.Drawing.Point( 12, 12 );
			this.keynoteEditControl.Name = "keynoteEditControl";
			this.keynoteEditControl.SectionId = -1L;
			this.keynoteEditControl.Size = new System.Drawing.Size( 395, 54 );
			this.keynoteEditControl.Suffix = "";
			this.keynoteEditControl.SuffixModifier = 0;
			this.keynoteEditControl.TabIndex = 0;
			this.keynoteEditControl.Value = "";
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.Location = new System.Drawing.Point( 247, 73 );
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size( 75, 23 );
			this.buttonOK.TabIndex = 1;
			this.buttonOK.TabStop = false;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new EventHandler( this.buttonOK_Click );
			// 
			// KeynoteEditForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size( 415, 108 );
			this.Controls.Add( this.buttonOK );
			this.Controls.Add( this.keynoteEditControl );
			this.Controls.Add( this.buttonCancel );
			this.Icon = (System.Drawing.Icon)resources.GetObject( "$this.Icon" );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size( 300, 130 );
			this.Name = "KeynoteEditForm";
			this.ShowIcon = false;
			this.Text = "Edit e-SPECS Keynote";
			this.Shown += new EventHandler( this.KeynoteEditForm_Shown );
			this.ResumeLayout( false );
		}
	}
}
