using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Belmebex.Base;
using Belmebex.Base.Controls;
using Belmebex.Utilities;

namespace Belmebex.Especs
{
    /// <summary>
    /// Allows the user to select a section from a number of sources.
    /// </summary>
    public class MultiSourceSectionSelector : UserControl, ISectionSelector, INotifyPropertyChanged
    {
        /// <summary>
        /// At most one selector is active. Only the active one is made visible, and the
        /// ISectionSelector members forward to it.
        /// </summary>
        private ISectionSelector currentSelector;
        private IContainer components;
        private Label labelSource;
        private ComboBox comboBoxSource;
        private Panel panelSectionSelectors;

        public MultiSourceSectionSelector()
        {
            InitializeComponent();
            // The selectors must exist before the data source is assigned, because a change of
            // source selection calls SetSectionSelector, which hands these properties to
            // CurrentSelector.
            AddSectionSelectors();

            // Items appear in the order of the enum's underlying values. Their display text comes
            // from comboBoxSource_Format.
            this.comboBoxSource.DataSource = Enum.GetValues(typeof(SectionSource));
        }

        #region ISectionSelector Members

        public event EventHandler<PathNeededEventArgs> BrowsePathNeeded;

        /// <summary>
        /// This is the name of the base document when SectionSource is BaseDocument
        /// </summary>
        public string BaseDocumentName
        {
            get { return BaseDocumentSectionSelector.BaseDocumentName; }
            set { BaseDocumentSectionSelector.BaseDocumentName = value; }
        }


        /// <summary>
        /// This is the base document whose sections will be selected among. User is allowed to select
        /// a base doc by name if this is set to null.
        /// </summary>
        [Browsable(false)]
        public BaseDocument BaseDocument
        {
            get { return BaseDocumentSectionSelector.BaseDocument; }
            set { BaseDocumentSectionSelector.BaseDocument = value; }
        }

        
        /// <summary>
        /// Determines whether to choose a section from the base document, from a file system directory, or no file source.
        /// </summary>
        [Category("Data")]
        [Description("Source to select section from.")]
        public SectionSource SectionSource
        {
            // Unboxes the selected item, so this requires the combo box to hold a selection.
            get { return (SectionSource)comboBoxSource.SelectedItem; }
            set 
            { 
                // Assigning only on change avoids raising SectionSource again and re-switching
                // selectors for the same value.
                if (value != SectionSource)
                    comboBoxSource.SelectedItem = value;
            }
        }


        /// <summary>
        /// Text of the selector which allows the user to pick between several section selectors
        /// </summary>
        [Category("Appearance")]
        [Description("Text to show in the source selector's label.")]
        public string SectionSourceLabelText
        {
            get { return labelSource.Text; }
            set { labelSource.Text = value; }
        }


        /// <summary>
        /// This is the currently selected / active section selector among the 
        /// available selectors.
        /// </summary>
        protected ISectionSelector CurrentSelector
        {
            get { return currentSelector; }
            set 
            {
                Section selected = null;

                if (currentSelector != null)
                {
                    // The selection is read before the old selector is hidden, so it can be
                    // matched in the new one.
                    selected = currentSelector.SelectedSection;
                    currentSelector.Visible = false;
                }

                currentSelector = value;

                if (currentSelector != null)
                {
                    currentSelector.Visible = true;

                    // retain selection if previously selected section
                    // matches section in new selector
                    if (selected != null)
                    {
                        // currentSelector already points at the new selector, so this match runs
                        // against it rather than the one just hidden.
                        SelectMatchingSection(selected);
                    }
                }
            }
        }

        /// <summary>
        /// This is the root directory from which the directory 
        /// selector will show its subdirectories and sections.
        /// </summary>
        [Category("Data")]
        [Description("Root directory when choosing section from the file system.")]
        public string RootDirectory
        {
            // Forwards to the file selector whether or not it is active, so the root can be set
            // before File is chosen as the source.
            get { return FileSectionSelector.RootDirectory; }
            set { FileSectionSelector.RootDirectory = value; }
        }

        /// <summary>
        /// This is the path to a particular section in the file selector's root directory.
        /// It can be set in any form as long as it's still pointing at a relative file path
        /// in the root directory. It will be set so as to display the full normalized path 
        /// for a file that was pointed at by something like ../relpath/section.doc.
        /// Or the path can be an absolute path as long as it's a subpath of the root directory.
        /// </summary>
        [Browsable(false)]
        public string SelectedPath
        {
            get { return FileSectionSelector.SelectedPath; }
            set { FileSectionSelector.SelectedPath = value; }
        }

