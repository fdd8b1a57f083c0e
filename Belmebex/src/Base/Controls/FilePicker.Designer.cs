using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
    /// <summary>A control that represents a single file path and allows the user to either type the path directly or select the file using a file browser dialog.</summary>
	public partial class FilePicker
	{
        private IContainer components;
        private Button buttonBrowse;
        private TextBox textBoxFile;
        private OpenFileDialog openFileDialog1;
        private SaveFileDialog saveFileDialog1;

        /// <summary>Releases unmanaged resources and optionally release managed resources.</summary>
        /// <param name="disposing">Whether to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>Initializes visual properties of this control.</summary>
        private void InitializeComponent()
        {
            buttonBrowse = new Button();
            textBoxFile = new TextBox();
            openFileDialog1 = new OpenFileDialog();
            saveFileDialog1 = new SaveFileDialog();
            SuspendLayout();
            ////
            //// buttonBrowse
            ////
            buttonBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonBrowse.Location = new System.Drawing.Point(271, 2);
            buttonBrowse.Name = "buttonBrowse";
            buttonBrowse.Size = new System.Drawing.Size(28, 23);
            buttonBrowse.TabIndex = 3;
            buttonBrowse.Text = "...";
            buttonBrowse.UseVisualStyleBackColor = true;
            buttonBrowse.Click += new EventHandler(buttonBrowse_Click);
            ////
            //// textBoxFile
            ////
            textBoxFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBoxFile.AutoCompleteMode = AutoCompleteMode.Suggest;
            textBoxFile.AutoCompleteSource = AutoCompleteSource.FileSystem;
            textBoxFile.Location = new System.Drawing.Point(2, 4);
            textBoxFile.Name = "textBoxFile";
            textBoxFile.Size = new System.Drawing.Size(260, 20);
            textBoxFile.TabIndex = 2;
            ////
            //// openFileDialog1
            ////
            openFileDialog1.FileName = "openFileDialog1";
            ////
            //// FilePicker
            ////
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(buttonBrowse);
            Controls.Add(textBoxFile);
            MinimumSize = new System.Drawing.Size(100, 26);
            Name = "FilePicker";
            Size = new System.Drawing.Size(300, 26);
            ResumeLayout(false);
            PerformLayout();
        }
	}
}
