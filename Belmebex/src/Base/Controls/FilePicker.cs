using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
    /// <summary>A control that represents a single file path and allows the user to either type the path directly or select the file using a file browser dialog.</summary>
    public partial class FilePicker : UserControl
    {
        private FilePickerSettings settings;
        /// <summary>
        /// Starts empty so the getter never returns null before a filter is set.
        /// </summary>
        private string extensionsFilterValue = string.Empty;

        /// <summary>Initializes a new instance of <see cref="FilePicker"/>.</summary>
        public FilePicker()
        {
            InitializeComponent();
            SettingsKey = string.Empty;
        }

        /// <summary>Gets or sets whether the full file name shold be remembered across sessions of this control.</summary>
        public FilePathPersistence FilePathPersistence { get; set; }

        ///<summary>Gets or sets the settings key used to store settings for this control.</summary>
        public string SettingsKey { get; set; }

        /// <summary>Gets or sets whether to show a save file dialog rather than an open file dialog.</summary>
        [Description("Whether to show a Save dialog rather than an Open dialog when browsing.")]
        public bool ShowSaveDialog { get; set; }

        /// <summary>Gets or sets the file types displayed in the file dialogs.</summary>
        public string ExtensionsFilter
        {
            get { return extensionsFilterValue; }
            set
            {
                extensionsFilterValue = value;
                // Both dialogs get the filter, so changing ShowSaveDialog later needs no
                // reassignment.
                openFileDialog1.Filter = extensionsFilterValue;
                saveFileDialog1.Filter = extensionsFilterValue;
            }
        }

        /// <summary>Gets or sets the file path.</summary>
        public string FileName
        {
            get { return textBoxFile.Text; }
            set { textBoxFile.Text = value; }
        }

        /// <summary>Saves the persisted settings of this control.</summary>
        public void SaveSettings()
        {
            // Settings exist only after OnLoad, so calls before then do nothing.
            if (settings == null) { return; }
            // None matches no case, so the stored name is left as it was, but Save still
            // runs.
            switch (FilePathPersistence)
            {
                case FilePathPersistence.DirectoryNameOnly:
                    // For example, "C:\data\a.txt" is stored as "C:\data", and FileNameOnly stores
                    // "a.txt".
                    settings.FileName = System.IO.Path.GetDirectoryName(FileName);
                    break;
                case FilePathPersistence.FileNameOnly:
                    settings.FileName = System.IO.Path.GetFileName(FileName);
                    break;
                case FilePathPersistence.FullPath:
                    settings.FileName = FileName;
                    break;
            }
            settings.Save();
        }

        /// <summary>Raises the Load event.</summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // SettingsKey is read here, so it must be set before the control loads.
            settings = new FilePickerSettings(SettingsKey);
            if (FilePathPersistence != FilePathPersistence.None)
            {
                FileName = settings.FileName;
            }
            base.OnLoad(e);
        }

        /// <summary>Shows a file dialogs so the user can choose a file.</summary>
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            string fileDirectory = string.Empty;
            // Invalid path characters make GetDirectoryName throw, so the path falls back to
            // empty. A root path yields null. Directory.Exists is false for both, so
            // InitialDirectory keeps its previous value.
            try { fileDirectory = System.IO.Path.GetDirectoryName(FileName); }
            catch (System.ArgumentException) { }
            if (System.IO.Directory.Exists(fileDirectory))
            {
                openFileDialog1.InitialDirectory = fileDirectory;
                saveFileDialog1.InitialDirectory = fileDirectory;
            }
            // Seeding both dialogs with the typed text makes either one open on it.
            openFileDialog1.FileName = FileName;
            saveFileDialog1.FileName = FileName;

            if (ShowSaveDialog)
            {
                if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The text box changes only when the user confirms with OK.
                    FileName = saveFileDialog1.FileName;
                }
            }
            else
            {
                if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FileName = openFileDialog1.FileName;
                }
            }
        }
    }
}