        /// <summary>
        /// Selects sections among those in the base document. No sections are selected
        /// if user didn't enter a base document name
        /// </summary>
        protected BaseDocumentSectionSelector BaseDocumentSectionSelector { get; set; }


        /// <summary>
        /// Selects sections among those in a root directory in the file system.
        /// Sections correspond to the files in that directory.
        /// </summary>
        protected FileSectionSelector FileSectionSelector { get; set; }

        #endregion


        private void comboBoxSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This is raised after the switch, so handlers that read SelectedSection here
            // see the new selector.
            SetSectionSelector();
            OnPropertyChanged("SectionSource");
        }

        private void AddSectionSelectors()
        {
            // base doc
            BaseDocumentSectionSelector = GetBaseDocumentSectionSelector();
            BaseDocumentSectionSelector.BaseDocumentSelectorLabelText = "Base document:";
            BaseDocumentSectionSelector.Dock = DockStyle.Fill;
            BaseDocumentSectionSelector.Location = new System.Drawing.Point(0, 0);
            BaseDocumentSectionSelector.Name = "baseDocumentSectionSelector";
            BaseDocumentSectionSelector.SectionSelectorLabelText = "Section:";
            BaseDocumentSectionSelector.SelectedSectionNumber = "";
            BaseDocumentSectionSelector.Size = new Size(200, 200);
            BaseDocumentSectionSelector.TabIndex = 2;
            // Both selectors fill the same panel and start hidden. Only the one assigned to
            // CurrentSelector is shown.
            BaseDocumentSectionSelector.Visible = false;
            BaseDocumentSectionSelector.PropertyChanged +=
                new PropertyChangedEventHandler(sectionSelector_PropertyChanged);
            BaseDocumentSectionSelector.SectionDoubleClicked +=
                new EventHandler(sectionSelector_SectionDoubleClicked);

            panelSectionSelectors.Controls.Add(BaseDocumentSectionSelector);

            // file section selector
            FileSectionSelector = GetFileSectionSelector();
            FileSectionSelector.Dock = DockStyle.Fill;
            FileSectionSelector.DocumentSelectorLabel = "Document:";
            FileSectionSelector.Location = new System.Drawing.Point(0, 0);
            FileSectionSelector.Name = "fileSectionSelector";
            FileSectionSelector.RootDirectory = "";
            FileSectionSelector.RootDirectorySelectorLabel = "Root directory for documents:";
            FileSectionSelector.SelectedSectionNumber = "";
            FileSectionSelector.Size = new Size(200, 200);
            FileSectionSelector.TabIndex = 2;
            FileSectionSelector.Visible = false;
            FileSectionSelector.PropertyChanged +=
                new PropertyChangedEventHandler(sectionSelector_PropertyChanged);
            FileSectionSelector.BrowsePathNeeded += fileSectionSelector_BrowsePathNeeded;
            FileSectionSelector.SectionDoubleClicked +=
                new EventHandler(sectionSelector_SectionDoubleClicked);

            panelSectionSelectors.Controls.Add(FileSectionSelector);
        }

        /// <summary>
        /// This is called from the constructor, so an override runs before a derived class's
        /// constructor body and cannot rely on fields set there.
        /// </summary>
        protected virtual BaseDocumentSectionSelector GetBaseDocumentSectionSelector()
        {
            return new BaseDocumentSectionSelector();
        }


        protected virtual FileSectionSelector GetFileSectionSelector()
        {
            return new FileSectionSelector();
        }


        private void SetSectionSelector()
        {
            switch (SectionSource)
            {
                case SectionSource.BaseDocument:
                    CurrentSelector = BaseDocumentSectionSelector;
                    break;
                case SectionSource.File:
                    CurrentSelector = FileSectionSelector;
                    break;
                // CurrentSelector is left as it was, so the previous selector stays visible and
                // active.
                default:
                    // no selector
                    break;
            }
        }

        private void comboBoxSource_Format(object sender, ListControlConvertEventArgs e)
        {
            var item = (SectionSource)e.ListItem;
            e.Value = EnumUtilities.GetEnumDescription(item);
        }


        #region ISectionSelector Members

        public event EventHandler SectionDoubleClicked;

