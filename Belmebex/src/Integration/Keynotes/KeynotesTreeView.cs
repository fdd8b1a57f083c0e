using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Belmebex.Base;
using Belmebex.Base.Collections;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.Utilities;
using Belmebex.Base.Controls;
using Belmebex.ErrorHandling;
using Belmebex.Properties;
using Belmebex.UserPermissions;

namespace Belmebex.Integration.Keynotes
{
    /// <summary>
    /// A tree view for displaying and managing keynotes.
    /// </summary>
    public partial class KeynotesTreeView : SectionTreeView
    {
        /// <summary>
        /// The key of the image to show in place of an annotation.
        /// </summary>
        private const string ImageKeyAnnotation = "Annotation";
        /// <summary>
        /// The key of the image to show in place of a keynote.
        /// </summary>
        private const string ImageKeyKeynote = "Keynote";
        /// <summary>
        /// The key of the image to show in place of a master keynote.
        /// </summary>
        private const string ImageKeyMasterKeynote = "KeynoteFromMaster";
        /// <summary>
        /// The key of the image to show in place of a suffix (organizer).
        /// </summary>
        private const string ImageKeySuffix = "Organizer";

        /// <summary>
        /// The id of the current section.
        /// </summary>
        private long activeSectionID = -1;

        /// <summary>
        /// Whether a project keynote export should happen.
        /// </summary>
        private bool exportPending;

        /// <summary>
        /// The master this tree is set to.
        /// </summary>
        private BaseDocument master;

        /// <summary>
        /// The project this tree is set to.
        /// </summary>
        private Project project;

        /// <summary>
        /// Whether a keynote file sync should happen.
        /// </summary>
        private bool syncPending;

        #region Events

        /// <summary>
        /// Occurs when the user adds a keynote.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs when the user adds a keynote.")]
        public event EventHandler<KeynoteEventArgs> KeynoteAdded;

        /// <summary>
        /// Occurs when the user modifies a keynote.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs when the user modifies a keynote.")]
        public event EventHandler<KeynoteEventArgs> KeynoteModified;

        /// <summary>
        /// Occurs when the user removes a keynote.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs when the user removes a keynote.")]
        public event EventHandler<KeynoteEventArgs> KeynoteRemoved;

        /// <summary>
        /// Occurs when a time-consuming process completes, such as a sync to the keynote file.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs when a time-consuming process completes, such as a sync to the keynote file.")]
        public event EventHandler<EventArgs<string>> ProcessCompleted;

        /// <summary>
        /// Occurs when a time-consuming process starts, such as a sync to the keynote file.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs when a time-consuming process starts, such as a sync to the keynote file.")]
        public event EventHandler<EventArgs<string>> ProcessStarted;

        #endregion Events

        #region Initialization

        /// <summary>
        /// Initialises a new instance of the <see cref="KeynotesTreeView"/> class.
        /// </summary>
        public KeynotesTreeView()
        {
            InitializeComponent();

            // Settings must exist before any view text is built, because SectionNumberSpacing
            // reads it.
            Settings = new KeynoteExportOptions();

            AutoExpandRootNodes = true;
            EnableKeynoteContextMenus = true;

            LoadFilter();

            project = null;
            master = null;

            // An empty KeynoteTree is installed at once so that KeynoteTree and Keynotes have a
            // tree to read from before any master or project is set.
            SetData(new KeynoteTree(null));
        }

        #endregion Initialization

        #region Properties

        /// <summary>
        /// Gets or sets the id of the current section.
        /// </summary>
        public long ActiveSection
        {
            get { return activeSectionID; }
            set
            {
                // The filter is updated before refreshing so RefreshViewNodes uses the new
                // section, and sections are rechecked afterwards because refreshing rebuilds their
                // checkboxes.
                if (activeSectionID != value)
                {
                    activeSectionID = value;
                    UpdateFilter();
                    RefreshViewNodes();
                    CheckSectionsHavingSelectedKeynotes();
                }
            }
        }

        /// <summary>
        /// Gets the current keynote if selected.
        /// </summary>
        public Keynote CurrentKeynote
        {
            get
            {
                DataTreeViewNode node = SelectedNode as DataTreeViewNode;
                if (node == null)
                    return null;

                return node.DataTreeNode.Data as Keynote;
            }
        }

        /// <summary>
        /// Gets or sets the current section.
        /// </summary>
        public long CurrentSection
        {
            get
            {
                // -1 means "no section", the same value GetNodeSectionId returns for divisions and
                // unrecognised nodes.
                if (SelectedNode == null)
                {
                    return -1;
                }
                
                DataTreeViewNode node = SelectedNode as DataTreeViewNode;
                return GetNodeSectionId(node.DataTreeNode);
            }
            set
            {
                // Skips reselection when the id already matches, so a repeated set causes no
                // scrolling or selection events.
                if (CurrentSection == value)
                {
                    return;
                }

                SelectSection(value);
            }
        }

