/*
 * Shows one keynote tree for either a project or a master document, never both, and routes every
 * toolbar action through it. SetProject and SetMaster each clear the other document field and
 * switch which buttons show. They reload the tree at once only while the form is visible;
 * otherwise the VisibleChanged handler loads it through RefreshKeynotesTree. Toolbar clicks check
 * a permission, then call private helpers that verify the section is modifiable before calling
 * into the tree view. The tree's load, suspend/resume and process events drive the status label,
 * progress bar and Cancel button. Most handlers end in EnableControls, which recomputes button
 * state from the tree's suspended flag, sections, selection and the tag from SetCurrentTag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Belmebex.Base;
using Belmebex.Base.Collections;
using Belmebex.Base.Controls;
using Belmebex.Base.Forms;
using Belmebex.ErrorHandling;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.Utilities;
using Belmebex.UserPermissions;


namespace Belmebex.Integration.Keynotes
{
	public partial class KeynotesForm : PersistentForm
	{
		#region Fields

		/// <summary>
		/// Backing value for CanModifyKeys; the setter also shows or hides the move buttons, so
		/// assign through the property rather than this field.
		/// </summary>
		private bool canModifyKeys;
        private string currentProjectPath;
		/// <summary>
		/// -1 means no tag; Init sets it and SetCurrentTag replaces it. While it is -1, or the tag
		/// value is empty, Add from Tag stays disabled.
		/// </summary>
		private int currentTagID;
		private string currentTagValue;
		/// <summary>
		/// SetMaster and SetProject each null the other field, so at most one document is set. Both
		/// stay null after the parameterless constructor, which leaves haveDoc false in
		/// EnableControls.
		/// </summary>
		private BaseDocument master;
		/// <summary>
		/// Built from the handle passed to the constructor (IntPtr.Zero for the parameterless one).
		/// Used as the owner in Show and brought to the foreground when the form hides on close.
		/// </summary>
		private IWin32Window parentWindow;
        private Project project;

		#endregion

		/// <summary>
		/// With no document set, EnableControls disables most commands until SetProject or
		/// SetMaster is called.
		/// </summary>
		public KeynotesForm()
		{
			InitializeComponent();
			Init(IntPtr.Zero);
		}

		public KeynotesForm(Project proj, IntPtr parentHandle)
		{
			// InitializeComponent must run first because Init writes to the status label and
			// subscribes to tree events. SetProject runs last so its button layout overrides
			// Init's CanModifyKeys = false.
			InitializeComponent();
			Init(parentHandle);
			SetProject(proj);
		}

		public KeynotesForm(BaseDocument baseDoc, IntPtr parentHandle)
		{
			InitializeComponent();
			Init(parentHandle);
			SetMaster(baseDoc);
		}


		#region Properties and Events

		public event EventHandler<KeynoteEventArgs> KeynoteSelected;
		public event EventHandler KeynotesLoaded;

		/// <summary>
		/// Gets or sets whether keynotes can be added, removed or edited.
		/// </summary>
		/// <value>True if keys can be modified; otherwise false.</value>
		public bool CanModifyKeys
		{
			get { return canModifyKeys; }
			set
			{
				// Visible is set here and nowhere in EnableControls, which only recomputes Enabled
				// for the move buttons. The visibility chosen here therefore lasts until the next
				// assignment.
				canModifyKeys = value;
				toolStripButtonMoveUp.Enabled = value;
				toolStripButtonMoveUp.Visible = value;
				toolStripButtonMoveDown.Enabled = value;
				toolStripButtonMoveDown.Visible = value;
				toolStripSeparatorAfterUpDown.Visible = value;
			}
		}

		/// <summary>
		/// Gets the tag ID of the tag that is currently selected in the editor.
		/// </summary>
		/// <value>The Revit ElementID of selected tag, or -1 if no tag is selected.</value>
		public int CurrentTagID
		{
			get { return currentTagID; }
		}

		/// <summary>
		/// Gets the value of the tag that is currently selected in the editor.
		/// </summary>
		/// <value>The value of the selected tag, or "" or null if no tag is selected.</value>
		public string CurrentTagValue
		{
			get { return currentTagValue; }
		}

		/// <summary>
		/// Gets whether the keynotes treeview is currently loading nodes.
		/// </summary>
		/// <value>True if the keynotes treeview is loading nodes; otherwise false.</value>
		public bool IsBusy
		{
			get { return keynotesTreeView.DataTree.AreChildrenLoading; }
		}

		public int ProgressPercentage
		{
			get { return toolStripProgressBarKeynotes.Value; }
			set
			{
				// Only the upper bound is clamped: with Maximum 100, a value of 150 is stored as
				// 100.
				toolStripProgressBarKeynotes.Value = value > toolStripProgressBarKeynotes.Maximum ?
					toolStripProgressBarKeynotes.Maximum : value;
				// Update repaints the strip immediately, so progress shows while the UI thread is
				// busy and not pumping messages.
				statusStripKeynotes.Update();
			}
		}

		/// <summary>
		/// Gets the current keynote export settings.
		/// </summary>
		/// <value>A KeynoteExportOptions object representing the current keynote export settings.</value>
		public KeynoteExportOptions Settings
		{
			get { return keynotesTreeView.Settings; }
		}

		public string Status
		{
			get { return toolStripStatusLabel.Text; }
			set
			{
				toolStripStatusLabel.Text = value;
				// Repaints at once for the same reason as ProgressPercentage, so a status set just
				// before synchronous work is visible during it.
				statusStripKeynotes.Update();
			}
		}
		#endregion


		#region Methods

        /// <summary>
        /// Adds a new keynote to the current section.
        /// </summary>
        /// <returns>The Keynote object that was added, or null if none was added.</returns>
		public Keynote AddKeynote( string defaultValue, bool allowKeepOpen )
		{
			// CurrentSection is -1 when no section is current, and the designer starts it there.
			// The -1 tag passed on means the keynote is not tied to a tag.
			long sectionId = keynotesTreeView.CurrentSection;
			return AddKeynote( sectionId, -1, defaultValue, allowKeepOpen );
		}

		/// <summary>
		/// Adds a new keynote to the specified section.
		/// </summary>
		/// <returns>The Keynote object that was added, or null if none was added.</returns>
		public Keynote AddKeynote(long sectionId, string defaultValue, bool allowKeepOpen)
		{
			return AddKeynote(sectionId, -1, defaultValue, allowKeepOpen);
		}

		/// <summary>
		/// Adds a new keynote with the specified tag to the specified section.
		/// </summary>
		/// <returns>The Keynote object that was added, or null if none was added.</returns>
		public Keynote AddKeynote(long sectionId, int tagId, string defaultValue, bool allowKeepOpen)
		{
			// If the tree refuses the section or throws, null is returned. On an exception the
			// form is hidden before the error is reported.
			try
			{
				// Verify keynotes in this section can be modified
				if (!keynotesTreeView.VerifyKeynotesModifiable(sectionId))
				{
					return null;
				}

				return keynotesTreeView.AddKeynote(sectionId, tagId, defaultValue, allowKeepOpen);
			}
			catch (Exception ex)
			{
				Hide();
				ErrorReporter.ReportError(ex);
			}
			return null;
		}

		/// <returns>The Keynote object that was added, or null if none was added.</returns>
		public Keynote AddKeynoteFromCurrentTag()
		{
			// The default keynote value is derived from the stored tag value. The tag ID and
			// current section go with it, and keep-open is always allowed.
			string defaultVal = Keynote.MakeKeynoteValue(CurrentTagValue);
			return AddKeynote(keynotesTreeView.CurrentSection, CurrentTagID, defaultVal, true);
		}

		public void CheckInAllSections()
		{
			keynotesTreeView.CheckInAllSections();
		}

		public void CopyAndReplaceKeynotes(long sourceSectionID, long targetSectionID)
		{
			// Does nothing when neither a project nor a master is set.
			KeynoteSet keynotes = GetKeynotes();
			if (keynotes != null)
			{
				keynotes.CopyAndReplaceKeynotes(sourceSectionID, targetSectionID);
			}
		}

		/// <summary>
		/// Gets the keynote set associated with this keynote form, whether it be a project
		/// or master file.
		/// </summary>
		/// <returns>The KeynoteSet object for the current project or master file.</returns>
		public KeynoteSet GetKeynotes()
		{
			// The project is checked first; since SetProject and SetMaster keep at most one set,
			// the order matters only if both were set.
			if (project != null)
			{
				return project.GetKeynotes();
			}
			if (master != null)
			{
				return master.GetKeynotes();
			}
			return null;
		}

		public Project GetProject()
		{
			return project;
		}

		public string getProjectPath()
		{
			return currentProjectPath;
		}

        public void RefreshSectionNode( long sectionID )
        {
            keynotesTreeView.RefreshSectionNode( sectionID );
        }

		public void RefreshSections()
		{
			keynotesTreeView.RefreshSectionList();
			EnableControls();
		}

		/// <summary>
		/// Special section IDs are skipped before anything else. Only project keynote sets can be
		/// reset, so a master document returns without change.
		/// </summary>
		public void ResetSelected(long sectionID)
		{
			// Verify that keynotes from this section can be modified
			if (Section.IsSpecialSectionID(sectionID))
			{
				return;
			}
			if (!keynotesTreeView.VerifyKeynotesModifiable(sectionID))
			{
				return;
			}

			ProjectKeynoteSet keynotes = GetKeynotes() as ProjectKeynoteSet;
			if (keynotes == null)
			{
				return;
			}

			// Suspending around the reset makes the tree raise UpdateSuspended and UpdateResumed,
			// and both handlers call EnableControls. Controls are therefore disabled for the
			// duration.
			keynotesTreeView.SuspendUpdate();
			keynotes.ResetSelected(sectionID);
			keynotesTreeView.ResumeUpdate();
		}

		public void SetActiveSection(long sectionID)
		{
			// Both sections are set to the same ID, so EnableControls sees the current section as
			// active. That is one precondition for enabling Add from Tag.
			keynotesTreeView.CurrentSection = sectionID;
			keynotesTreeView.ActiveSection = sectionID;
			EnableControls();
		}

		public void SetCurrentTag(int tagID, string tagValue)
		{
			// The new tag takes effect at once, because EnableControls re-evaluates Add from Tag
			// from these two fields.
			currentTagID = tagID;
			currentTagValue = tagValue;
			EnableControls();
		}

		public string SetKeynoteFileSync(string fileName, bool syncAutomatically)
		{
			return keynotesTreeView.SetKeynoteFileSync(fileName, syncAutomatically);
		}

		public void SetMaster(BaseDocument baseDoc)
		{
			// Passing the same document again returns without reloading. A null baseDoc passes the
			// check and leaves the form with no document.
			if (master != null && baseDoc != null && master.Equals(baseDoc))
				return;

			project = null;
			master = baseDoc;

			// Master mode swaps plain Add for Add from Tag and hides the master filter and Sync.
			// EnableControls later refines Add and Add from Tag visibility by section.
			toolStripButtonAdd.Enabled = false;
			toolStripButtonAdd.Visible = false;
			toolStripButtonAddFromTag.Enabled = true;
			toolStripButtonAddFromTag.Visible = true;
			showMasterKeynotesToolStripMenuItem.Enabled = false;
			showMasterKeynotesToolStripMenuItem.Visible = false;
			toolStripButtonSync.Enabled = false;
			toolStripButtonSync.Visible = false;

			// Move up/down are only offered for masters; SetProject turns them off again.
			CanModifyKeys = true;

			// When hidden, the reload is left to KeynotesForm_VisibleChanged, which calls
			// RefreshKeynotesTree on show.
			if (Visible)
				RefreshKeynotesTree();

			EnableControls();
		}

		public void SetProject(Project proj)
		{
			if (project != null && proj != null && project.Equals(proj))
				return;

			project = proj;
			master = null;

			toolStripButtonAdd.Enabled = true;
			toolStripButtonAdd.Visible = true;
			toolStripButtonAddFromTag.Enabled = false;
			toolStripButtonAddFromTag.Visible = false;
			showMasterKeynotesToolStripMenuItem.Enabled = true;
			showMasterKeynotesToolStripMenuItem.Visible = true;
			// Project mode hides the move buttons, Settings and the separator after Export.
			// SetMaster does not turn Settings back on.
			CanModifyKeys = false;

			toolStripButtonSettings.Enabled = false;
			toolStripButtonSettings.Visible = false;
			toolStripSeparatorAfterExport.Visible = false;

			if (Visible)
				RefreshKeynotesTree();
			EnableControls();
		}

        public void SetProjectPath(string path)
        {
            currentProjectPath = path; 
        }

		/// <summary>
		/// Shows the form owned by the parent window only if it is hidden; if already visible, only
		/// the control state is refreshed.
		/// </summary>
		public void Show()
		{
			if (!Visible)
				Show(parentWindow);
			EnableControls();
		}

		public void Show(long sectionNumber)
		{
			// The sections are set before showing, so the tree refresh run by VisibleChanged
			// already sees them.
			keynotesTreeView.CurrentSection = sectionNumber;
			keynotesTreeView.ActiveSection = sectionNumber;

			if (!Visible)
				Show(parentWindow);
			EnableControls();
		}

		public void SyncWithKeynoteFile()
		{
			// This status text stays until a tree process event or another handler replaces it.
			Status = "Syncing to keynote file...";
			keynotesTreeView.SyncWithKeynoteFile();
		}

		protected virtual void OnKeynoteSelected(KeynoteEventArgs e)
		{
			if (KeynoteSelected != null)
			{
				KeynoteSelected(this, e);
			}
		}

		protected virtual void OnKeynotesLoaded(EventArgs e)
		{
			if (KeynotesLoaded != null)
			{
				KeynotesLoaded(this, e);
			}
		}

		#endregion

		/// <summary>
		/// The button is disabled so cancellation is requested once. AfterLoadChildren hides it
		/// again when loading stops.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			Status = "Cancelling...";
			buttonCancel.Enabled = false;
			keynotesTreeView.CancelChildLoadAsync();
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private bool CanMoveSelectedKeynoteDown()
		{
			// EnableControls only calls this when a keynote is selected, because && short-circuits
			// when canEditKeynote is false.
			Keynote keynote = keynotesTreeView.CurrentKeynote;
			return keynotesTreeView.CanMoveKeynoteDown(keynote);
		}

		private bool CanMoveSelectedKeynoteUp()
		{
			Keynote keynote = keynotesTreeView.CurrentKeynote;
			return keynotesTreeView.CanMoveKeynoteUp(keynote);
		}

		private void CopySelectedKeynote()
		{
			keynotesTreeView.CopySelectedKeynote();
		}

		private void EditSelectedKeynote()
		{
			// With no keynote selected, a message is shown and nothing is edited.
			Keynote keynote = keynotesTreeView.CurrentKeynote;
			if (keynote == null)
			{
				ErrorReporter.ShowMessage("Select a keynote to edit first.");
				return;
			}

			// Verify keynotes from that section can be modified
			if (!keynotesTreeView.VerifyKeynotesModifiable(keynote.SectionId))
			{
				return;
			}

			keynotesTreeView.EditKeynote(keynote);

			// After the edit, the keynote's node is looked up again and selected, rather than
			// relying on the earlier selection.
			DataTreeViewNode newlySelected = keynotesTreeView.GetKeynoteNode(keynote);
			keynotesTreeView.SelectedNode = newlySelected;
			Refresh();
		}

		/// <summary>
		/// Central state refresh, called after nearly every action and tree event. While the tree
		/// is suspended everything is disabled and the wait cursor shown, but Cancel keeps the
		/// arrow cursor so it can still be clicked during a load.
		/// </summary>
		private void EnableControls()
		{
			// If cursor is busy cursor, then controls need to be disabled
			bool enabled = keynotesTreeView.IsSuspended == false;
			keynotesTreeView.Enabled = enabled;
			Cursor = enabled ? Cursors.Arrow : Cursors.WaitCursor;
			buttonCancel.Cursor = Cursors.Arrow;

			long currentSectionID = keynotesTreeView.CurrentSection;
			bool haveDoc = master != null || project != null;

			// Each flag needs a document and an unsuspended tree. canAddBasic also needs a current
			// section other than -1; canEditKeynote needs a selected keynote; canRemove accepts
			// any selected node.
			bool canAddBasic = haveDoc && enabled && (currentSectionID != -1);
			bool canAddSuffix = haveDoc && enabled && (keynotesTreeView.CurrentSuffix != String.Empty);
			bool canEditKeynote = haveDoc && enabled && (keynotesTreeView.CurrentKeynote != null);
			bool canRemove = haveDoc && enabled && (keynotesTreeView.SelectedNode != null);
			bool canAddFromTag = CurrentTagID != -1 && !String.IsNullOrEmpty(CurrentTagValue);
			// True when the current section is the annotation section. In master mode this alone
			// decides whether Add or Add from Tag is visible.
			bool showAddButtons = haveDoc && enabled && currentSectionID == Keynote.AnnotationSectionID;
            bool inCurrentSection = keynotesTreeView.ActiveSection == currentSectionID;

            bool isMasterKeynotes = master != null;
			bool isProject = project != null;

            toolStripButtonAdd.Enabled = haveDoc && enabled && (canAddBasic || canAddSuffix || canEditKeynote);
            // For a master exactly one of Add and Add from Tag is visible: Add in the annotation
            // section, Add from Tag elsewhere. For a project Add is always visible and Add from
            // Tag is hidden.
            toolStripButtonAdd.Visible = isProject || (isMasterKeynotes && showAddButtons);

            // Example: master set, current and active section both 5, tag 12 with value "A1" gives
            // enabled. Selecting section 6 makes inCurrentSection false and disables it. Setting
            // tag -1 also disables it.
            toolStripButtonAddFromTag.Enabled = isMasterKeynotes && enabled && (canAddBasic || canAddSuffix || canEditKeynote) && (inCurrentSection && canAddFromTag);
            toolStripButtonAddFromTag.Visible = isMasterKeynotes && !showAddButtons;

            toolStripButtonCopy.Enabled = haveDoc && enabled && canEditKeynote;
			toolStripButtonEdit.Enabled = haveDoc && enabled && canEditKeynote;
			toolStripButtonRemove.Enabled = haveDoc && enabled && canEditKeynote;

			// Move buttons need a selected keynote and the tree's permission for that direction.
			toolStripButtonMoveDown.Enabled = canEditKeynote && CanMoveSelectedKeynoteDown();
			toolStripButtonMoveUp.Enabled = canEditKeynote && CanMoveSelectedKeynoteUp();

			toolStripButtonExport.Enabled = haveDoc && enabled;
			toolStripButtonImport.Enabled = haveDoc && enabled;
			toolStripButtonSettings.Enabled = enabled;
			toolStripButtonSync.Enabled = isProject && enabled;
			
			findBarKeynotes.Enabled = haveDoc && enabled;
			// Expand and Collapse act on the selected node, so they need some node selected,
			// keynote or not.
			toolStripButtonExpandAll.Enabled = canRemove;
			toolStripButtonCollapseAll.Enabled = canRemove;

			toolStripButtonExpandAllNodes.Enabled = haveDoc && enabled;
			toolStripButtonCollapseAllNodes.Enabled = haveDoc && enabled;
			toolStripDropDownButtonShow.Enabled = haveDoc && enabled;

			showAllSectionsToolStripMenuItem.Checked = keynotesTreeView.ShowAllSections;
			buttonHide.Enabled = enabled;

			SetFilterCheckBoxes();
			// Focus is only moved while the tree is enabled.
			if (enabled)
				keynotesTreeView.Focus();
		}

		private void ExpandAll(DataTreeViewNode node)
		{
			// The wait cursor is cleared by the closing EnableControls call, which sets the arrow
			// when the tree is not suspended.
			Cursor = Cursors.WaitCursor;
			try
			{
				// A null node means the whole tree is expanded.
				if (node == null)
				{
					keynotesTreeView.ExpandAll();
					Update();
				}
				else
				{
					keynotesTreeView.Expand(node, ExpandType.All);
				}
			}
			catch (Exception ex)
			{
				// Errors are reported but do not stop EnableControls from restoring controls and
				// the cursor.
				ErrorReporter.ReportError(ex);
			}
			EnableControls();
		}

		private void findBarKeynotes_FindRequested(object sender, FindBarEventArgs e)
		{
			// The occurrence number comes from the find bar. On no match a message is shown and
			// focus is left where it was.
			ExtendedTreeNode foundNode = keynotesTreeView.Find(e.SearchText, e.FindOccurrence);
			if (foundNode == null)
			{
				ErrorReporter.ShowMessage("\"" + e.SearchText + "\" was not found.");
				return;
			}
			keynotesTreeView.Focus();
		}

		private void Init(IntPtr parentHandle)
		{
			// Runs after InitializeComponent, since Status writes to the label and the tree events
			// need the tree to exist.
			parentWindow = new WindowWrapper(parentHandle);
			Status = String.Empty;
			currentTagID = -1;
			currentTagValue = String.Empty;

			CanModifyKeys = false;

			// These two events are subscribed here in code, while the tree's other events are
			// wired in InitializeComponent.
			keynotesTreeView.ProcessStarted += keynotesTreeView_ProcessStarted;
			keynotesTreeView.ProcessCompleted += keynotesTreeView_ProcessCompleted;
		}

		private void KeynotesForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Sections are checked in on every close attempt, including the ones that only hide
			// the form.
			Status = "Checking in sections...";
			CheckInAllSections();
			Status = String.Empty;

			// Unless the owner is closing, the close is cancelled and the form hidden, so the same
			// instance can be shown again. Escape and the Close button both reach this path
			// through Close.
			if (e.CloseReason != CloseReason.FormOwnerClosing)
			{
				e.Cancel = true;

				if (parentWindow != null)
				{
					Windows.SetForegroundWindow(parentWindow.Handle);
				}
				Hide();
			}
		}

		private void KeynotesForm_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is set on the form, so Escape reaches this handler even while the tree
			// has focus.
			if (e.KeyCode == Keys.Escape)
				Close();
		}

		private void KeynotesForm_Shown(object sender, EventArgs e)
		{
			SetFilterCheckBoxes();
			keynotesTreeView.Focus();
		}

		private void KeynotesForm_VisibleChanged(object sender, EventArgs e)
		{
			// Only becoming visible matters; the tree is loaded lazily here for whichever document
			// is set.
			if (!Visible)
				return;

			RefreshKeynotesTree();
			SetFilterCheckBoxes();
			keynotesTreeView.Focus();
			EnableControls();
		}

		private void keynotesTreeView_AfterLoadChildren(object sender, LoadChildrenCompletedEventArgs args)
		{
			// Load events may arrive on another thread. Invoke runs this same method synchronously
			// on the UI thread, where InvokeRequired is false.
			if (InvokeRequired)
			{
				MethodInvoker action = delegate
				{
					keynotesTreeView_AfterLoadChildren(sender, args);
				};
				Invoke(action);
				return;
			}

			// Update progress bar
			ProgressPercentage = toolStripProgressBarKeynotes.Maximum;
			ProgressPercentage = 0;
			toolStripProgressBarKeynotes.Visible = false;

			buttonCancel.Visible = false;
			Status = String.Empty;
			EnableControls();
			// KeynotesLoaded is raised after controls are re-enabled, so listeners see a usable
			// form.
			OnKeynotesLoaded(new EventArgs());
		}

		private void keynotesTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Controls are refreshed before the suspended check, so the buttons follow the
			// selection even during an update.
			Status = String.Empty;
			EnableControls();
			// KeynoteSelected is raised only when the tree is neither suspended nor disabled and
			// the selected node holds a keynote.
			if (keynotesTreeView.IsSuspended || !keynotesTreeView.Enabled)
				return;

			if (keynotesTreeView.CurrentKeynote != null)
			{
				Keynote keynote = keynotesTreeView.CurrentKeynote;

				OnKeynoteSelected(new KeynoteEventArgs(keynote));
			}
		}

		private void keynotesTreeView_BeforeLoadChildren(object sender, LoadChildrenEventArgs a)
		{
			if (InvokeRequired)
			{
				MethodInvoker action = delegate
				{
					keynotesTreeView_BeforeLoadChildren(sender, a);
				};
				Invoke(action);
				return;
			}

			// Shows the progress bar and Cancel; EnableControls then disables commands if the tree
			// reports itself suspended.
			Status = "Loading keynotes...";

			// Set progress bar
			ProgressPercentage = 0;
			toolStripProgressBarKeynotes.Visible = true;
			buttonCancel.Visible = true;
			EnableControls();
		}

		private void keynotesTreeView_KeyDown(object sender, KeyEventArgs e)
		{
			// Delete is handled only when the Remove button is enabled, and then needs the same
			// delete permission as the button.
			if (e.KeyCode == Keys.Delete && toolStripButtonRemove.Enabled)
			{
				if (!Permission.HavePermission(PermissionsItemType.Keynotes,
						PermissionsActionType.Delete, true))
				{
					return;
				}

				RemoveSelectedKeynote();
			}
		}
		private void keynotesTreeView_LoadChildrenProgressChanged( object sender, LoadChildrenProgressEventArgs a )
		{
			if (InvokeRequired)
			{
				MethodInvoker action = delegate
				{
					keynotesTreeView_LoadChildrenProgressChanged( sender, a );
				};
				Invoke( action );
				return;
			}

			// A progress event that arrives after loading has finished is dropped, so it cannot
			// reshow a loading status.
			if (!IsBusy)
				return;

			DataTreeNode parentNode = a.Parent;
			Status = String.Format("Loading keynotes for {0}...", parentNode.Text);
			ProgressPercentage = a.ProgressPercentage;
		}

		private void keynotesTreeView_NodeMouseDoubleClick(object sender,
		  TreeNodeMouseClickEventArgs e)
		{
			DataTreeViewNode node = e.Node as DataTreeViewNode;
			if (node == null)
				return;

			// Only a double-click on the already selected node is acted on, and only when that
			// node holds a keynote.
			if (!node.IsSelected)
				return;

			Keynote keynote = node.DataTreeNode.Data as Keynote;
			if (keynote == null)
				return;

			keynotesTreeView.EditKeynote(keynote);
		}

		private void keynotesTreeView_ProcessCompleted(object sender, EventArgs<string> e)
		{
			// The status text is the message carried by the tree's process event.
			Status = e.Data;
			EnableControls();
		}

		private void keynotesTreeView_ProcessStarted(object sender, EventArgs<string> e)
		{
			Status = e.Data;
			EnableControls();
		}

		private void keynotesTreeView_UpdateResumed(object sender, EventArgs e)
		{
			EnableControls();
		}

		private void keynotesTreeView_UpdateSuspended(object sender, EventArgs e)
		{
			EnableControls();
		}

        /// <summary>
        /// Move keynote down in its' section group
        /// </summary>
		private void MoveSelectedKeynoteDown()
		{
			Keynote keynote = keynotesTreeView.CurrentKeynote;
			if (keynote == null)
				return;

			// Verify keynotes from that section can be modified
			if (!keynotesTreeView.VerifyKeynotesModifiable(keynote.SectionId))
			{
				return;
			}

			// The move and reselection happen while the tree is suspended, and EnsureVisible runs
			// only after ResumeUpdate. The node is fetched again after the move rather than
			// reusing the old one.
			keynotesTreeView.SuspendUpdate();
			keynotesTreeView.MoveKeynoteDown(keynote);
			DataTreeViewNode newlySelected = keynotesTreeView.GetKeynoteNode(keynote);
			keynotesTreeView.SelectedNode = newlySelected;
			keynotesTreeView.ResumeUpdate();
			newlySelected.EnsureVisible();

			EnableControls();
			keynotesTreeView.Focus();
		}

        /// <summary>
        /// Move keynote up in its' section group
        /// </summary>
		private void MoveSelectedKeynoteUp()
		{
			// Same steps as MoveSelectedKeynoteDown, in the other direction.
			Keynote keynote = keynotesTreeView.CurrentKeynote;
			if (keynote == null)
				return;

			// Verify keynotes from that section can be modified
			if (!keynotesTreeView.VerifyKeynotesModifiable(keynote.SectionId))
			{
				return;
			}

			keynotesTreeView.SuspendUpdate();
			keynotesTreeView.MoveKeynoteUp(keynote);
			DataTreeViewNode newlySelected = keynotesTreeView.GetKeynoteNode(keynote);
			keynotesTreeView.SelectedNode = newlySelected;
			keynotesTreeView.ResumeUpdate();
			newlySelected.EnsureVisible();

			EnableControls();
			keynotesTreeView.Focus();
		}

		private void RefreshKeynotesTree()
		{
			// Each side that differs is reset. The project comes first, so a switch from a project
			// to a master clears the project and then loads the master.
			if (project != keynotesTreeView.GetProject())
			{
				keynotesTreeView.SetProject(project);
			}
			if (master != keynotesTreeView.GetMaster())
			{
				keynotesTreeView.SetMaster(master);
			}
		}

		private void RemoveSelectedKeynote()
		{
			// With no keynote selected, a message is shown and nothing is removed.
			Keynote keynote = keynotesTreeView.CurrentKeynote;
			if (keynote == null)
			{
				ErrorReporter.ShowMessage("Select a keynote to remove first.");
				return;
			}

			// Verify keynotes from that section can be modified
			if (!keynotesTreeView.VerifyKeynotesModifiable(keynote.SectionId))
			{
				return;
			}

			keynotesTreeView.RemoveKeynote(keynote);
		}

		private void SetFilterCheckBoxes()
		{
			// The menu check marks are copied from the tree, so they follow filter values set
			// anywhere.
			showAllSectionsToolStripMenuItem.Checked = keynotesTreeView.ShowAllSections;
			showUncheckedKeynotesToolStripMenuItem.Checked = keynotesTreeView.ShowUncheckedKeynotes;
			showMasterKeynotesToolStripMenuItem.Checked = keynotesTreeView.ShowMasterKeynotes;
		}

		/// <summary>
		/// This is wired to Click. CheckOnClick has already toggled Checked by the time Click is
		/// raised, so the new value is passed to the tree.
		/// </summary>
		private void showAllSectionsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			keynotesTreeView.ShowAllSections = showAllSectionsToolStripMenuItem.Checked;
			EnableControls();
		}

		private void showMasterKeynotesToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			keynotesTreeView.ShowMasterKeynotes = showMasterKeynotesToolStripMenuItem.Checked;
			EnableControls();
		}

		private void showUncheckedKeynotesToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			keynotesTreeView.ShowUncheckedKeynotes = showUncheckedKeynotesToolStripMenuItem.Checked;
			EnableControls();
		}

		private void toolStripButtonAdd_Click(object sender, EventArgs e)
		{
			if (!Permission.HavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Create, true))
			{
				return;
			}

			AddKeynote(String.Empty, true);
		}

		private void toolStripButtonAddFromTag_Click(object sender, EventArgs e)
		{
			if (!Permission.HavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Create, true))
			{
				return;
			}

			AddKeynoteFromCurrentTag();
		}

		private void toolStripButtonCollapseAll_Click(object sender, EventArgs e)
		{
			keynotesTreeView.SuspendUpdate();
			// With nothing selected the whole tree collapses. Otherwise Collapse(false) collapses
			// the selected node and all its children.
			TreeNode node = keynotesTreeView.SelectedNode;
			if (node == null)
				keynotesTreeView.CollapseAll();
			else
				node.Collapse(false);
			keynotesTreeView.ResumeUpdate();
		}

		private void toolStripButtonCollapseAllNodes_Click(object sender, EventArgs e)
		{
			keynotesTreeView.SuspendUpdate();
			keynotesTreeView.CollapseAll();
			keynotesTreeView.ResumeUpdate();
		}

		private void toolStripButtonCopy_Click(object sender, EventArgs e)
		{
			if (!Permission.HavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Create, true))
			{
				return;
			}

			CopySelectedKeynote();
		}

		private void toolStripButtonEdit_Click(object sender, EventArgs e)
		{
			if (!Permission.HavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Modify, true))
			{
				return;
			}

			EditSelectedKeynote();
		}

		private void toolStripButtonExpandAll_Click(object sender, EventArgs e)
		{
			// A selected node that is not a DataTreeViewNode becomes null, which makes ExpandAll
			// expand the whole tree.
			DataTreeViewNode node = keynotesTreeView.SelectedNode as DataTreeViewNode;
			ExpandAll(node);
		}

		private void toolStripButtonExpandAllNodes_Click(object sender, EventArgs e)
		{
			ExpandAll(null);
		}

		private void toolStripButtonImport_Click(object sender, EventArgs e)
		{
			if (!Permission.HavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Create, true))
			{
				return;
			}

			try
			{
				// Verify that any keynotes in loaded sections can be modified before importing
				if (!keynotesTreeView.VerifyCanImportKeynotes())
				{
					return;
				}

				// The dialog offers the import/export filter with .ekn as the default extension.
				// Cancelling returns before the tree is suspended.
				OpenFileDialog dlg = new OpenFileDialog();
				dlg.AddExtension = true;
				dlg.Filter = FileKeynoteSet.ImportExportFileFilter;
				dlg.DefaultExt = ".ekn";
				if (dlg.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				string path = dlg.FileName;

				// The tree stays suspended while the file loads and the import dialog is open. It
				// is resumed before Import runs, and the catch block resumes it too.
				keynotesTreeView.SuspendUpdate();
				Status = "Loading keynote file...";
				EnableControls();
				KeynotesImportForm form = new KeynotesImportForm(
						FileKeynoteSet.LoadFromFile(path), GetKeynotes());
				DialogResult result = form.ShowDialog();
				Status = String.Empty;
				keynotesTreeView.ResumeUpdate();
				EnableControls();

				if (result == DialogResult.OK)
				{
					// Keynotes are merged into the current set only when the dialog returns OK,
					// using the mode chosen there.
					GetKeynotes().Import(form.Keynotes, form.ImportMode);
				}
			}
			catch (Exception ex)
			{
				ErrorReporter.ReportError(ex);
				keynotesTreeView.ResumeUpdate();
				EnableControls();
			}
		}

		private void toolStripButtonMoveDown_Click(object sender, EventArgs e)
		{
			if (!Permission.HavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Modify, true))
			{
				return;
			}

			MoveSelectedKeynoteDown();
		}

		private void toolStripButtonMoveUp_Click(object sender, EventArgs e)
		{
			if (!Permission.HavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Modify, true))
			{
				return;
			}

			MoveSelectedKeynoteUp();
		}

		private void toolStripButtonRemove_Click(object sender, EventArgs e)
		{
			if (!Permission.HavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Delete, true))
			{
				return;
			}

			RemoveSelectedKeynote();
		}

		private void toolStripButtonSave_Click(object sender, EventArgs e)
		{
			Status = "Exporting...";
			// Passes the path from SetProjectPath, which is null if it was never set.
			keynotesTreeView.Export(getProjectPath());
			Status = String.Empty;
		}

		private void toolStripButtonSettings_Click(object sender, EventArgs e)
		{
			// The second argument tells the dialog whether a project is open; only then is the
			// project's section number spacing filled in.
			KeynoteSettingsForm form = new KeynoteSettingsForm(Settings, project != null);
			if (project != null)
			{
				form.ProjectSectionNumberSpacing = project.GetSectionNumberSpacing();
			}
			form.ShowDialog(this);

			// Sections are reloaded after the dialog only for project keynote sets.
			if (GetKeynotes() is ProjectKeynoteSet)
			{
				RefreshSections();
			}
		}

		private void toolStripButtonSync_Click(object sender, EventArgs e)
		{
			if (!Permission.HavePermission(PermissionsItemType.Keynotes, PermissionsActionType.Modify, true))
			{
				return;
			}

			// Needs modify permission; Sync is only enabled in project mode.
			SyncWithKeynoteFile();
		}


	}
}
