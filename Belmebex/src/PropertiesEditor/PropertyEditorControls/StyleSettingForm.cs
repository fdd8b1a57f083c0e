/*
 * Edits one table-of-contents paragraph style. Load copies the style's values into the controls,
 * and OK copies them back and closes with DialogResult.OK. Cancel closes without writing anything,
 * so the style is changed only through OK. Every change to the font, size, emphasis,
 * justification, capitalisation or indent redraws the preview label. Indent and spacing are shown
 * in points and stored in twips.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Belmebex.VersionControl;
using SubSystems.TE.tc;

namespace Belmebex.PropertiesEditor.PropertyEditorControls
{
	/// <summary>
	/// Dialog that edits the font, justification, indent, spacing and capitalisation of one table
	/// of contents paragraph style, with a preview of a line in that style. The style is changed
	/// only when the dialog is closed with OK; storing it is left to the caller. Indent and spacing
	/// are shown in points and kept in twips (20 twips to the point).
	/// </summary>
	public class StyleSettingForm : Form
	{
		/// <summary>
		/// With 20 twips to the point, 250 twips show as 12.5 pt, and 12.5 pt is stored as 250
		/// twips.
		/// </summary>
		private const int TwipsPerPoint = 20;

		/// <summary>
		/// The chosen color is held here, not in a control, and reaches the style only when OK is
		/// clicked.
		/// </summary>
		private Color fontColor;

		private ComboBox comboBoxFont;
		private NumericUpDown numericUpDownSize;
		private CheckBox checkBoxBold;
		private CheckBox checkBoxItalic;
		private CheckBox checkBoxUnderline;
		private Button buttonColor;
		private ComboBox comboBoxJustification;
		private ComboBox comboBoxCapitalization;
		private NumericUpDown numericUpDownIndent;
		private NumericUpDown numericUpDownSpaceBefore;
		private NumericUpDown numericUpDownSpaceAfter;
		private Label labelPreview;
		private Button buttonOK;
		private Button buttonCancel;

		public StyleSettingForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The paragraph style edited; it must be set before the dialog is shown.
		/// </summary>
		public SubmissionParagraphStyle CurParaStyle { get; set; }

		/// <summary>
		/// The text of a line in the style, shown in the preview.
		/// </summary>
		public string Linetext { get; set; }

		/// <summary>
		/// The handlers are already attached when this runs, so each assignment below redraws the
		/// preview with some controls still unset; the last UpdatePreview call draws the finished
		/// state.
		/// </summary>
		private void StyleSettingForm_Load(object sender, EventArgs e)
		{
			Text = "Edit Style " + CurParaStyle.Stylename;

			foreach (FontFamily family in FontFamily.Families)
			{
				comboBoxFont.Items.Add(family.Name);
			}

			comboBoxFont.Text = CurParaStyle.StyleFont;
			// NumericUpDown throws when Value falls outside Minimum to Maximum, so the stored size
			// is clamped to 1 to 72 first.
			numericUpDownSize.Value = Math.Max(numericUpDownSize.Minimum, Math.Min(numericUpDownSize.Maximum, CurParaStyle.FontSize));
			checkBoxBold.Checked = CurParaStyle.Bold;
			checkBoxItalic.Checked = CurParaStyle.Itallic;
			checkBoxUnderline.Checked = CurParaStyle.Underlined;
			fontColor = CurParaStyle.FontColor;
			comboBoxJustification.SelectedIndex = GetJustificationIndex(CurParaStyle.Justification);
			// The enum value serves directly as the index, so it must be 0, 1 or 2 to match the
			// three capitalisation items.
			comboBoxCapitalization.SelectedIndex = (int)CurParaStyle.FontStyle;
			numericUpDownIndent.Value = ToPoints(CurParaStyle.Indent);
			numericUpDownSpaceBefore.Value = ToPoints(CurParaStyle.Spacebefore);
			numericUpDownSpaceAfter.Value = ToPoints(CurParaStyle.Spaceafter);

			UpdatePreview();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			CurParaStyle.StyleFont = comboBoxFont.Text;
			CurParaStyle.FontSize = numericUpDownSize.Value;
			CurParaStyle.Bold = checkBoxBold.Checked;
			CurParaStyle.Itallic = checkBoxItalic.Checked;
			CurParaStyle.Underlined = checkBoxUnderline.Checked;
			CurParaStyle.FontColor = fontColor;
			CurParaStyle.Justification = GetJustification(comboBoxJustification.SelectedIndex);
			CurParaStyle.FontStyle = (TOCFontStyle)comboBoxCapitalization.SelectedIndex;
			CurParaStyle.Indent = ToTwips(numericUpDownIndent.Value);
			CurParaStyle.Spacebefore = ToTwips(numericUpDownSpaceBefore.Value);
			CurParaStyle.Spaceafter = ToTwips(numericUpDownSpaceAfter.Value);

			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// fontColor changes only when the color dialog is closed with OK.
		/// </summary>
		private void buttonColor_Click(object sender, EventArgs e)
		{
			using (ColorDialog dialog = new ColorDialog())
			{
				dialog.Color = fontColor;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					fontColor = dialog.Color;
					UpdatePreview();
				}
			}
		}

		private void Setting_Changed(object sender, EventArgs e)
		{
			UpdatePreview();
		}

		/// <summary>
		/// The combo box lists left, center, right and justified, in that order.
		/// </summary>
		private static int GetJustification(int index)
		{
			switch (index)
			{
				case 1:
					return (int)JUSTIFICATION.JUSTIFICATION_CENTER;
				case 2:
					return (int)JUSTIFICATION.JUSTIFICATION_RIGHT;
				case 3:
					return (int)JUSTIFICATION.JUSTIFICATION_BOTH;
				default:
					return (int)JUSTIFICATION.JUSTIFICATION_LEFT;
			}
		}

		/// <summary>
		/// This inverts GetJustification by trying indexes 0 to 3; a stored right justification
		/// gives 2, and any unknown value gives 0, shown as Left.
		/// </summary>
		private static int GetJustificationIndex(int justification)
		{
			for (int index = 0; index < 4; index++)
			{
				if (GetJustification(index) == justification)
				{
					return index;
				}
			}

			return 0;
		}

		private decimal ToPoints(int twips)
		{
			// Negative twips become 0 points; 30 twips become 1.5 points.
			return Math.Max(0, (decimal)twips / TwipsPerPoint);
		}

		private int ToTwips(decimal points)
		{
			// Points become twips rounded half away from zero, so 0.025 pt gives 0.5 and then 1
			// twip, and 1.25 pt gives 25.
			return (int)Math.Round(points * TwipsPerPoint, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Shows the line, capitalised as chosen, in the chosen font, color and justification;
		/// tabs are shown as spaces.
		/// </summary>
		private void UpdatePreview()
		{
			FontStyle style = (checkBoxBold.Checked ? FontStyle.Bold : FontStyle.Regular)
				| (checkBoxItalic.Checked ? FontStyle.Italic : FontStyle.Regular)
				| (checkBoxUnderline.Checked ? FontStyle.Underline : FontStyle.Regular);
			labelPreview.Font = new Font(comboBoxFont.Text, (float)numericUpDownSize.Value, style);
			labelPreview.ForeColor = fontColor;
			// Justified (index 3) is drawn left aligned, because the label has no justified
			// alignment.
			labelPreview.TextAlign = (comboBoxJustification.SelectedIndex == 1) ? ContentAlignment.MiddleCenter
				: (comboBoxJustification.SelectedIndex == 2) ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
			// 96 pixels to the inch, 72 points.
			labelPreview.Padding = new Padding((int)(numericUpDownIndent.Value * 4 / 3), 0, 0, 0);

			string text = Linetext;
			// The guard skips the capitalisation step while Load has not yet set the combo box and
			// its index is still -1.
			if (!string.IsNullOrEmpty(text) && comboBoxCapitalization.SelectedIndex >= 0)
			{
				// GetFontStyledText works from the style's own FontStyle, so the choice is set for
				// the call and then restored; this leaves the style untouched until OK.
				TOCFontStyle savedStyle = CurParaStyle.FontStyle;
				CurParaStyle.FontStyle = (TOCFontStyle)comboBoxCapitalization.SelectedIndex;
				text = CurParaStyle.GetFontStyledText(text);
				CurParaStyle.FontStyle = savedStyle;
			}

			labelPreview.Text = (text ?? string.Empty).Replace("\t", "    ");
		}

		private void InitializeComponent()
		{
			this.comboBoxFont = new ComboBox();
			this.numericUpDownSize = new NumericUpDown();
			this.checkBoxBold = new CheckBox();
			this.checkBoxItalic = new CheckBox();
			this.checkBoxUnderline = new CheckBox();
			this.buttonColor = new Button();
			this.comboBoxJustification = new ComboBox();
			this.comboBoxCapitalization = new ComboBox();
			this.numericUpDownIndent = new NumericUpDown();
			this.numericUpDownSpaceBefore = new NumericUpDown();
			this.numericUpDownSpaceAfter = new NumericUpDown();
			this.labelPreview = new Label();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();

			AddLabel("Font:", 12, 15);
			this.comboBoxFont.Location = new Point(110, 12);
			this.comboBoxFont.Size = new Size(200, 21);
			this.comboBoxFont.TabIndex = 0;
			this.comboBoxFont.TextChanged += new EventHandler(this.Setting_Changed);

			AddLabel("Size:", 320, 15);
			this.numericUpDownSize.DecimalPlaces = 1;
			this.numericUpDownSize.Increment = 0.5M;
			this.numericUpDownSize.Minimum = 1;
			this.numericUpDownSize.Maximum = 72;
			this.numericUpDownSize.Location = new Point(360, 12);
			this.numericUpDownSize.Size = new Size(60, 20);
			this.numericUpDownSize.TabIndex = 1;
			this.numericUpDownSize.ValueChanged += new EventHandler(this.Setting_Changed);

			this.checkBoxBold.Text = "Bold";
			this.checkBoxBold.Location = new Point(110, 42);
			this.checkBoxBold.AutoSize = true;
			this.checkBoxBold.TabIndex = 2;
			this.checkBoxBold.CheckedChanged += new EventHandler(this.Setting_Changed);

			this.checkBoxItalic.Text = "Italic";
			this.checkBoxItalic.Location = new Point(170, 42);
			this.checkBoxItalic.AutoSize = true;
			this.checkBoxItalic.TabIndex = 3;
			this.checkBoxItalic.CheckedChanged += new EventHandler(this.Setting_Changed);

			this.checkBoxUnderline.Text = "Underline";
			this.checkBoxUnderline.Location = new Point(230, 42);
			this.checkBoxUnderline.AutoSize = true;
			this.checkBoxUnderline.TabIndex = 4;
			this.checkBoxUnderline.CheckedChanged += new EventHandler(this.Setting_Changed);

			this.buttonColor.Text = "Color...";
			this.buttonColor.Location = new Point(320, 38);
			this.buttonColor.Size = new Size(100, 23);
			this.buttonColor.TabIndex = 5;
			this.buttonColor.Click += new EventHandler(this.buttonColor_Click);

			AddLabel("Justification:", 12, 73);
			this.comboBoxJustification.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxJustification.Items.AddRange(new object[] { "Left", "Center", "Right", "Justified" });
			this.comboBoxJustification.Location = new Point(110, 70);
			this.comboBoxJustification.Size = new Size(120, 21);
			this.comboBoxJustification.TabIndex = 6;
			this.comboBoxJustification.SelectedIndexChanged += new EventHandler(this.Setting_Changed);

			AddLabel("Capitalization:", 12, 103);
			this.comboBoxCapitalization.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxCapitalization.Items.AddRange(new object[] { "First letter capital", "All capitals", "First letter of each word capital" });
			this.comboBoxCapitalization.Location = new Point(110, 100);
			this.comboBoxCapitalization.Size = new Size(200, 21);
			this.comboBoxCapitalization.TabIndex = 7;
			this.comboBoxCapitalization.SelectedIndexChanged += new EventHandler(this.Setting_Changed);

			AddLabel("Indent (pt):", 12, 133);
			this.numericUpDownIndent.Maximum = 720;
			this.numericUpDownIndent.DecimalPlaces = 2;
			this.numericUpDownIndent.Location = new Point(110, 130);
			this.numericUpDownIndent.Size = new Size(60, 20);
			this.numericUpDownIndent.TabIndex = 8;
			this.numericUpDownIndent.ValueChanged += new EventHandler(this.Setting_Changed);

			AddLabel("Before (pt):", 180, 133);
			this.numericUpDownSpaceBefore.Maximum = 720;
			this.numericUpDownSpaceBefore.DecimalPlaces = 2;
			this.numericUpDownSpaceBefore.Location = new Point(250, 130);
			this.numericUpDownSpaceBefore.Size = new Size(50, 20);
			this.numericUpDownSpaceBefore.TabIndex = 9;

			AddLabel("After (pt):", 310, 133);
			this.numericUpDownSpaceAfter.Maximum = 720;
			this.numericUpDownSpaceAfter.DecimalPlaces = 2;
			this.numericUpDownSpaceAfter.Location = new Point(370, 130);
			this.numericUpDownSpaceAfter.Size = new Size(50, 20);
			this.numericUpDownSpaceAfter.TabIndex = 10;

			this.labelPreview.BorderStyle = BorderStyle.FixedSingle;
			this.labelPreview.BackColor = Color.White;
			this.labelPreview.Location = new Point(12, 165);
			this.labelPreview.Size = new Size(408, 60);
			this.labelPreview.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			this.buttonOK.Text = "OK";
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.Location = new Point(264, 236);
			this.buttonOK.Size = new Size(75, 23);
			this.buttonOK.TabIndex = 11;
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);

			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(345, 236);
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.TabIndex = 12;

			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(432, 271);
			this.Controls.AddRange(new Control[] {
				this.comboBoxFont, this.numericUpDownSize, this.checkBoxBold, this.checkBoxItalic, this.checkBoxUnderline,
				this.buttonColor, this.comboBoxJustification, this.comboBoxCapitalization, this.numericUpDownIndent,
				this.numericUpDownSpaceBefore, this.numericUpDownSpaceAfter, this.labelPreview, this.buttonOK, this.buttonCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StyleSettingForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Load += new EventHandler(this.StyleSettingForm_Load);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Labels are added straight to Controls and are not kept in fields, since nothing reads
		/// them after layout.
		/// </summary>
		private void AddLabel(string text, int x, int y)
		{
			Label label = new Label();
			label.Text = text;
			label.AutoSize = true;
			label.Location = new Point(x, y);
			this.Controls.Add(label);
		}
	}
}
