/*
 * Edits a KeynoteExportOptions object in a dialog and previews a fixed sample keynote both as
 * displayed and as exported. The constructor sets the formatting checkbox's visibility and builds
 * a first preview. On Load, the stored options are copied into the checkboxes, and their
 * CheckedChanged handlers rebuild the three preview labels. OK writes the checkbox states back
 * into the same options object and saves it. Cancel closes through the designer's DialogResult
 * without calling SaveSettings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Belmebex.Base.Forms;
using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Settings dialog with a live preview of how a sample keynote is displayed and exported.
	/// </summary>
	public class KeynoteSettingsForm : PersistentForm
	{
        /// <summary>
        /// Fixed sample data for the preview only; never exported.
        /// </summary>
        private const string SampleKeynoteSectionNumber = "061000";
        private const string SampleKeynoteSuffix = ".A01";
        private const string SampleKeynoteValue = "ROUGH CARPENTRY";

        #region Properties
        /// <summary>
        /// Read only while formatting is offered and checked, so the caller should set it before
        /// the dialog loads for the Load-time preview to use the project's spacing.
        /// </summary>
        public SectionNumberSpacing ProjectSectionNumberSpacing { get; set; }
        private string SampleKeynoteExportValue
        {
            get
            {
                // Unchecked gives the bare "ROUGH CARPENTRY". Checked prefixes the section number
                // as currently displayed, so the formatting choice also changes the exported
                // value.
                if (!checkBoxIncludeSectionNumber.Checked)
                    return SampleKeynoteValue;
                return $"{SampleKeynoteSectionNumberDisplay} - {SampleKeynoteValue}";
            }
        }
        private string SampleKeynoteSectionNumberDisplay
        {
            get
            {
                // A hidden formatting checkbox counts as off, so the raw section number is shown
                // whatever its stale checked state.
                if (!showSectionNumberFormatting || !checkBoxSectionNumberFormatting.Checked)
                    return SampleKeynoteSectionNumber;

                // The formatting rules come from Section and the chosen spacing; this form only
                // supplies the raw sample number.
                return Section.FormatDisplayNumberSpacing(SampleKeynoteSectionNumber, ProjectSectionNumberSpacing);
            }
        }
        #endregion

        #region Private Fields
        private KeynoteExportOptions settings;
		private bool showSectionNumberFormatting;
		private IContainer components;
		private CheckBox checkBoxIncludeSectionNumber;
		private Button buttonCancel;
		private Button buttonOK;
		private TableLayoutPanel tableLayoutPanelMain;
		private CheckBox checkBoxSectionNumberFormatting;
		private Label labelSampleDisplay;
		private Label labelSampleDisplayHeader;
		private Panel panelSampleKeynotes;
		private TableLayoutPanel tableLayoutPanelSample;
		private Label labelSampleExportKey;
		private Label labelSampleExportValue;
		private Label labelSampleExportHeader;
		#endregion

		#region Constructors
		/// <summary>
		/// The options object is kept by reference, and SaveSettings mutates it in place, so the
		/// caller sees the edited values after OK.
		/// </summary>
		public KeynoteSettingsForm(KeynoteExportOptions settings, bool showSectionNumberFormattingCheckbox)
		{
			InitializeComponent();

			this.settings = settings;

			// Visibility must be set before LoadSettings runs on Load, because load and save skip
			// the formatting setting when the box is hidden.
			checkBoxSectionNumberFormatting.Visible = showSectionNumberFormattingCheckbox;
			showSectionNumberFormatting = showSectionNumberFormattingCheckbox;
			// Called before Load, so the first preview reflects the designer defaults; the
			// CheckedChanged handlers refresh it once settings load.
			UpdateSampleDisplays();
		}
		#endregion

		#region Event Handlers
		private void buttonOK_Click(object sender, EventArgs e)
		{
			SaveSettings();
			DialogResult = DialogResult.OK;
			Close();
		}

		private void checkBoxIncludeSectionNumber_CheckedChanged(object sender, EventArgs e)
		{
			UpdateSampleDisplays();
		}

		private void checkBoxSectionNumberFormatting_CheckedChanged(object sender, EventArgs e)
		{
			UpdateSampleDisplays();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void KeynoteSettingsForm_Load(object sender, EventArgs e)
		{
			LoadSettings();
		}
        #endregion

        #region Private Methods
        /// <summary>
        /// CheckedChanged fires only when a value actually changes. If the stored options equal the
        /// designer defaults, the preview built in the constructor is left as is, and it already
        /// matches them.
        /// </summary>
        private void LoadSettings()
		{
			// Read in all applicable settings.
			// Check boxes for "true" settings.
			checkBoxIncludeSectionNumber.Checked = settings.IncludeSectionInValue;

			if (showSectionNumberFormatting)
				checkBoxSectionNumberFormatting.Checked = settings.UseProjectSectionNumberFormatting;
		}

		private void SaveSettings()
		{
			// Write out the settings
			settings.IncludeSectionInValue = checkBoxIncludeSectionNumber.Checked;

			// Leaves the stored formatting choice unchanged when the option was not offered.
			if (showSectionNumberFormatting)
				settings.UseProjectSectionNumberFormatting = checkBoxSectionNumberFormatting.Checked;
			
			settings.Save();
		}

        private void UpdateSampleDisplays()
        {
            // Example with formatting off: key "061000.A01"; with section prefix the value becomes
            // "061000 - ROUGH CARPENTRY".
            string key = SampleKeynoteSectionNumberDisplay + SampleKeynoteSuffix;

            // The displayed line always uses the bare value, so the section prefix option affects
            // only the export label.
            labelSampleDisplay.Text = key + " - " + SampleKeynoteValue;
            labelSampleExportKey.Text = key;
            labelSampleExportValue.Text = SampleKeynoteExportValue;
        }
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// The designer texts match the unformatted, prefixed sample, and the constructor's
		/// UpdateSampleDisplays call replaces them immediately.
		/// </summary>
		private void InitializeComponent()
		{
			checkBoxIncludeSectionNumber = new CheckBox();
			buttonCancel = new Button();
			buttonOK = new Button();
			tableLayoutPanelMain = new TableLayoutPanel();
			checkBoxSectionNumberFormatting = new CheckBox();
			panelSampleKeynotes = new Panel();
			tableLayoutPanelSample = new TableLayoutPanel();
			labelSampleExportKey = new Label();
			labelSampleExportValue = new Label();
			labelSampleDisplay = new Label();
			labelSampleDisplayHeader = new Label();
			labelSampleExportHeader = new Label();
			tableLayoutPanelMain.SuspendLayout();
			panelSampleKeynotes.SuspendLayout();
			tableLayoutPanelSample.SuspendLayout();
			SuspendLayout();
			// 
			// checkBoxIncludeSectionNumber
			// 
			checkBoxIncludeSectionNumber.AutoSize = true;
			checkBoxIncludeSectionNumber.Location = new Point(3, 26);
			checkBoxIncludeSectionNumber.Name = "checkBoxIncludeSectionNumber";
			checkBoxIncludeSectionNumber.Size = new Size(263, 17);
			checkBoxIncludeSectionNumber.TabIndex = 0;
			checkBoxIncludeSectionNumber.Text = "&Prefix exported keynote value with section number";
			checkBoxIncludeSectionNumber.UseVisualStyleBackColor = true;
			checkBoxIncludeSectionNumber.CheckedChanged += new EventHandler(checkBoxIncludeSectionNumber_CheckedChanged);
			// 
			// buttonCancel
			// 
			buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new Point(277, 156);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Size = new Size(75, 23);
			buttonCancel.TabIndex = 2;
			buttonCancel.Text = "Cancel";
			buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonOK.Location = new Point(196, 156);
			buttonOK.Name = "buttonOK";
			buttonOK.Size = new Size(75, 23);
			buttonOK.TabIndex = 1;
			buttonOK.Text = "OK";
			buttonOK.UseVisualStyleBackColor = true;
			buttonOK.Click += new EventHandler(buttonOK_Click);
			// 
			// tableLayoutPanelMain
			// 
			tableLayoutPanelMain.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			tableLayoutPanelMain.ColumnCount = 1;
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanelMain.Controls.Add(checkBoxSectionNumberFormatting, 0, 0);
			tableLayoutPanelMain.Controls.Add(checkBoxIncludeSectionNumber, 0, 1);
			tableLayoutPanelMain.Controls.Add(panelSampleKeynotes, 0, 2);
			tableLayoutPanelMain.Location = new Point(12, 12);
			tableLayoutPanelMain.Name = "tableLayoutPanelMain";
			tableLayoutPanelMain.RowCount = 3;
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.Size = new Size(340, 140);
			tableLayoutPanelMain.TabIndex = 3;
			// 
			// checkBoxSectionNumberFormatting
			// 
			checkBoxSectionNumberFormatting.AutoSize = true;
			checkBoxSectionNumberFormatting.Location = new Point(3, 3);
			checkBoxSectionNumberFormatting.Name = "checkBoxSectionNumberFormatting";
			checkBoxSectionNumberFormatting.Size = new Size(211, 17);
			checkBoxSectionNumberFormatting.TabIndex = 0;
			checkBoxSectionNumberFormatting.Text = "&Use project's section number formatting";
			checkBoxSectionNumberFormatting.UseVisualStyleBackColor = true;
			checkBoxSectionNumberFormatting.CheckedChanged += new EventHandler(checkBoxSectionNumberFormatting_CheckedChanged);
			// 
			// panelSampleKeynotes
			// 
			panelSampleKeynotes.Controls.Add(tableLayoutPanelSample);
			panelSampleKeynotes.Controls.Add(labelSampleDisplay);
			panelSampleKeynotes.Controls.Add(labelSampleDisplayHeader);
			panelSampleKeynotes.Controls.Add(labelSampleExportHeader);
			panelSampleKeynotes.Dock = DockStyle.Fill;
			panelSampleKeynotes.Location = new Point(3, 49);
			panelSampleKeynotes.Name = "panelSampleKeynotes";
			panelSampleKeynotes.Size = new Size(334, 91);
			panelSampleKeynotes.TabIndex = 3;
			// 
			// tableLayoutPanelSample
			// 
			tableLayoutPanelSample.ColumnCount = 2;
			tableLayoutPanelSample.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelSample.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelSample.Controls.Add(labelSampleExportKey, 0, 0);
			tableLayoutPanelSample.Controls.Add(labelSampleExportValue, 1, 0);
			tableLayoutPanelSample.Location = new Point(6, 59);
			tableLayoutPanelSample.Name = "tableLayoutPanelSample";
			tableLayoutPanelSample.RowCount = 1;
			tableLayoutPanelSample.RowStyles.Add(new RowStyle());
			tableLayoutPanelSample.Size = new Size(325, 23);
			tableLayoutPanelSample.TabIndex = 6;
			// 
			// labelSampleExportKey
			// 
			labelSampleExportKey.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			labelSampleExportKey.AutoSize = true;
			labelSampleExportKey.Location = new Point(3, 0);
			labelSampleExportKey.Name = "labelSampleExportKey";
			labelSampleExportKey.Size = new Size(65, 13);
			labelSampleExportKey.TabIndex = 5;
			labelSampleExportKey.Text = "061000.A01";
			// 
			// labelSampleExportValue
			// 
			labelSampleExportValue.AutoSize = true;
			labelSampleExportValue.ForeColor = Color.Blue;
			labelSampleExportValue.Location = new Point(74, 0);
			labelSampleExportValue.Name = "labelSampleExportValue";
			labelSampleExportValue.Size = new Size(161, 13);
			labelSampleExportValue.TabIndex = 4;
			labelSampleExportValue.Text = "061000 - ROUGH CARPENTRY";
			// 
			// labelSampleDisplay
			// 
			labelSampleDisplay.AutoSize = true;
			labelSampleDisplay.Location = new Point(9, 17);
			labelSampleDisplay.Name = "labelSampleDisplay";
			labelSampleDisplay.Size = new Size(183, 13);
			labelSampleDisplay.TabIndex = 1;
			labelSampleDisplay.Text = "061000.A01 - ROUGH CARPENTRY";
			// 
			// labelSampleDisplayHeader
			// 
			labelSampleDisplayHeader.AutoSize = true;
			labelSampleDisplayHeader.Location = new Point(3, 0);
			labelSampleDisplayHeader.Name = "labelSampleDisplayHeader";
			labelSampleDisplayHeader.Size = new Size(133, 13);
			labelSampleDisplayHeader.TabIndex = 1;
			labelSampleDisplayHeader.Text = "Sample displayed keynote:";
			// 
			// labelSampleExportHeader
			// 
			labelSampleExportHeader.AutoSize = true;
			labelSampleExportHeader.Location = new Point(3, 39);
			labelSampleExportHeader.Name = "labelSampleExportHeader";
			labelSampleExportHeader.Size = new Size(202, 13);
			labelSampleExportHeader.TabIndex = 3;
			labelSampleExportHeader.Text = "Sample exported keynote (value in blue): ";
			// 
			// KeynoteSettingsForm
			// 
			AcceptButton = buttonOK;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = buttonCancel;
			ClientSize = new Size(364, 191);
			Controls.Add(tableLayoutPanelMain);
			Controls.Add(buttonOK);
			Controls.Add(buttonCancel);
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new Size(380, 230);
			Name = "KeynoteSettingsForm";
			ShowIcon = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "e-SPECS Keynote Settings";
			Load += new EventHandler(KeynoteSettingsForm_Load);
			tableLayoutPanelMain.ResumeLayout(false);
			tableLayoutPanelMain.PerformLayout();
			panelSampleKeynotes.ResumeLayout(false);
			panelSampleKeynotes.PerformLayout();
			tableLayoutPanelSample.ResumeLayout(false);
			tableLayoutPanelSample.PerformLayout();
			ResumeLayout(false);
		}
		#endregion
	}
}