        /// <summary>
        /// This and the following members forward to the active selector and need one to exist. The
        /// field is null until a source has been applied.
        /// </summary>
        public SectionCollection Sections
        {
            get { return currentSelector.Sections; }
        }


        [Browsable(false)]
        public Section SelectedSection
        {
            get { return CurrentSelector.SelectedSection; }
            set { CurrentSelector.SelectedSection = value; }
        }


        public string SelectedSectionNumber
        {
            get { return CurrentSelector.SelectedSectionNumber; }
            set { CurrentSelector.SelectedSectionNumber = value; }
        }


        public void DisableSectionsNotIn(SectionCollection sections)
        {
            if (sections == null)
                throw new ArgumentNullException("sections");

            CurrentSelector.DisableSectionsNotIn(sections);
        }


        public void EnableAllSections(bool enable)
        {
            CurrentSelector.EnableAllSections(enable);
        }


        public void SelectMatchingSection(Section section)
        {
            CurrentSelector.SelectMatchingSection(section);
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnSectionDoubleClicked(EventArgs args)
        {
            if (SectionDoubleClicked != null)
                SectionDoubleClicked(this, args);
        }


        protected virtual void OnBrowsePathNeeded(PathNeededEventArgs args)
        {
            var handler = BrowsePathNeeded;
            if (handler != null)
                handler(this, args);

        }

        void sectionSelector_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these four names are passed on, under the same name. The sender isn't checked,
            // so a change in the hidden selector, such as RootDirectory set while the base
            // document is the source, is still reported.
            if (e.PropertyName == "SelectedSectionNumber" ||
                e.PropertyName == "BaseDocumentName" ||
                e.PropertyName == "RootDirectory" ||
                e.PropertyName == "SelectedPath")
            {
                OnPropertyChanged(e.PropertyName);
            }
        }



        void sectionSelector_SectionDoubleClicked(object sender, EventArgs e)
        {
            OnSectionDoubleClicked(e);
        }

        #endregion

        void fileSectionSelector_BrowsePathNeeded(object sender, PathNeededEventArgs e)
        {
            OnBrowsePathNeeded(e);
        }

        #region Component Designer generated code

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
            this.components = new System.ComponentModel.Container();
            this.labelSource = new System.Windows.Forms.Label();
            this.comboBoxSource = new System.Windows.Forms.ComboBox();
            this.panelSectionSelectors = new System.Windows.Forms.Panel();
            this.panelSectionSelectors.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSource
            // 
            this.labelSource.AutoSize = true;
            this.labelSource.Location = new System.Drawing.Point(-3, 3);
            this.labelSource.Name = "labelSource";
            this.labelSource.Size = new System.Drawing.Size(81, 13);
            this.labelSource.TabIndex = 0;
            this.labelSource.Text = "Source:";
            // 
            // comboBoxSource
            // 
            this.comboBoxSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSource.FormattingEnabled = true;
            this.comboBoxSource.Location = new System.Drawing.Point(81, 0);
            this.comboBoxSource.Name = "comboBoxSource";
            this.comboBoxSource.Size = new System.Drawing.Size(219, 21);
            this.comboBoxSource.TabIndex = 1;
            this.comboBoxSource.SelectedIndexChanged += new System.EventHandler(this.comboBoxSource_SelectedIndexChanged);
            this.comboBoxSource.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.comboBoxSource_Format);
            // 
            // panelSectionSelectors
            // 
            this.panelSectionSelectors.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelSectionSelectors.Location = new System.Drawing.Point(0, 27);
            this.panelSectionSelectors.Name = "panelSectionSelectors";
            this.panelSectionSelectors.Size = new System.Drawing.Size(297, 270);
            this.panelSectionSelectors.TabIndex = 3;
            // 
            // MultiSourceSectionSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxSource);
            this.Controls.Add(this.labelSource);
            this.Controls.Add(this.panelSectionSelectors);
            this.Name = "MultiSourceSectionSelector";
            this.Size = new System.Drawing.Size(300, 300);
            this.panelSectionSelectors.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion


        /// <summary>
        /// Explicit implementation that maps the interface's Visible onto Control.Visible, which
        /// the CurrentSelector setter uses to show and hide selectors.
        /// </summary>
        bool ISectionSelector.Visible
        {
            get
            {
                return Visible;
            }
            set
            {
                Visible = value;
            }
        }
    }
}