        /// <summary>
        /// Gets the current suffix.
        /// </summary>
        public string CurrentSuffix
        {
            get
            {
                DataTreeViewNode node = SelectedNode as DataTreeViewNode;
                if (node == null)
                {
                    return string.Empty;
                }

                DataTreeNode dataNode = node.DataTreeNode;

                // Resolution order: a section gives its first suffix, the annotations root gives
                // the first suffix under -2, a suffix node gives its own text, and a keynote gives
                // its suffix. Anything else gives an empty string.
                Section section = dataNode.Data as Section;
                if (section != null)
                {
                    // If a section is selected, return the suffix of its first child.
                    return GetFirstSuffix(section.Id);
                }
                else if (dataNode.Name == "Z_ANNOTATIONS")
                {
                    // If the root annotations node is selected, return the suffix of its first child.
                    return GetFirstSuffix(Keynote.AnnotationSectionID);
                }
                
                string text = dataNode.Data as string;
                if (!string.IsNullOrEmpty(text))
                {
                    // If a suffix is selected, return its text.
                    return text;
                }
                
                Keynote keynote = dataNode.Data as Keynote;
                if (keynote != null)
                {
                    // If a keynote is selected, return its suffix.
                    return keynote.Suffix;
                }
                
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets whether the right-click context menus are usable by the user
        /// for adding, removing, and modifying keynotes.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool EnableKeynoteContextMenus { get; set; }

        /// <summary>
        /// Gets the list of keynotes in this tree view.
        /// </summary>
        public KeynoteSet Keynotes
        {
            get
            {
                if (KeynoteTree != null)
                {
                    return KeynoteTree.Keynotes;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the keynote tree view from the base, cast to its full type.
        /// </summary>
        public KeynoteTree KeynoteTree
        {
            get
            {
                return DataTree as KeynoteTree;
            }
        }

        /// <summary>
        /// Gets or sets whether all sections are shown.
        /// </summary>
        public bool ShowAllSections
        {
            get
            {
                return (KeynoteNodeFilter == null ? true : KeynoteNodeFilter.ShowAllSections);
            }
            set
            {
                // Without a filter the value can't be stored, so the setter does nothing and the
                // getter keeps reporting true.
                if (KeynoteNodeFilter == null) return;

                bool oldValue = KeynoteNodeFilter.ShowAllSections;

                if (value != oldValue)
                {
                    KeynoteNodeFilter.ShowAllSections = value;
                    // The filter is saved before refreshing, so the choice persists even if the
                    // refresh throws.
                    SaveFilter();
                    RefreshViewNodes();
                    CheckSectionsHavingSelectedKeynotes();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether master keynotes are shown.
        /// </summary>
        public bool ShowMasterKeynotes
        {
            get
            {
                return (KeynoteNodeFilter == null ? true : KeynoteNodeFilter.ShowMasterKeynotes);
            }
            set
            {
                if (KeynoteNodeFilter == null) return;

                bool oldValue = KeynoteNodeFilter.ShowMasterKeynotes;

                if (value != oldValue)
                {
                    KeynoteNodeFilter.ShowMasterKeynotes = value;
                    SaveFilter();
                    RefreshViewNodes();
                    CheckSectionsHavingSelectedKeynotes();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether unchecked keynotes are shown.
        /// </summary>
        public bool ShowUncheckedKeynotes
        {
            get
            {
                return (KeynoteNodeFilter == null ? true : KeynoteNodeFilter.ShowUncheckedKeynotes);
            }
            set
            {
                if (KeynoteNodeFilter == null) return;

                bool oldValue = KeynoteNodeFilter.ShowUncheckedKeynotes;

                if (value != oldValue)
                {
                    KeynoteNodeFilter.ShowUncheckedKeynotes = value;
                    SaveFilter();
                    RefreshViewNodes();
                    CheckSectionsHavingSelectedKeynotes();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to unload keynotes when a section is collapsed.
        /// </summary>
        public bool UnloadKeynotesOnCollapse { get; set; }

        /// <summary>
        /// Gets or sets the keynote node filter.
        /// </summary>
        internal KeynoteTreeNodeFilter KeynoteNodeFilter
        {
            get
            {
                return Filter as KeynoteTreeNodeFilter;
            }
            set
            {
                Filter = value;
            }
        }

        /// <summary>
        /// Gets or sets the current keynote export settings.
        /// </summary>
        internal KeynoteExportOptions Settings { get; set; }

        /// <summary>
        /// Gets the section number spacing to use for displaying section numbers.
        /// </summary>
        protected SectionNumberSpacing SectionNumberSpacing
        {
            get
            {
                // Project formatting applies only when a project is open and the export option
                // asks for it. Master and empty trees always use None.
                if (project != null && Settings.UseProjectSectionNumberFormatting)
                {
                    return project.GetSectionNumberSpacing();
                }
                else
                {
                    return SectionNumberSpacing.None;
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds a new keynote.
        /// </summary>
        /// <param name="sectionId">The id of the section to use, or -1 to use the section from
        /// which the "add keynote" request was issued.</param>
        /// <param name="tagId">The checklist tag id to associate with this keynote, or -1 if none.</param>
        /// <param name="defaultValue">The keynote value that should be used by default.</param>
        /// <param name="allowKeepOpen">Whether the add keynote form should allow keeping open to add
        /// more keynotes.</param>
        public Keynote AddKeynote(long sectionId = -1, int tagId = -1, string defaultValue = "", bool allowKeepOpen = true)
        {
            if (sectionId == -1)
            {
                sectionId = CurrentSection;
            }

            // This check runs before the -1 test below. A section id of -1, meaning nothing
            // selected, is passed to CanModifyKeynotes first.
            if (!VerifyKeynotesModifiable(sectionId))
                return null;

            // Selecting the section routes CurrentSuffix and the form's suffix to that section.
            // CurrentSection is read back below because the selection does not move when no node
            // exists for the id.
            CurrentSection = sectionId;

            long section = CurrentSection;

            if (section == -1)
            {
                ErrorReporter.ShowMessage("Select a section or suffix to add the keynote under first.");
                return null;
            }

            // Load keynotes for the current section.
            LoadKeynotes(sectionId);

            string suffix = CurrentSuffix;
            // The next modifier is computed within the suffix group, so the new keynote follows
            // the last existing one under that suffix.
            int suffixModifier = this.Keynotes.GetKeynotesBySection(section).GetNextSuffixModifier(suffix);

            // Open the new keynote form.
            KeynoteNewForm keynoteNewForm = new KeynoteNewForm(this.Keynotes, section, suffix,
                suffixModifier, defaultValue, tagId, allowKeepOpen);

            Form form = this.GetParentForm();
            if (form == null)
            {
                keynoteNewForm.ShowDialog();
            }
            else
            {
                keynoteNewForm.Owner = form;
                keynoteNewForm.ShowDialog(form);
            }

            Keynote keynote = keynoteNewForm.Keynote;

            // A null result means the user cancelled the form, and no event is raised.
            if (keynote != null)
            {
                OnKeynoteAdded(new KeynoteEventArgs(keynote));
            }
            
            return keynote;
        }
        
        /// <summary>
        /// Determines if the specified tree node can be checked.
        /// </summary>
        /// <param name="node">The node in question.</param>
        /// <param name="userAction">Whether the node check state is being changed directly
        /// by a user click.</param>
        /// <param name="cascade">Whether the node check state is being changed by a cascade
        /// from checking/unchecking the node's parent.</param>
        /// <returns><c>True</c> if the node can be checked; <c>false</c> otherwise.</returns>
        public override bool CanCheckNode(ExtendedTreeNode node, bool userAction, bool cascade)
        {
            DataTreeNode dataNode = ((DataTreeViewNode)node).DataTreeNode;

            object data = dataNode.Data;

            // User clicks are refused outright when checking is disabled. Programmatic and cascade
            // checks still go through the section test below.
            if (userAction && !UserCanCheckNodes)
            {
                return false;
            }

            if ((userAction || cascade) && data is Keynote)
            {
                Keynote keynote = (Keynote)data;

                // A message is shown only for a direct user click. A cascade from a parent
                // checkbox fails silently, so checking a section does not raise one message per
                // locked keynote.
                if (!VerifyKeynotesModifiable(keynote.SectionId, userAction && !cascade))
                {
                    return false;
                }
            }

            return base.CanCheckNode(node, userAction, cascade);
        }
        
        /// <summary>
        /// Determines whether the specified keynote can be moved down.
        /// </summary>
        /// <param name="keynote">The keynote in question.</param>
        /// <returns><c>True</c> if the keynote can be moved down; <c>false</c> otherwise.</returns>
        public bool CanMoveKeynoteDown(Keynote keynote)
        {
            if (keynote == null)
                return false;

            DataTreeViewNode node = GetKeynoteNode(keynote);

            if (node == null)
                return false;

            // Adjacency uses the next visible node. A keynote hidden by the filter, or a collapsed
            // group, changes what counts as the neighbour.
            DataTreeViewNode nextNode = node.NextVisibleNode as DataTreeViewNode;
            if (nextNode == null)
                return false;

            Keynote nextKeynote = nextNode.DataTreeNode.Data as Keynote;
            if (nextKeynote == null)
                return false;

            // Moving is limited to keynotes that share a suffix, so a keynote never swaps into
            // another suffix group.
            if (nextKeynote.Suffix != keynote.Suffix)
                return false;

            return true;
        }

        /// <summary>
        /// Determines whether the specified keynote can be moved up.
        /// </summary>
        /// <param name="keynote">The keynote in question.</param>
        /// <returns><c>True</c> if the keynote can be moved up; <c>false</c> otherwise.</returns>
        public bool CanMoveKeynoteUp(Keynote keynote)
        {
            if (keynote == null)
                return false;

            DataTreeViewNode node = GetKeynoteNode(keynote);

            if (node == null)
                return false;

            DataTreeViewNode previousNode = node.PrevVisibleNode as DataTreeViewNode;
            if (previousNode == null)
                return false;

            Keynote previousKeynote = previousNode.DataTreeNode.Data as Keynote;
            if (previousKeynote == null)
                return false;

            // Moving is limited to keynotes that share a suffix, so a keynote never swaps into
            // another suffix group.
            if (previousKeynote.Suffix != keynote.Suffix)
                return false;

            return true;
        }

        /// <summary>
        /// Copies the specified keynote.
        /// </summary>
        public void CopyKeynote(Keynote keynote)
        {
            if (keynote == null)
                return;

            if (!VerifyKeynotesModifiable(keynote.SectionId))
                return;

            if (!Permission.HavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Create, true))
                return;

            long section = keynote.SectionId;
            string suffix = keynote.Suffix;
            // Unlike AddKeynote, the modifier here comes from the keynote's own collection with no
            // suffix given. The section's keynotes are not loaded first.
            int suffixModifier = keynote.Collection.GetNextSuffixModifier();
            string value = keynote.Value;
            int tagId = keynote.TagId;

            // Open the new keynote form.
            KeynoteNewForm keynoteNewForm = new KeynoteNewForm(this.Keynotes, section, suffix, suffixModifier,
                value, tagId, true);

            Form form = this.GetParentForm();
            if (form == null)
            {
                keynoteNewForm.ShowDialog();
            }
            else
            {
                keynoteNewForm.Owner = form;
                keynoteNewForm.ShowDialog(form);
            }

            Keynote newKeynote = keynoteNewForm.Keynote;

            if (newKeynote != null)
            {
                OnKeynoteAdded(new KeynoteEventArgs(newKeynote));
            }
        }

        /// <summary>
        /// Copies the selected keynote.
        /// </summary>
        public void CopySelectedKeynote()
        {
            Keynote keynote = CurrentKeynote;

            if (keynote == null)
            {
                ErrorReporter.ShowMessage("Select a keynote to copy first.");
                return;
            }

            if (!VerifyKeynotesModifiable(keynote.SectionId))
                return;

            CopyKeynote(keynote);
        }

        /// <summary>
        /// Edits the specified keynote.
        /// </summary>
        public void EditKeynote(Keynote keynote)
        {
            if (keynote == null)
                return;

            if (!VerifyKeynotesModifiable(keynote.SectionId))
                return;

            if (!Permission.HavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Modify, true))
                return;

            // Open the edit keynote form.
            KeynoteEditForm keynoteEditForm = new KeynoteEditForm(this.Keynotes, keynote);

            Form form = this.GetParentForm();
            DialogResult result = DialogResult.Cancel;
            if (form == null)
            {
                result = keynoteEditForm.ShowDialog();
            }
            else
            {
                keynoteEditForm.Owner = form;
                result = keynoteEditForm.ShowDialog(form);
            }

            // Only a confirmed edit reselects the keynote and raises KeynoteModified. Its node may
            // have been rebuilt, so it is looked up again.
            if (result == DialogResult.OK)
            {
                DataTreeViewNode node = GetKeynoteNode(keynote);
                if (node != null)
                {
                    SelectedNode = node;
                }
                OnKeynoteModified(new KeynoteEventArgs(keynote));
            }
        }

        /// <summary>
        /// Edits the current keynote.
        /// </summary>
        public void EditSelectedKeynote()
        {
            Keynote keynote = CurrentKeynote;

            if (keynote != null)
            {
                EditKeynote(keynote);
            }
        }

        /// <summary>
        /// Exports the keynotes in this tree to a file chosen by the user.
        /// </summary>
        /// <param name="path">The path to export to.</param>
        public void Export(string path)
        {
            SuspendUpdate();
            try
            {
                // Create a new save file dialog.
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.DefaultExt = ".txt";
                saveFileDialog.AddExtension = true;

                string keynoteTitle = this.KeynoteTree.Keynotes.GetName();

                keynoteTitle = StringUtilities.MakeValidFileName(keynoteTitle);

                // Concatenated without a separator, so path must already end with one. For
                // example, "Out\" with a title of "Level 1" gives "Out\Level 1 Keynotes", and the
                // dialog adds ".txt". The title has already passed through MakeValidFileName so it
                // can't inject invalid characters.
                saveFileDialog.FileName = path + keynoteTitle + " Keynotes";
                saveFileDialog.Filter = FileKeynoteSet.ImportExportFileFilter;

                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The export does not run here. OnAfterLoadChildren runs it after
                    // LoadAllNodesAsync completes, so the exporter sees every keynote rather than
                    // only the sections the user has expanded. The path is stored in Settings,
                    // which is what ExportKeynotes receives.
                    exportPending = true;
                    this.Settings.ExportFilePath = saveFileDialog.FileName;

                    DataTree.LoadAllNodesAsync();
                }
            }
            catch (Exception error)
            {
                ErrorReporter.ReportError(error);
            }
            // Reached even after an exception, because the catch reports the error and does not
            // rethrow. The suspension from the top of the method is therefore always released.
            ResumeUpdate();
        }

        /// <summary>
        /// Returns the tree view node corresponding to the Annotations node.
        /// </summary>
        /// <returns>The tree view node corresponding to the Annotations node.</returns>
        public DataTreeViewNode GetAnnotationsNode()
        {
            return GetViewNode(this.KeynoteTree.GetAnnotationsNode());
        }

        /// <summary>
        /// Returns the tree view node corresponding to the specified division.
        /// </summary>
        /// <param name="division">The division in question.</param>
        /// <returns>The tree view node corresponding to the division, or <c>null</c>
        /// if the node does not exist.</returns>
        public DataTreeViewNode GetDivisionNode(BaseDocumentDivision division)
        {
            return GetDivisionNode(division.Id);
        }

        /// <summary>
        /// Returns the tree view node corresponding to the specified division.
        /// </summary>
        /// <param name="divisionId">The id of the division in question.</param>
        /// <returns>The tree view node corresponding to the division, or <c>null</c>
        /// if the node does not exist.</returns>
        public DataTreeViewNode GetDivisionNode(int divisionId)
        {
            return GetViewNode(this.KeynoteTree.GetDivisionNode(divisionId));
        }

        /// <summary>
        /// Gets the first suffix of the specified section
        /// or the default suffix if no keynotes are loaded.
        /// </summary>
        /// <param name="sectionId">The id of the section in question.</param>
        /// <returns>The suffix of the first keynote in the section, if the section has keynotes;
        /// otherwise the default suffix.</returns>
        public string GetFirstSuffix(long sectionId)
        {
            Base.Controls.DataTreeViewNode sectionNode = GetSectionNode(sectionId);

            if (sectionNode == null)
                return string.Empty;

            // An unloaded section has no keynote nodes to inspect, so the default suffix for the
            // id is used instead of an empty string.
            if (!this.Keynotes.AreKeynotesLoaded(sectionId))
            {
                return Keynote.GetDefaultSuffix(sectionId);
            }

            DataTreeViewNode firstKeynoteNode = sectionNode.FirstNode as DataTreeViewNode;

            if (firstKeynoteNode == null)
            {
                return Keynote.GetDefaultSuffix(sectionId);
            }
            else
            {
                // The suffix is read from the first child node's name, since suffix group nodes
                // are keyed by their suffix text.
                return firstKeynoteNode.DataTreeNode.Name;
            }
        }

        /// <summary>
        /// Returns the tree view node corresponding to the specified keynote.
        /// </summary>
        /// <param name="keynote">The keynote in question.</param>
        /// <returns>The tree view node corresponding to the keynote, or <c>null</c>
        /// if the node does not exist.</returns>
        public DataTreeViewNode GetKeynoteNode(Keynote keynote)
        {
            return GetViewNode(this.KeynoteTree.GetKeynoteNode(keynote));
        }

        /// <summary>
        /// Returns the tree view node corresponding to the specified keynote.
        /// </summary>
        /// <param name="keynoteKey">The key of the keynote in question.</param>
        /// <returns>The tree view node corresponding to the keynote, or <c>null</c>
        /// if the node does not exist.</returns>
        public DataTreeViewNode GetKeynoteNode(string keynoteKey)
        {
            return GetViewNode(this.KeynoteTree.GetKeynoteNode(keynoteKey));
        }

        /// <summary>
        /// Gets the master file this keynote tree is set to.
        /// </summary>
        /// <returns>The current master this tree is set to.</returns>
        public BaseDocument GetMaster()
        {
            return master;
        }

        /// <summary>
        /// Gets the project this keynote tree is set to.
        /// </summary>
        /// <returns>The project this tree is set to.</returns>
        public Project GetProject()
        {
            return project;
        }

        /// <summary>
        /// Returns the tree view node corresponding to the specified section.
        /// </summary>
        /// <param name="section">The section in question.</param>
        /// <returns>The tree view node corresponding to the section, or <c>null</c>
        /// if the node does not exist.</returns>
        public DataTreeViewNode GetSectionNode(Section section)
        {
            DataTreeViewNode divNode = GetDivisionNode(section.GetDivision());

            if (divNode == null)
                return null;

            // Section nodes are keyed inside their division by display number, so a change to
            // GetDisplayNumber changes this lookup.
            return divNode.Nodes[section.GetDisplayNumber()] as DataTreeViewNode;
        }

        /// <summary>
        /// Loads the keynote filter and makes it the current one.
        /// </summary>
        public void LoadFilter()
        {
            // An existing filter is kept, so settings already loaded or changed survive SetData
            // and SetKeynotes.
            if (Filter == null)
            {
                Filter = new KeynoteTreeNodeFilter();
            }

            UpdateFilter();
        }

        /// <summary>
        /// Moves the specified keynote down.
        /// </summary>
        /// <param name="keynote">The keynote to move.</param>
        public void MoveKeynoteDown(Keynote keynote)
        {
            if (keynote == null)
                return;

            if (!VerifyKeynotesModifiable(keynote.SectionId))
                return;

            DataTreeViewNode node = GetKeynoteNode(keynote);

            if (node == null)
                return;

            DataTreeViewNode nextNode = node.NextVisibleNode as DataTreeViewNode;
            if (nextNode == null)
                return;

            Keynote nextKeynote = nextNode.DataTreeNode.Data as Keynote;
            if (nextKeynote == null)
                return;

            SuspendUpdate();
            // The swap changes the keynote set. The view updates through the tree events once
            // ResumeUpdate runs.
            this.Keynotes.SwapKeynotes(keynote, nextKeynote);
            ResumeUpdate();
        }

        /// <summary>
        /// Moves the specified keynote up.
        /// </summary>
        /// <param name="keynote">The keynote to move.</param>
        public void MoveKeynoteUp(Keynote keynote)
        {
            if (keynote == null)
                return;

            if (!VerifyKeynotesModifiable(keynote.SectionId))
                return;

            DataTreeViewNode node = GetKeynoteNode(keynote);

            if (node == null)
                return;

            DataTreeViewNode previousNode = node.PrevVisibleNode as DataTreeViewNode;
            if (previousNode == null)
                return;

            Keynote previousKeynote = previousNode.DataTreeNode.Data as Keynote;
            if (previousKeynote == null)
                return;

            SuspendUpdate();
            this.Keynotes.SwapKeynotes(keynote, previousKeynote);
            ResumeUpdate();
        }

        /// <summary>
        /// Refreshes the tree node with the given section id.
        /// </summary>
        /// <param name="sectionId">The id of the section to refresh.</param>
        public void RefreshSectionNode(long sectionId)
        {
            DataTreeNode sectionNode = this.KeynoteTree.GetSectionNode(sectionId);

            if (sectionNode == null)
                return;

            if (sectionNode.Data is ProjectSection)
            {
                ProjectSection section = (ProjectSection)sectionNode.Data;

                section.Refresh();
                sectionNode.Text = section.GetTitle();
            }
            else if (sectionNode.Data is BaseDocumentSection)
            {
                BaseDocumentSection section = (BaseDocumentSection)sectionNode.Data;

                section.RefreshProperties();
                sectionNode.Text = section.GetTitle();
            }

            RefreshViewNode(sectionNode, false);
        }

        /// <summary>
        /// Refreshes the keynote sections shown in the tree view.
        /// </summary>
        public void RefreshSectionList()
        {
            try
            {
                if (this.Keynotes != null)
                {
                    SuspendUpdate();
                    this.Keynotes.ReloadSections();
                    RefreshViewNodes();
                    CheckSectionsHavingSelectedKeynotes();
                    ResumeUpdate();
                }
            }
            catch (Exception error)
            {
                ErrorReporter.ReportError(error);
            }
        }

        /// <summary>
        /// Removes the specified keynote if one is selected after the user is prompted to do so.
        /// </summary>
        /// <param name="keynote">The keynote to remove.</param>
        public void RemoveKeynote(Keynote keynote)
        {
            if (keynote == null)
                return;

            if (!VerifyKeynotesModifiable(keynote.SectionId))
                return;

            if (!Permission.HavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Delete, true))
                return;

            // Removal is reported only when RemoveKeynote returns true, so a declined prompt
            // raises no event.
            if (this.Keynotes.RemoveKeynote(keynote, true, true))
            {
                OnKeynoteRemoved(new KeynoteEventArgs(keynote));
            }
        }

        /// <summary>
        /// Removes the current keynote if one is selected after the user is prompted to do so.
        /// </summary>
        public void RemoveSelectedKeynote()
        {
            Keynote keynote = CurrentKeynote;

            if (keynote != null)
            {
                RemoveKeynote(keynote);
            }
        }

        /// <summary>
        /// Saves the keynote filter.
        /// </summary>
        public void SaveFilter()
        {
            KeynoteNodeFilter.Save();
        }

        /// <summary>
        /// Selects the section with the specified id.
        /// </summary>
        /// <param name="sectionId">The id of the section to select.</param>
        public void SelectSection(long sectionId)
        {
            SuspendUpdate();

            Base.Controls.DataTreeViewNode node = GetSectionNode(sectionId);

            if (node != null)
            {
                SelectedNode = node;
                SelectedNode.EnsureVisible();
            }

            ResumeUpdate();
        }

        /// <summary>
        /// Sets the tree view data.
        /// </summary>
        /// <param name="tree">The new data source.</param>
        public override void SetData(Base.Collections.DataTree tree)
        {
            SuspendUpdate();
            
            base.SetData(tree);
            LoadFilter();
            CheckSectionsHavingSelectedKeynotes();
            
            ResumeUpdate();
        }

        /// <summary>
        /// Sets the keynote tree to the specified keynote set.
        /// </summary>
        /// <param name="keynoteSet">The new keynote set to use.</param>
        public void SetKeynotes(KeynoteSet keynoteSet)
        {
            ConsoleKeynoteSet consoleKeynoteSet = keynoteSet as ConsoleKeynoteSet;
            if (consoleKeynoteSet != null)
            {
                master = null;
                project = consoleKeynoteSet.Project;
                // Keynotes in a console set are read-only for checking. SetMaster and SetProject
                // set this back to true before each new set is applied.
                UserCanCheckNodes = false;
            }

            SuspendUpdate();
            // Tree events are detached while the view nodes are cleared and the new set is
            // installed, then re-attached before RefreshViewNodes. This keeps handlers from acting
            // on a half-built tree.
            UnsubscribeFromDataTreeEvents();

            Nodes.Clear();

            // KeynoteTree is never null here, because the constructor always installs a
            // KeynoteTree through SetData.
            this.KeynoteTree.SetKeynotes(keynoteSet);
            // The filter is reloaded after the new set is in place, so its active section is
            // resolved against the new set's sections.
            LoadFilter();

            SubscribeToDataTreeEvents();
            RefreshViewNodes();
            CheckSectionsHavingSelectedKeynotes();
            ResumeUpdate();
        }

        /// <summary>
        /// Sets the master file for this keynote tree view.
        /// </summary>
        /// <param name="baseDoc">The new master to set.</param>
        public void SetMaster(BaseDocument baseDoc)
        {
            if (master != null)
            {
                // The previous master's keynotes are cleared before the switch, so only the master
                // currently shown keeps keynotes in memory.
                master.ClearKeynotes();
            }

            this.project = null;
            this.master = baseDoc;

            // Reset before SetKeynotes, which turns checking off again when the set is a
            // ConsoleKeynoteSet.
            this.UserCanCheckNodes = true;

            SetKeynotes((baseDoc == null) ? null : baseDoc.GetKeynotes());
        }

        /// <summary>
        /// Sets the project for this keynote tree view.
        /// </summary>
        /// <param name="proj">The new project to set.</param>
        public void SetProject(Project proj)
        {
            // Detach from the old project's keynote set before the field is replaced. Otherwise
            // its check-in and sync events would keep driving this view after a project switch.
            UnsubscribeFromProjectKeynoteSetEvents(this.Keynotes as ProjectKeynoteSet);

            project = proj;
            master = null;

            // Reset before SetKeynotes, which turns checking off again when the set is a
            // ConsoleKeynoteSet.
            this.UserCanCheckNodes = true;

            ProjectKeynoteSet keynotes = null;
            if (proj != null)
            {
                keynotes = proj.GetKeynotes();
                // Subscribed before SetKeynotes loads the set, so check-in events raised while the
                // tree is built are already handled here.
                SubscribeToProjectKeynoteSetEvents(keynotes);
            }

            SetKeynotes(keynotes);
            SetKeynoteFileSync(proj == null ? string.Empty : proj.ProjectParameters.KeynoteFileName,
                proj == null ? false : proj.ProjectParameters.IsKeynoteFileSyncEnabled);

            RefreshSectionList();
        }

        /// <summary>
        /// Verifies that we can import keynotes. If the project is checked out by anyone,
        /// we will not be able to import.
        /// </summary>
        /// <returns><c>True</c> if we can import; <c>false</c> otherwise.</returns>
        internal bool VerifyCanImportKeynotes()
        {
            string ourName = EspecsApplicationSettings.AuthorName;

            ProjectKeynoteSet keynotes = this.Keynotes as ProjectKeynoteSet;

            if (keynotes != null)
            {
                // The user's own checkouts are excluded case-insensitively. Only other authors'
                // checkouts block an import, and each is listed in the message.
                List<string> authors = keynotes.GetCheckoutAuthors()
                    .Where(author => !author.Equals(ourName, StringComparison.CurrentCultureIgnoreCase)).ToList();

                if (authors.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();

                    sb.AppendLine("Cannot import keynotes because the following authors have sections checked out:");
                    sb.AppendLine();

                    foreach (string author in authors)
                    {
                        sb.AppendLine(author);
                    }

                    ErrorReporter.ShowMessage(sb.ToString(), MessageBoxIcon.Exclamation);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Verifies whether keynotes under the specified section id can be modified.
        /// Returns true if they can; otherwise shows a message to the user and returns false.
        /// </summary>
        /// <param name="sectionID">The id of the section to check.</param>
        /// <returns>True if the keynotes can be modified; false otherwise.</returns>
        public bool VerifyKeynotesModifiable(long sectionID)
        {
            return VerifyKeynotesModifiable(sectionID, true);
        }

        /// <summary>
        /// Verifies whether keynotes under the specified section id can be modified.
        /// Returns true if they can; otherwise shows a message to the user if instructed
        /// and returns false.
        /// </summary>
        /// <param name="sectionID">The id of the section to check.</param>
        /// <param name="showMessage"><c>True</c> to show a message to the user when the keynote
        /// cannot be modified.</param>
        /// <returns><c>True</c> if the keynotes can be modified; <c>false</c> otherwise.</returns>
        public bool VerifyKeynotesModifiable(long sectionID, bool showMessage)
        {
            string message;

            // The keynote set decides and supplies the reason text, which is shown unchanged.
            if (this.Keynotes.CanModifyKeynotes(sectionID, out message))
                return true;

            if (showMessage)
            {
                ErrorReporter.ShowMessage(message, MessageBoxIcon.Exclamation);
            }
            return false;
        }

        /// <summary>
        /// Checks in all sections to allow keynote modification.
        /// </summary>
        internal void CheckInAllSections()
        {
            if (project == null) return;

            ProjectKeynoteSet keynotes = this.Keynotes as ProjectKeynoteSet;

            if (keynotes != null)
            {
                SuspendUpdate();
                // Collapse every node before checking in. The check-in handler cancels any section
                // whose node is still expanded, so without this those sections would stay checked
                // out.
                CollapseAll();
                keynotes.CheckInAllSections();
                ResumeUpdate();
            }
        }

        /// <summary>
        /// Sets the keynote file sync.
        /// </summary>
        /// <param name="fileName">The keynote file name.</param>
        /// <param name="autoSync">Whether to do automatic syncing.</param>
        /// <returns>A message to display to prompt for sync, if necessary.</returns>
        internal string SetKeynoteFileSync(string fileName, bool autoSync)
        {
            ProjectKeynoteSet keynotes = this.Keynotes as ProjectKeynoteSet;

            if (keynotes == null)
            {
                return string.Empty;
            }

            string oldFileName = keynotes.KeynoteFileName;
            bool oldAutoSync = keynotes.UpdateKeynoteFileOnCheckIn;

            // The new values are stored before the comparison, so the caller gets the prompt text
            // after the change has already taken effect. Whether to sync now is left to the
            // caller.
            keynotes.KeynoteFileName = fileName;
            keynotes.UpdateKeynoteFileOnCheckIn = autoSync;

            string message = string.Empty;
            // Only a change that leaves auto-sync on produces a prompt. Turning sync on always
            // prompts. With sync already on, a new non-empty file name prompts; the comparison
            // ignores case, so "A.txt" to "a.txt" does not. Turning sync off, or clearing the file
            // name, returns an empty message.
            if (autoSync)
            {
                if (!oldAutoSync && autoSync)
                {
                    message = "Automatic keynote file syncing was turned on. Sync to keynote file now?";
                }
                else if (!string.Equals(oldFileName, fileName, StringComparison.OrdinalIgnoreCase) &&
                    !string.IsNullOrEmpty(fileName))
                {
                    message = "The keynote file location was changed. Sync to keynote file now?";
                }
            }

            return message;
        }

        /// <summary>
        /// Synchronizes the project keynotes with the project keynote file.
        /// </summary>
        internal void SyncWithKeynoteFile()
        {
            ProjectKeynoteSet keynotes = this.Keynotes as ProjectKeynoteSet;
            if (keynotes == null)
            {
                ErrorReporter.ShowMessage("Cannot sync with keynote file; keynotes are not set or are not e-SPECS project keynotes.");
                return;
            }
            if (project == null)
            {
                ErrorReporter.ShowMessage("Cannot sync with keynote file; no e-SPECS project is open.");
                return;
            }

            if (string.IsNullOrEmpty(keynotes.KeynoteFileName))
            {
                ErrorReporter.ShowMessage("This e-SPECS project does not have a keynote file set. To set the project's keynote file, click Project > Project Properties, go to the Project Settings tab, and click \"More project settings\".");
                return;
            }

            try
            {
                SuspendUpdate();
                
                // Checking in first runs the full check-in process. Every section collapses, and
                // any section still expanded is skipped by the check-in handler. The write to the
                // keynote file happens later, in OnAfterLoadChildren, once the async load of all
                // nodes finishes.
                CheckInAllSections();
                this.ExpandFirstRoot();
                // The flag must be set before the async load starts, because OnAfterLoadChildren
                // reads it when the load completes. The flag is cleared after one completion even
                // if that load failed, so a failed load drops the sync without retrying.
                syncPending = true;
                this.DataTree.LoadAllNodesAsync();
            }
            catch (Exception error)
            {
                ErrorReporter.ReportError(error);
            }
            finally
            {
                ResumeUpdate();
            }
        }

        #endregion Methods

        #region Overridden methods

        /// <summary>
        /// When overridden in a derived class, adds a view node to the tree.
        /// </summary>
        /// <param name="dataNode">The data tree node from which to add a view node.</param>
        /// <returns>The node that was created.</returns>
        protected override DataTreeViewNode AddViewNode(DataTreeNode dataNode)
        {
            DataTreeViewNode viewNode = base.AddViewNode(dataNode);

            if (this.EnableKeynoteContextMenus)
            {
                // The root menu is attached only for project keynote sets; the root of a master or
                // console set gets no menu. The checks run in order, so the root data's type is
                // tested before the section test.
                if (dataNode.Data is KeynoteTreeRootNodeData && this.Keynotes is ProjectKeynoteSet)
                {
                    viewNode.ContextMenuStrip = contextMenuStripRoot;
                }
                else if (dataNode.Data is AnnotationRootNodeData || dataNode.Data is Section)
                {
                    viewNode.ContextMenuStrip = contextMenuStripSection;
                }
                else if (dataNode.Data is string)
                {
                    viewNode.ContextMenuStrip = contextMenuStripSuffix;
                }
                else if (dataNode.Data is Keynote)
                {
                    viewNode.ContextMenuStrip = contextMenuStripKeynote;
                }
            }

            // Selecting each new node while suspended would scroll and refresh once per node
            // during bulk loads. Only nodes added outside a suspension become selected and
            // scrolled into view.
            if (!this.IsSuspended) // optimization to avoid extra node refreshes
            {
                SelectedNode = viewNode;
                viewNode.EnsureVisible();
            }

            return viewNode;
        }

        /// <summary>
        /// When overridden in a derived class, get the tree view node image key.
        /// </summary>
        /// <param name="dataNode">The corresponding model node.</param>
        /// <returns>The image key for the node.</returns>
        protected override string GetViewNodeImageKey(DataTreeNode dataNode)
        {
            if (dataNode.Data is string)
            {
                // String payloads are suffix group nodes and use the organizer image.
                return ImageKeySuffix;
            }
            if (dataNode.Data is Keynote)
            {
                // Only project-origin keynotes use the plain keynote image; any other origin is
                // drawn as coming from the master.
                if (((Keynote)dataNode.Data).Origin == KeynoteOrigin.Project)
                {
                    return ImageKeyKeynote;
                }
                else
                {
                    return ImageKeyMasterKeynote;
                }
            }
            if (dataNode.Data is AnnotationRootNodeData)
            {
                return ImageKeyAnnotation;
            }

            return base.GetViewNodeImageKey(dataNode);
        }

        /// <summary>
        /// When overridden in a derived class, gets the text for the specified model node.
        /// </summary>
        /// <param name="dataNode">The specified data node.</param>
        /// <returns>Text for the viewed node.</returns>
        protected override string GetViewNodeText(DataTreeNode dataNode)
        {
            Section section = dataNode.Data as Section;
            // Ids of -1 and below are sentinels (-2 is the annotations root). Those nodes, and all
            // nodes when no project is open, fall back to the base text.
            if (section != null && section.Id > -1 && project != null)
            {
                return section.GetDisplayTitle(this.SectionNumberSpacing);
            }

            Keynote keynote = dataNode.Data as Keynote;
            if (keynote != null && project != null)
            {
                return keynote.ToString(this.SectionNumberSpacing);
            }

            return base.GetViewNodeText(dataNode);
        }

        /// <summary>
        /// Loads the image list for this tree view.
        /// This should be called anytime the image list needs to be refreshed.
        /// </summary>
        /// <param name="imageList">The image list to load images into.</param>
        protected override void LoadImages(ImageList imageList)
        {
            base.LoadImages(imageList);

            // These keys must match the Image constants used by GetViewNodeImageKey.
            imageList.Images.Add(KeynotesTreeView.ImageKeySuffix, Resources.Organizer);
            imageList.Images.Add(KeynotesTreeView.ImageKeyKeynote, Resources.Keynote);
            imageList.Images.Add(KeynotesTreeView.ImageKeyMasterKeynote, Resources.KeynoteMaster);
            imageList.Images.Add(KeynotesTreeView.ImageKeyAnnotation, Resources.Notepad);
        }

        /// <summary>
        /// When overridden in a derived class, gets called after a node has had its
        /// Checked state changed.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.TreeViewEventArgs"/> that contains the event data.</param>
        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            DataTreeViewNode node = e.Node as DataTreeViewNode;
            if (node == null)
            {
                return;
            }

            DataTreeNode dataNode = node.DataTreeNode;

            if (dataNode.Data is Keynote)
            {
                Keynote keynote = (Keynote)dataNode.Data;

                bool check = e.Node.Checked;

                // Skip updating the keynote if there is no change.
                if (keynote.Selected != check)
                {
                    this.Keynotes.ModifyKeynote(keynote.SectionId, keynote.Id, keynote.Suffix, keynote.SuffixModifier,
                        keynote.Value, check, keynote.TagId, keynote.Origin);
                }
            }

            base.OnAfterCheck(e);
        }

        /// <summary>
        /// When overridden in a derived class, gets called after a node collapses,
        /// e.g. is closed.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.TreeViewEventArgs"/> that contains the event data.</param>
        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);

            // Unloading runs after the base collapse handler, so the node is already closed when
            // its keynotes are released.
            if (this.UnloadKeynotesOnCollapse)
            {
                DataTreeNode node = ((DataTreeViewNode)e.Node).DataTreeNode;

                UnloadKeynotes(node);
            }
        }

        /// <summary>
        /// Called after asynchronously loading the data tree children.
        /// </summary>
        /// <param name="e">The event arguments including any parameters provided.</param>
        protected override void OnAfterLoadChildren(LoadChildrenCompletedEventArgs e)
        {
            // Only loads that actually populated parents can change which sections hold selected
            // keynotes. Empty completions skip the re-check.
            if (e.Parents != null && e.Parents.Count > 0)
            {
                CheckSectionsHavingSelectedKeynotes();
            }

            // Order matters here. The export runs before the base handler and the sync runs after
            // it. Each pending flag is cleared after the first completed load whether or not it
            // succeeded, so an error silently drops the request.
            if (this.exportPending)
            {
                if (e.Error == null)
                {
                    ExportKeynotes(Settings);
                }

                exportPending = false;
            }

            base.OnAfterLoadChildren(e);

            if (this.syncPending)
            {
                if (e.Error == null)
                {
                    // DoSyncWithKeynoteFile calls SuspendUpdate and never resumes it. The matching
                    // ResumeUpdate comes later, in keynotes_FullKeynoteFileSyncCompleted on
                    // success, or in keynotes_KeynoteFileSyncError when the user cancels. Both
                    // handlers must keep that call, or the tree stays suspended.
                    this.DoSyncWithKeynoteFile();
                }

                this.syncPending = false;
            }
        }

        /// <summary>
        /// When overridden in a derived class, called when the tree view node has been selected.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.TreeViewEventArgs"/> that contains the event data.</param>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);

            // Scrolling is skipped while suspended, so batches that change the selection don't
            // scroll repeatedly.
            if (!IsSuspended && e.Node != null && !e.Node.IsVisible)
            {
                e.Node.EnsureVisible();
            }
        }

        /// <summary>
        /// Called when a key is pressed; edits the selected keynote when Return is pressed.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.KeyEventArgs"/> that contains the event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Anything the base class already handled is not handled a second time here.
            if (e.Handled)
            {
                return;
            }
            
            // Handle the event.

            Keynote keynote = GetSelectedKeynote();

            if (keynote == null)
            {
                return;
            }

            Keys key = e.KeyCode;
            
            // Return edits the selected keynote and marks the key handled. Other keys, and
            // non-keynote nodes, are left to the base class.
            if (key == Keys.Return)
            {
                e.Handled = true;
                EditKeynote(keynote);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:KeynoteAdded"/> event. 
        /// </summary>
        /// <param name="keynoteEventArgs">Holds the keynote being added.</param>
        protected virtual void OnKeynoteAdded(KeynoteEventArgs keynoteEventArgs)
        {
            // Copying the delegate to a local means a handler removed between the null test and
            // the call can't cause a null invocation.
            EventHandler<KeynoteEventArgs> handler = KeynoteAdded;

            if (handler != null)
            {
                handler(this, keynoteEventArgs);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:KeynoteModified"/> event. 
        /// </summary>
        /// <param name="keynoteEventArgs">Holds the keynote being modified.</param>
        protected virtual void OnKeynoteModified(KeynoteEventArgs keynoteEventArgs)
        {
            if (KeynoteModified != null)
            {
                KeynoteModified(this, keynoteEventArgs);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:KeynoteRemoved"/> event. 
        /// </summary>
        /// <param name="keynoteEventArgs">Holds the keynote being removed.</param>
        protected virtual void OnKeynoteRemoved(KeynoteEventArgs keynoteEventArgs)
        {
            if (KeynoteRemoved != null)
            {
                KeynoteRemoved(this, keynoteEventArgs);
            }
        }

        /// <summary>
        /// Called when this control needs to draw itself.
        /// </summary>
        /// <param name="pe">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        /// <summary>
        /// Called when the keynote file sync process is completed or canceled.
        /// </summary>
        /// <param name="eventArgs">The arguments returned by the keynote file sync process completed event.</param>
        protected virtual void OnProcessCompleted(EventArgs<string> eventArgs)
        {
            if (this.ProcessCompleted != null)
            {
                ProcessCompleted(this, eventArgs);
            }
        }

        /// <summary>
        /// Called when the keynote file sync process is started.
        /// </summary>
        /// <param name="eventArgs">The arguments passed to the keynote file sync process started event.</param>
        protected virtual void OnProcessStarted(EventArgs<string> eventArgs)
        {
            if (ProcessStarted != null)
            {
                ProcessStarted(this, eventArgs);
            }
        }

        /// <summary>
        /// Gets the section id that a node has as an association.
        /// </summary>
        /// <param name="dataNode">The node in question.</param>
        /// <returns>The id of the section, or -1 if no section is associated to the node.</returns>
        private static long GetNodeSectionId(DataTreeNode dataNode)
        {
            // If the node is a division, it doesn't have a section id.
            if (dataNode.Data is BaseDocumentDivision)
            {
                // Divisions map to -1, the same value as "no section", so callers treat a selected
                // division as nothing selected.
                return -1;
            }

            Section nodeSection = dataNode.Data as Section;
            if (nodeSection != null)
            {
                // If the node is a section, use its id.
                return nodeSection.Id;
            }

            if (dataNode.Data is AnnotationRootNodeData)
            {
                // -2 is the sentinel for the annotations root. It is used throughout in place of a
                // real section id, for example in GetSectionNode and LoadKeynotes.
                return Keynote.AnnotationSectionID;
            }

            // A string payload is a suffix group node. Its section comes from its parent: a
            // section gives its id, the "Z_ANNOTATIONS" node gives -2, and anything else gives -1.
            if (!string.IsNullOrEmpty(dataNode.Data as string))
            {
                // If the node is a suffix, get the id of its parent section.
                DataTreeNode sectionDataNode = dataNode.Parent;

                if (sectionDataNode == null)
                {
                    return -1;
                }
                else
                {
                    Section section = sectionDataNode.Data as Section;
                    if (section != null)
                    {
                        return section.Id;
                    }
                    else
                    {
                        if (sectionDataNode.Name == "Z_ANNOTATIONS")
                        {
                            return Keynote.AnnotationSectionID;
                        }

                        return -1;
                    }
                }
            }

            // If the node is a keynote, get the id of its parent section.
            Keynote keynote = dataNode.Data as Keynote;
            if (keynote != null)
            {
                return keynote.SectionId;
            }

            return -1;
        }

        /// <summary>
        /// Checks sections which have selected keynotes.
        /// </summary>
        private void CheckSectionsHavingSelectedKeynotes()
        {
            if (this.Keynotes == null) return;

            SuspendUpdate();

            // This only ever checks section nodes, never unchecks them. A section whose selected
            // keynotes were all cleared keeps its box until the nodes are rebuilt.
            foreach (long sectionId in this.Keynotes.GetSectionsHavingSelectedKeynotes())
            {
                DataTreeViewNode node = GetSectionNode(sectionId);

                if (node != null)
                {
                    node.Checked = true;
                }
            }

            ResumeUpdate();
        }

        /// <summary>
        /// Handles the Opening event of the contextMenuStripKeynote control.
        /// </summary>
        private void contextMenuStripKeynote_Opening(object sender, CancelEventArgs e)
        {
            // The keynote menu offers copy, edit and remove, so it is cancelled whenever the user
            // can't modify nodes.
            if (!UserCanModifyNodes)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Handles the Opening event of the contextMenuStripRoot control.
        /// </summary>
        private void contextMenuStripRoot_Opening(object sender, CancelEventArgs e)
        {
            // The root menu only offers Reset Selection, which does not apply to console sets.
            if (this.Keynotes is ConsoleKeynoteSet)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Handles the Opening event of the contextMenuStripSection control.
        /// </summary>
        private void contextMenuStripSection_Opening(object sender, CancelEventArgs e)
        {
            // Reset Selection needs check permission and a project, and never applies to the
            // annotations root (-2).
            bool isProject = (project != null);
            long sectionId = this.CurrentSection;

            bool resetSelectionAvailable = UserCanCheckNodes && isProject && sectionId != Keynote.AnnotationSectionID;
            this.contextMenuStripSection.Items["toolStripMenuItemResetSelection"].Available = resetSelectionAvailable;
            this.contextMenuStripSection.Items["toolStripSeparatorAfterResetSelection"].Available = resetSelectionAvailable;

            bool isConsole = this.Keynotes != null && this.Keynotes is ConsoleKeynoteSet;
            this.contextMenuStripSection.Items["toolStripMenuItemRefreshSectionKeynotes"].Available = !isConsole;
            this.contextMenuStripSection.Items["toolStripSeparatorAfterRefresh"].Available = !isConsole;
            
            // Regenerate is hidden for console sets. Outside a project, the annotations root
            // cannot regenerate either.
            bool reloadAvailable = UserCanModifyNodes && !isConsole && (isProject || sectionId != Keynote.AnnotationSectionID);
            this.contextMenuStripSection.Items["toolStripMenuItemRegenerateKeynotes"].Available = reloadAvailable;
            this.contextMenuStripSection.Items["toolStripSeparatorAfterNormalizeModifiersSection"].Available = reloadAvailable;

            // Renumbering requires a set whose keys can be modified.
            bool normalizeAvailable = UserCanModifyNodes && this.Keynotes != null && this.Keynotes.CanModifyKeys;
            this.contextMenuStripSection.Items["toolStripMenuItemNormalizeModifiersSection"].Available = normalizeAvailable;
            this.contextMenuStripSection.Items["toolStripSeparatorAfterNormalizeModifiersSection"].Available = normalizeAvailable;

            // Change Section only makes sense when importing, because it moves keynotes into the
            // destination set's sections.
            bool importMode = this.KeynoteTree is KeynoteImportTree;
            this.contextMenuStripSection.Items["toolStripMenuItemChangeSection"].Available = importMode;
            
            // If every item is hidden the menu is cancelled, so an empty strip never opens.
            if (!this.contextMenuStripSection.Items.AnyItemsAvailable())
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Handles the Opening event of the contextMenuStripSuffix control.
        /// </summary>
        private void contextMenuStripSuffix_Opening(object sender, CancelEventArgs e)
        {
            // The suffix menu has a single renumber item, so it is cancelled whenever that item
            // could not run.
            if (!UserCanModifyNodes || this.Keynotes == null || !this.Keynotes.CanModifyKeys)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Performs the sync to the keynote file.
        /// </summary>
        private void DoSyncWithKeynoteFile()
        {
            SuspendUpdate();
            // This suspension has no ResumeUpdate here. It is balanced by the sync-completed
            // handler, or by the error handler when the user declines to retry.
            OnProcessStarted(new EventArgs<string>("Syncing to keynote file..."));
            ((ProjectKeynoteSet)this.Keynotes).WriteAllKeynotesToKeynoteFile();
        }

        /// <summary>
        /// Exports the project keynotes.
        /// </summary>
        private void ExportKeynotes(KeynoteExportOptions options)
        {
            KeynoteExporter exporter = new KeynoteExporter(this.KeynoteTree, options);
            exporter.Export();
        }

        /// <summary>
        /// Gets the node corresponding to the given section id.
        /// </summary>
        /// <param name="sectionId">The id of the section to get.</param>
        /// <returns>The node corresponding to the section, if it exists; otherwise, null.</returns>
        private DataTreeViewNode GetSectionNode(long sectionId)
        {
            // The annotations root is not kept in the section lookup, so -2 is routed to its own
            // node.
            if (sectionId == Keynote.AnnotationSectionID) return GetAnnotationsNode();
            return GetViewNode(this.KeynoteTree.GetSectionNode(sectionId));
        }

        /// <summary>
        /// Gets the selected keynote, if one exists.
        /// </summary>
        private Keynote GetSelectedKeynote()
        {
            DataTreeViewNode viewNode = this.SelectedNode as DataTreeViewNode;

            if (viewNode == null)
            {
                return null;
            }

            return viewNode.DataTreeNode.Data as Keynote;
        }

        /// <summary>
        /// Gets the selected section, if one exists.
        /// </summary>
        private Section GetSelectedSection()
        {
            DataTreeViewNode viewNode = this.SelectedNode as DataTreeViewNode;

            if (viewNode == null)
            {
                return null;
            }

            return viewNode.DataTreeNode.Data as Section;
        }

        /// <summary>
        /// Handles the CheckedInSectionKeynotes event of the keynotes control.
        /// </summary>
        private void keynotes_CheckedInSectionKeynotes(object sender, EventArgs<long> e)
        {
            if (!this.Visible) return;

            string message = string.Empty;
            OnProcessCompleted(new EventArgs<string>(message));
            // Balances the SuspendUpdate made in keynotes_CheckingInSectionKeynotes for the same
            // section.
            ResumeUpdate();
        }

        /// <summary>
        /// Handles the CheckingInSectionKeynotes event of the keynotes control.
        /// </summary>
        private void keynotes_CheckingInSectionKeynotes(object sender, CancelEventArgs<long> e)
        {
            if (!this.Visible) return;

            long sectionId = e.Data;
            DataTreeViewNode sectionNode = GetSectionNode(sectionId);
            // An expanded section is not checked in. Its keynotes stay loaded and visible, and the
            // start message and suspension are skipped.
            if (sectionNode != null && sectionNode.IsExpanded)
            {
                e.Cancel = true;
                return;
            }
            // This suspension is left open on purpose. keynotes_CheckedInSectionKeynotes resumes
            // it once the check-in finishes. Both handlers return early when the control is
            // hidden, so neither call happens in that case.
            SuspendUpdate();
            string message = string.Format("Checking in {0}...", sectionNode == null ? sectionId.ToString() : sectionNode.Text);
            OnProcessStarted(new EventArgs<string>(message));
        }

        /// <summary>
        /// Handles the FullKeynoteFileSyncCompleted event of the keynotes control.
        /// </summary>
        private void keynotes_FullKeynoteFileSyncCompleted(object sender, EventArgs e)
        {
            OnProcessCompleted(new EventArgs<string>("Sync to keynote file complete."));
            ResumeUpdate();
        }

        /// <summary>
        /// Handles the KeynoteFileSyncError event of the keynotes control.
        /// </summary>
        private void keynotes_KeynoteFileSyncError(object sender, KeynoteFileWriteErrorEventArgs e)
        {
            StringBuilder messageBuilder = new StringBuilder();
            messageBuilder.AppendLine("Could not sync to keynote file at location:");
            messageBuilder.AppendFormat("\"{0}\"", e.KeynoteFileName);
            DialogResult result = ErrorReporter.ShowRetryCancelMessage(messageBuilder.ToString(), e.Exception, false);

            // Setting Retry asks the keynote set to attempt the write again. The suspension stays
            // open until the sync either completes or is cancelled here.
            if (result == DialogResult.Retry)
            {
                e.Retry = true;
            }
            else
            {
                // On cancel the sync ends here instead of in FullKeynoteFileSyncCompleted, so this
                // branch reports completion and releases the suspension.
                OnProcessCompleted(new EventArgs<string>("Error syncing to keynote file."));
                ResumeUpdate();
            }
        }

        /// <summary>
        /// Loads keynotes for the specified section.
        /// </summary>
        private void LoadKeynotes(long sectionID)
        {
            DataTreeNode node = null;
            // -2 loads the annotations root, and any other id is looked up as a section. Children
            // load only once; later calls skip loaded nodes.
            if (sectionID == Keynote.AnnotationSectionID)
            {
                node = this.KeynoteTree.GetAnnotationsNode();
            }
            else
            {
                node = this.KeynoteTree.GetSectionNode(sectionID);
            }

            if (!node.AreChildrenLoaded)
            {
                this.KeynoteTree.LoadChildren(node, true);
            }
        }

        /// <summary>
        /// Refreshes the specified keynote.
        /// </summary>
        /// <param name="keynote">The keynote to refresh.</param>
        private void RefreshKeynote(Keynote keynote)
        {
            // Get the data tree node.
            DataTreeNode dataNode = this.KeynoteTree.GetKeynoteNode(keynote);

            // Refresh the keynote.
            RefreshViewNode(dataNode, false);
        }

        /// <summary>
        /// Refreshes child keynotes for the specified section.
        /// </summary>
        private void RefreshKeynotes(long sectionID)
        {
            // With a master, sections that were never loaded are left alone, because there is
            // nothing to refresh.
            if (master != null && !this.Keynotes.AreKeynotesLoaded(sectionID))
                return;

            // Load the keynotes.
            SuspendUpdate();

            if (project != null && !this.Keynotes.AreKeynotesLoaded(sectionID))
            {
                // If there are masters, keynote nodes may be lazily loaded. To load them,
                // we need to collapse/expand the section node.
                DataTreeViewNode sectionNode = GetSectionNode(sectionID);
                if (sectionNode == null)
                {
                    throw new Exception(string.Format("Tried loading keynotes for a non-existent section node, section id {0}.", sectionID));
                }

                // Expanding triggers the lazy load of keynote nodes, and collapsing again restores
                // the section's previous look. A missing section node throws instead of loading
                // nothing.
                sectionNode.Expand();
                sectionNode.Collapse();
            }

            // After loading, each keynote's view node is refreshed in place, without rebuilding
            // the section.
            foreach (Keynote keynote in this.Keynotes.GetKeynotesBySection(sectionID))
            {
                RefreshKeynote(keynote);
            }
            
            ResumeUpdate();
        }

        /// <summary>
        /// Asks the user to renumber keynotes under the current section,
        /// and then does the renumbering.
        /// </summary>
        private void RenumberKeynotesUnderCurrentSection()
        {
            if (SelectedNode == null) return;

            DataTreeViewNode viewNode = SelectedNode as DataTreeViewNode;

            if (viewNode == null) return;

            DataTreeNode dataNode = viewNode.DataTreeNode;

            // Only sections and the annotations root carry a numbering sequence; suffix and
            // keynote nodes are ignored.
            if (!(dataNode.Data is Section || dataNode.Data is AnnotationRootNodeData))
                return;

            long sectionId = CurrentSection;

            if (!VerifyKeynotesModifiable(sectionId))
                return;

            string message = string.Format("Really renumber keynotes under {0}? Gaps in their numbering will be removed but their order will be preserved.", dataNode.Text);
            if (ErrorReporter.AskYesNoQuestion(message, DialogResult.No) == DialogResult.Yes)
            {
                SuspendUpdate();
                // The confirmation promises that order is kept and gaps are closed. For example,
                // modifiers 1, 3 and 7 become 1, 2 and 3.
                this.Keynotes.NormalizeSuffixes(sectionId, true);
                ResumeUpdate();
            }
        }

        /// <summary>
        /// Resets selection for all sections or the current selected section based on the
        /// specified argument.
        /// </summary>
        /// <param name="all">Whether to reset selection for all sections.</param>
        private void ResetSelection(bool all)
        {
            ProjectKeynoteSet keynotes = this.Keynotes as ProjectKeynoteSet;

            // Should never happen, but just in case.
            if (keynotes == null)
                return;

            Section section = null;
            if (!all)
            {
                section = GetSelectedSection();

                if (section == null)
                    return;

                if (!VerifyKeynotesModifiable(section.Id))
                    return;
            }

            // With all set to true no section is looked up, so the prompt names every section.
            string sectionName = (section == null ? "ALL SECTIONS" : section.GetTitle());

            if (ErrorReporter.AskYesNoQuestion(string.Format(
                    "Really reset selected keynotes for {0} to match the selected checklist tags? " +
                        "This won't change the selection of keynotes that didn't come from checklist tags.", sectionName),
                    DialogResult.No) != DialogResult.Yes)
            {
                return;
            }

            SuspendUpdate();
            if (all)
            {
                // Every node is loaded synchronously before a full reset, so ResetSelectedForAll
                // sees every section's keynotes, not only expanded ones.
                this.KeynoteTree.LoadAllNodes();
                keynotes.ResetSelectedForAll();
            }
            else
            {
                // A single-section reset loads only that section's keynotes first.
                LoadKeynotes(section.Id);
                keynotes.ResetSelected(section.Id);
            }
            ResumeUpdate();
        }

        /// <summary>
        /// Subscribes to events on project keynotes.
        /// </summary>
        private void SubscribeToProjectKeynoteSetEvents(ProjectKeynoteSet keynotes)
        {
            if (keynotes == null) return;

            keynotes.CheckingInSectionKeynotes += new EventHandler<CancelEventArgs<long>>(keynotes_CheckingInSectionKeynotes);
            keynotes.CheckedInSectionKeynotes += new EventHandler<EventArgs<long>>(keynotes_CheckedInSectionKeynotes);
            keynotes.KeynoteFileSyncError += new EventHandler<KeynoteFileWriteErrorEventArgs>(keynotes_KeynoteFileSyncError);
            keynotes.FullKeynoteFileSyncCompleted += new EventHandler<EventArgs>(keynotes_FullKeynoteFileSyncCompleted);
        }

        /// <summary>
        /// Handles the Click event of the toolStripMenuItemChangeSection control.
        /// </summary>
        private void toolStripMenuItemChangeSection_Click(object sender, EventArgs e)
        {
            long sectionId = this.CurrentSection;

            if (sectionId == -1)
                return;

            if (!VerifyKeynotesModifiable(sectionId))
                return;

            KeynoteImportTree importTree = (KeynoteImportTree)this.KeynoteTree;

            SectionSelectionForm selectionForm = new SectionSelectionForm(importTree.DestinationKeynotes.GetSections());

            if (DialogResult.OK != selectionForm.ShowDialog())
                return;

            Section newSection = selectionForm.SelectedSection;

            // Choosing the current section does nothing, which avoids removing the section that
            // holds the keynotes.
            if (newSection.Id == sectionId)
                return;

            // Add the new section if it isn't in the tree.
            if (!this.Keynotes.GetSections().ContainsSection(newSection.Id))
            {
                this.Keynotes.AddSection(newSection);
            }

            SuspendUpdate();

            // Move the keynotes to the new section.
            KeynoteSuffixDictionary keynotes = this.Keynotes.GetKeynotesBySection(sectionId);
            // Keynotes are copied into the new section before the old one is removed; reversing
            // these steps would lose them.
            this.Keynotes.AddNewKeynotesToSection(keynotes, newSection.Id);

            // Remove the old section.
            this.Keynotes.RemoveSection(sectionId, true);

            // Deleted sections and selections that no longer apply are pruned before the view is
            // rebuilt, so stale nodes are not shown.
            importTree.RemoveDeletedSections();
            importTree.DisableInvalidSelections();

            RefreshViewNodes();

            // Select the new section.
            this.CurrentSection = newSection.Id;

            ResumeUpdate();
        }

        /// <summary>
        /// Handles the Click event of the toolStripMenuItemCopyKeynote control.
        /// </summary>
        private void toolStripMenuItemCopyKeynote_Click(object sender, EventArgs e)
        {
            CopySelectedKeynote();
        }

        /// <summary>
        /// Handles the Click event of the toolStripMenuItemDeleteKeynote control.
        /// </summary>
        private void toolStripMenuItemDeleteKeynote_Click(object sender, EventArgs e)
        {
            RemoveSelectedKeynote();
        }

        /// <summary>
        /// Handles the Click event of the toolStripMenuItemEditKeynote control.
        /// </summary>
        private void toolStripMenuItemEditKeynote_Click(object sender, EventArgs e)
        {
            EditSelectedKeynote();
        }

        /// <summary>
        /// Handles the Click event of the toolStripMenuItemNormalizeModifiers control.
        /// </summary>
        private void toolStripMenuItemNormalizeModifiers_Click(object sender, EventArgs e)
        {
            long sectionId = this.CurrentSection;

            if (-1 == sectionId)
                return;

            if (!VerifyKeynotesModifiable(sectionId))
                return;

            string suffix = this.CurrentSuffix;

            // Renumbering applies to a single suffix group, so a node without a suffix does
            // nothing.
            if (string.IsNullOrEmpty(suffix))
                return;

            string message = string.Format("Really renumber keynotes under {0}? Gaps in their numbering will be removed but their order will be preserved.", suffix);

            if (ErrorReporter.AskYesNoQuestion(message, DialogResult.No) == DialogResult.Yes)
            {
                SuspendUpdate();
                this.Keynotes.NormalizeSuffixModifiers(sectionId, suffix);
                ResumeUpdate();
            }
        }

        /// <summary>
        /// Handles the Click event of the toolStripMenuItemNormalizeModifiersSection control.
        /// </summary>
        private void toolStripMenuItemNormalizeModifiersSection_Click(object sender, EventArgs e)
        {
            RenumberKeynotesUnderCurrentSection();
        }

        /// <summary>
        /// Handles the Click event of the toolStripMenuItemRefreshSectionKeynotes control.
        /// </summary>
        private void toolStripMenuItemRefreshSectionKeynotes_Click(object sender, EventArgs e)
        {
            try
            {
                Section selectedSection = GetSelectedSection();
                if (selectedSection == null) return;

                // Locks the tree while the section's keynotes reload.
                SuspendUpdate(); // Lock the the tree while doing work.
                this.Keynotes.ReloadKeynotes(selectedSection.Id);
                ResumeUpdate();
            }
            catch (Exception error)
            {
                ErrorReporter.ReportError(error);
            }
        }

        /// <summary>
        /// Handles the Click event of the toolStripMenuItemRegenerateKeynotes control.
        /// </summary>
        private void toolStripMenuItemRegenerateKeynotes_Click(object sender, EventArgs e)
        {
            Section selectedSection = GetSelectedSection();
            if (selectedSection == null) return;

            if (!VerifyKeynotesModifiable(selectedSection.Id))
                return;

            if (ErrorReporter.AskYesNoQuestion(string.Format(
                "Really rebuild keynotes for {0}? ALL existing keynotes for the section will be removed.", selectedSection.GetTitle()), DialogResult.No)
                == DialogResult.Yes)
            {
                // Locks the tree while the section's keynotes are rebuilt.
                SuspendUpdate(); // Lock the the tree while doing work.
                this.Keynotes.RegenerateKeynotes(selectedSection.Id);
                ResumeUpdate();
            }
        }

        /// <summary>
        /// Handles the Click event of the toolStripMenuItemResetSelection control.
        /// </summary>
        private void toolStripMenuItemResetSelection_Click(object sender, EventArgs e)
        {
            ResetSelection(false);
        }

        /// <summary>
        /// Handles the Click event of the toolStripMenuItemResetSelectionRoot control.
        /// </summary>
        private void toolStripMenuItemResetSelectionRoot_Click(object sender, EventArgs e)
        {
            ResetSelection(true);
        }

        /// <summary>
        /// Unloads all the keynotes in the given root node.
        /// </summary>
        /// <param name="rootNode">The node to unload keynotes under.</param>
        private void UnloadAllKeynotes(DataTreeNode rootNode)
        {
            SuspendUpdate();

            foreach (DataTreeNode child in rootNode.Children)
            {
                if (child.Data is Division)
                {
                    UnloadDivisionKeynotes(rootNode);
                }
            }

            UnloadAnnotations();

            ResumeUpdate();
        }

        /// <summary>
        /// Unloads annotations.
        /// </summary>
        private void UnloadAnnotations()
        {
            // The annotations root is collapsed rather than unloaded directly. Its keynotes go
            // through the collapse handler like any other node.
            DataTreeViewNode annotationsNode = GetAnnotationsNode();

            if (annotationsNode != null)
            {
                annotationsNode.Collapse();
            }
        }

        /// <summary>
        /// Unloads all the keynotes in the given division node.
        /// </summary>
        /// <param name="divisionNode">The node to unload keynotes under.</param>
        private void UnloadDivisionKeynotes(DataTreeNode divisionNode)
        {
            SuspendUpdate();

            foreach (DataTreeNode node in divisionNode.Children)
            {
                DataTreeViewNode viewNode = GetViewNode(node);
                if (viewNode != null)
                {
                    viewNode.Collapse();
                }
            }

            ResumeUpdate();
        }

        /// <summary>
        /// Unloads keynotes under the given data node.
        /// </summary>
        /// <param name="dataNode">The node to unload keynotes under.</param>
        private void UnloadKeynotes(DataTreeNode dataNode)
        {
            if (this.Keynotes == null) return;

            // Sections unload their keynotes. Divisions and the root only collapse child nodes,
            // which in turn raise collapse events for their own sections.
            if (dataNode.Data is Section)
            {
                UnloadSectionKeynotes(dataNode);
            }
            else if (dataNode.Data is Division)
            {
                UnloadDivisionKeynotes(dataNode);
            }
            else if (dataNode.Data is KeynoteTreeRootNodeData)
            {
                UnloadAllKeynotes(dataNode);
            }
        }

        /// <summary>
        /// Removes keynotes for the specified section node.
        /// </summary>
        /// <param name="sectionNode">The node for the section to clear.</param>
        private void UnloadSectionKeynotes(DataTreeNode sectionNode)
        {
            Section section = sectionNode.Data as Section;
            if (section == null) return;
            long sectionId = section.Id;

            UnloadSectionKeynotes(sectionId);
        }

        /// <summary>
        /// Removes keynotes for the specified section id.
        /// </summary>
        /// <param name="sectionId">The id of the section to unload.</param>
        private void UnloadSectionKeynotes(long sectionId)
        {
            this.Keynotes.UnloadSectionKeynotes(sectionId);

            // Also gray out the section keynote node, by unloading from the tree also.
            DataTreeViewNode viewSectionNode = GetSectionNode(sectionId);
            if (viewSectionNode != null)
            {
                // Marking the children unloaded and restoring the placeholder child keeps the
                // expand glyph, so the next expand loads the keynotes again.
                viewSectionNode.DataTreeNode.AreChildrenLoaded = false;
                RefreshViewNode(viewSectionNode.DataTreeNode, false);
                if (!NodeHasPlaceholderChild(viewSectionNode))
                {
                    AddPlaceholderChildNode(viewSectionNode);
                }
            }
        }

        /// <summary>
        /// Unsubscribes from events on project keynotes.
        /// </summary>
        private void UnsubscribeFromProjectKeynoteSetEvents(ProjectKeynoteSet keynotes)
        {
            if (keynotes == null) return;

            keynotes.CheckingInSectionKeynotes -= new EventHandler<CancelEventArgs<long>>(keynotes_CheckingInSectionKeynotes);
            keynotes.CheckedInSectionKeynotes -= new EventHandler<EventArgs<long>>(keynotes_CheckedInSectionKeynotes);
            keynotes.KeynoteFileSyncError -= new EventHandler<KeynoteFileWriteErrorEventArgs>(keynotes_KeynoteFileSyncError);
            keynotes.FullKeynoteFileSyncCompleted -= new EventHandler<EventArgs>(keynotes_FullKeynoteFileSyncCompleted);
        }

        /// <summary>
        /// Updates the current filter.
        /// </summary>
        private void UpdateFilter()
        {
            if (KeynoteNodeFilter == null) return;

            // With no keynote set there is nothing to resolve the active id against, so the filter
            // section is cleared.
            if (this.Keynotes == null)
            {
                KeynoteNodeFilter.Section = null;
            }
            else
            {
                Section section;
                // When the active id has no section in the set, as with -1, the filter gets a null
                // section.
                if (this.Keynotes.GetSections().TryGetSection(activeSectionID, out section))
                {
                    KeynoteNodeFilter.Section = section;
                }
                else
                {
                    KeynoteNodeFilter.Section = null;
                }
            }
        }
        
        #endregion Overridden methods
    }
}
