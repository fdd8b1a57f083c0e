/*
 * Wizard step holding one labelled text box that Text and EntryLabel read and write directly;
 * validation matches the text against an optional regular expression.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Belmebex.Base.Controls
{
	public class TextEntryStepPanel : WizardStepPanel
	{
		private IContainer components;
		private TextEntryControl textEntryControl1;

		public TextEntryStepPanel()
		{
			InitializeComponent();
			// The default name fills the error message, for example: "abc" is not a valid entry.
			EntryName = "entry";
		}

		public string TextValidationPattern { get; set; }

		public override string Text
		{
			get { return textEntryControl1.Text; }
			set { textEntryControl1.Text = value; }
		}

		public string EntryLabel
		{
			get { return textEntryControl1.Label; }
			set { textEntryControl1.Label = value; }
		}

		public string EntryName { get; set; }

		public override bool ValidateInput(ref string invalidInputMessage)
		{
			// With no pattern, any text passes, even empty; IsMatch accepts a match anywhere, so
			// an unanchored pattern \d accepts "a1".
			if (string.IsNullOrEmpty(TextValidationPattern) || Regex.IsMatch(Text, TextValidationPattern))
				return true;
			invalidInputMessage = string.Format("\"{0}\" is not a valid {1}.", Text, EntryName);
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			textEntryControl1 = new TextEntryControl();
			SuspendLayout();
			textEntryControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			textEntryControl1.LabelPosition = TextEntryLabelPosition.AboveTextBox;
			textEntryControl1.Location = new Point(3, 3);
			textEntryControl1.MinimumSize = new Size(110, 27);
			textEntryControl1.Name = "textEntryControl1";
			textEntryControl1.ShowButton = false;
			textEntryControl1.Size = new Size(318, 55);
			textEntryControl1.TabIndex = 0;
			AutoScaleDimensions = new SizeF(6F, 13F);
			Controls.Add(textEntryControl1);
			Name = "TextEntryStepPanel";
			Size = new Size(324, 138);
			ResumeLayout(false);
		}
	}
}
