/*
 * Shows each section of a collection in a list box by its display title while keeping the Section
 * objects as the items, so SelectedSection hands back the object itself. The OK button carries
 * DialogResult.OK, and a double click closes the dialog the same way.
 */
using System;
using System.Windows.Forms;

using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Dialog that lets the user pick one section of a collection. OK is enabled only while a
	/// section is selected; a double click picks the section at once.
	/// </summary>
	public class SectionSelectionForm : Form
	{
		ListBox listBoxSections;
		Button buttonOK;
		Button buttonCancel;

		/// <summary>
		/// Creates the dialog listing the given sections by their display titles.
		/// </summary>
		/// <param name="sections">The sections to choose from.</param>
		public SectionSelectionForm( SectionCollection sections )
		{
			InitializeComponent();

			foreach ( Section section in sections )
			{
				this.listBoxSections.Items.Add( section );
			}

			// Nothing is selected right after the list is filled, so this disables OK until the
			// user picks a section.
			UpdateControls();
		}

		/// <summary>
		/// The section chosen, or null when none is selected.
		/// </summary>
		public Section SelectedSection
		{
			get { return this.listBoxSections.SelectedItem as Section; }
		}

		/// <summary>
		/// Only the text shown changes here; the item stays a Section, which keeps the cast in
		/// SelectedSection valid.
		/// </summary>
		void listBoxSections_Format( object sender, ListControlConvertEventArgs e )
		{
			e.Value = ((Section)e.ListItem).GetDisplayTitle();
		}

		void listBoxSections_SelectedIndexChanged( object sender, EventArgs e )
		{
			UpdateControls();
		}

		void listBoxSections_DoubleClick( object sender, EventArgs e )
		{
			// A double click while no item is selected leaves the dialog open.
			if ( SelectedSection != null )
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		void UpdateControls()
		{
			this.buttonOK.Enabled = (SelectedSection != null);
		}

		void InitializeComponent()
		{
			this.listBoxSections = new ListBox();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			// 
			// listBoxSections
			// 
			this.listBoxSections.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listBoxSections.FormattingEnabled = true;
			this.listBoxSections.IntegralHeight = false;
			this.listBoxSections.Location = new System.Drawing.Point( 12, 12 );
			this.listBoxSections.Name = "listBoxSections";
			this.listBoxSections.Size = new System.Drawing.Size( 410, 300 );
			this.listBoxSections.TabIndex = 0;
			this.listBoxSections.Format += new ListControlConvertEventHandler( this.listBoxSections_Format );
			this.listBoxSections.SelectedIndexChanged += new EventHandler( this.listBoxSections_SelectedIndexChanged );
			this.listBoxSections.DoubleClick += new EventHandler( this.listBoxSections_DoubleClick );
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point( 266, 322 );
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size( 75, 23 );
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point( 347, 322 );
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size( 75, 23 );
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// SectionSelectionForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size( 434, 357 );
			this.Controls.Add( this.listBoxSections );
			this.Controls.Add( this.buttonOK );
			this.Controls.Add( this.buttonCancel );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size( 300, 200 );
			this.Name = "SectionSelectionForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Select Section";
			this.ResumeLayout( false );
		}
	}
}
