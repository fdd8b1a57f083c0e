using System;
using System.Windows.Forms;
using System.IO;

namespace Belmebex.Base.Controls
{
    /// <summary>
    /// The "Wizard" step typically used to select a saved file to open.
    /// </summary>
    public class FilePickerStepPanel : WizardStepPanel
    {
        /// <summary>
        /// Initializes a new instance of the FilePickerStepPanel class.
        /// </summary>
        public FilePickerStepPanel()
        {
            InitializeComponent();
            // Forwards to the picker, so the full path is what gets persisted unless a caller
            // changes it after construction.
            FilePathPersistence = FilePathPersistence.FullPath;
        }

        /// <summary>
        /// Gets or sets the extensions filter. This value should be pipe-delimited.
        /// Example: "SST Report Config (*.ttxml)|*.ttxml"
        /// </summary>
        public string ExtensionFilter
        {
            get { return filePicker1.ExtensionsFilter; }
            set { filePicker1.ExtensionsFilter = value; }
        }

        /// <summary>
        /// Gets or sets the full path to the file selected in the FilePicker.
        /// </summary>
        public string FileName
        {
            get { return filePicker1.FileName; }
            set { filePicker1.FileName = value; }
        }

        /// <summary>
        /// Gets or sets what is shown as the label/title for the file picker.
        /// </summary>
        public string FilePickerLabelText
        {
            get { return label1.Text; }
            set { label1.Text = value; }
        }

        /// <summary>
        /// Gets or sets a unique key for this step's settings.
        /// </summary>
        public string SettingsKey
        {
            get { return filePicker1.SettingsKey; }
            set { filePicker1.SettingsKey = value; }
        }

        /// <summary>
        /// Gets or sets the way the file path is persisted.
        /// </summary>
        public FilePathPersistence FilePathPersistence
        {
            get { return filePicker1.FilePathPersistence; }
            set { filePicker1.FilePathPersistence = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show a file picker for saving a file rather than 
        /// for opening one.
        /// </summary>
        public bool ShowSaveDialog
        {
            get { return filePicker1.ShowSaveDialog; }
            set { filePicker1.ShowSaveDialog = value; }
        }

        /// <summary>
        /// Saves the filename setting to the persistent store.
        /// </summary>
        public void SaveFileName()
        {
            filePicker1.SaveSettings();
        }

        /// <summary>
        /// Ensures the <see cref="FileName"/> property refers to a file or directory that actually exists. 
        /// </summary>
        /// <param name="invalidInputMessage">OUT: If there is an error, a message describing it is the result.</param>
        public override bool ValidateInput(ref string invalidInputMessage)
        {
            // Only one message is set per call; the checks run in order and the first failing one
            // wins.
            if (string.IsNullOrEmpty(FileName))
            {
                invalidInputMessage = "Please specify a file.";
            }
            else if (! ShowSaveDialog && ! File.Exists(FileName))
            {
                // Only open mode requires the file itself to exist, while save mode only requires
                // its folder.
                invalidInputMessage = string.Format("File \"{0}\" was not found.", FileName);
            }
            else if (ShowSaveDialog && string.IsNullOrEmpty(Path.GetDirectoryName(FileName)))
            {
                // A bare file name such as "report.ttxml" has no directory part, so save mode
                // rejects it here instead of writing relative to the working folder.
                invalidInputMessage = "Please specify an output directory.";
            }
            else if ( ShowSaveDialog && ! Directory.Exists(Path.GetDirectoryName(FileName)))
            {
                invalidInputMessage = string.Format("Directory \"{0}\" does not exist. Please specify a valid output directory.", Path.GetDirectoryName(FileName));
            }
            // The result depends on the caller passing in a null or empty message, because a
            // message left over from before makes this return false even when every check passed.
            return String.IsNullOrEmpty(invalidInputMessage);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private FilePicker filePicker1;
        private System.Windows.Forms.Label label1;

        // set-up control anchoring so the control will stay attached to the sides of the WizardStepPanel
        private void InitializeComponent()
        {
            this.filePicker1 = new Belmebex.Base.Controls.FilePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // filePicker1
            // 
            this.filePicker1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filePicker1.ExtensionsFilter = "";
            this.filePicker1.FileName = "";
            this.filePicker1.Location = new System.Drawing.Point(0, 16);
            this.filePicker1.MinimumSize = new System.Drawing.Size(100, 26);
            this.filePicker1.Name = "filePicker1";
            this.filePicker1.ShowSaveDialog = false;
            this.filePicker1.Size = new System.Drawing.Size(147, 26);
            this.filePicker1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(26, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "&File:";
            // 
            // FilePickerStepPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.filePicker1);
            this.Name = "FilePickerStepPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
