/*
 * Hosts a KeynotesForm inside a WinFormHostControl: the constructor runs the designer setup and
 * then assigns a new form, which the KeynotesForm property exposes through a type cast.
 */
using System.ComponentModel;
using System.Drawing;
using Belmebex.Base.Controls;
using System.Windows.Forms;
using Belmebex.Utilities;

namespace Belmebex.Integration.Keynotes
{
	public class KeynotesFormControl : WinFormHostControl
	{
		#region Fields

		private IContainer components = null;

		#endregion

		#region Constructors

		public KeynotesFormControl()
			: base()
		{
			InitializeComponent();
			Form = new KeynotesForm();
		}

		#endregion

		#region Properties

		public KeynotesForm KeynotesForm
		{
			// Null if Form has since been set to something that is not a KeynotesForm.
			get { return Form as KeynotesForm; }
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container only on an explicit dispose, then always defers to
			// the base.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// KeynotesFormControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "KeynotesFormControl";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
