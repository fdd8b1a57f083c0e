/*
 * Provides an abstract dialog for reviewing and running a synchronization between two item sets,
 * where subclasses supply the task data, the grid that shows it and the task that performs it.
 * OnLoad builds the task data, fills its sync infos, and hands the same instance to the grid. The
 * toolbar menus change sync actions on that data, then refresh the grid's check boxes. The
 * Synchronize button runs the task on a background worker, whose completion either reports an
 * error or closes the dialog. The up-to-date visibility choice is kept in user settings and saved
 * on close.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Belmebex.Base.Controls;
using Belmebex.Base.Forms;
using Belmebex.ErrorHandling;

namespace Belmebex.Base.Synchronize.UI {

    public abstract partial class SynchronizeTaskForm<TKey, TItem> : PersistentForm
        where TItem : ILastModifiedDated {

        #region Properties

        /// <summary>
        /// Assigned in OnLoad and given to GridView, so the menu handlers and the grid work on one
        /// instance.
        /// </summary>
        protected SynchronizeTaskData<TKey, TItem> TaskData { get; private set; }

        protected SynchronizeTaskDataGridView<TKey, TItem> GridView { get; private set; }

        protected SynchronizeTaskFormSettings Settings { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Settings is created here so it exists before OnLoad reads ShowUpToDateItems from it.
        /// </summary>
        public SynchronizeTaskForm() {
            InitializeComponent();

            Settings = new SynchronizeTaskFormSettings();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// ApplicationSettingsBase.Save writes the user-scoped value, so the up-to-date visibility
        /// choice carries over to the next time the dialog opens.
        /// </summary>
        protected override void OnClosed(EventArgs e) {
            if (Settings != null) {
                Settings.Save();
            }

            base.OnClosed(e);
        }        
        
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // Any failure is reported and the dialog stays open; the toolbar then remains hidden,
            // as set in the designer.
            try {
                Cursor = Cursors.WaitCursor;

                TaskData = GetSyncTaskData();
                TaskData.CreateSyncInfos();

                GridView = GetDataGridView();
                
                // Changing Checked raises CheckedChanged, whose handler writes
                // GridView.ShowUpToDateItems, so GridView must be assigned before this line.
                toolStripMenuItemShowUpToDateItems.Checked = Settings.ShowUpToDateItems;

                Cursor = Cursors.WaitCursor;
                GridView.TaskData = TaskData;
                GridView.Dock = DockStyle.Fill;
                tableLayoutPanel1.Controls.Add(GridView, 0, 0);

                // No row starts out selected.
                GridView.ClearSelection();

                toolStripSelections.Visible = true;
            }
            catch (Exception ex) {
                ErrorReporter.ReportError(ex);
            }
            finally {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs on the worker's thread, so GetSyncTask and Start execute off the UI thread; an
        /// exception thrown here reaches RunWorkerCompleted as e.Error.
        /// </summary>
        private void backgroundWorkerSync_DoWork(object sender, DoWorkEventArgs e) {
            var syncTask = GetSyncTask();
            
            syncTask.Start();
        }
        
        private void buttonSync_Click(object sender, EventArgs e) {
            // RunWorkerAsync throws if the worker is already busy, so a second click during a sync
            // is ignored.
            if (backgroundWorkerSync.IsBusy) {
                return;
            }
            backgroundWorkerSync.RunWorkerAsync();
        }

        private void backgroundWorkerSync_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // Reports a worker error and keeps the dialog open; closes with Cancel when the worker
            // was cancelled and with OK otherwise.
            if (e.Error != null) {
                ErrorReporter.ReportError(e.Error);
                return;
            }
            DialogResult = e.Cancelled ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Also runs from OnLoad when the stored setting differs from the item's initial Checked
        /// state.
        /// </summary>
        private void toolStripMenuItemShowUpToDateItems_CheckedChanged(object sender, EventArgs e) {
            Cursor = Cursors.WaitCursor;

            var showUpToDateItems = toolStripMenuItemShowUpToDateItems.Checked;
            Settings.ShowUpToDateItems = showUpToDateItems;

            GridView.ShowUpToDateItems = showUpToDateItems;

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Each menu handler changes sync actions in TaskData and then refreshes the grid's check
        /// boxes so they match.
        /// </summary>
        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e) {
            Cursor = Cursors.WaitCursor;

            TaskData.SetSyncActionsForOutOfDateItemsToDefault();
            GridView.RefreshSyncActionCheckBoxes();

            Cursor = Cursors.Default;
        }

        private void selectNoneToolStripMenuItem_Click(object sender, EventArgs e) {
            Cursor = Cursors.WaitCursor;

            TaskData.SetSyncActionsForOutOfDateItemsToNone();
            GridView.RefreshSyncActionCheckBoxes();

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Imports map to set 2 and exports to set 1; the conflict menu uses the same mapping for
        /// Import All and Export All.
        /// </summary>
        private void selectImportsOnlyToolStripMenuItem_Click(object sender, EventArgs e) {
            Cursor = Cursors.WaitCursor;

            TaskData.SetSyncActionsForOutOfDateItemsToUseSet2Only();
            GridView.RefreshSyncActionCheckBoxes();

            Cursor = Cursors.Default;
        }

        private void selectExportsOnlyToolStripMenuItem_Click(object sender, EventArgs e) {
            Cursor = Cursors.WaitCursor;

            TaskData.SetSyncActionsForOutOfDateItemsToUseSet1Only();
            GridView.RefreshSyncActionCheckBoxes();

            Cursor = Cursors.Default;
        }

        private void takeNoneToolStripMenuItem_Click(object sender, EventArgs e) {
            Cursor = Cursors.WaitCursor;

            TaskData.SetSyncActionsForConflictItems(SynchronizeAction.None);
            GridView.RefreshSyncActionCheckBoxes();

            Cursor = Cursors.Default;
        }

        private void importAllToolStripMenuItem_Click(object sender, EventArgs e) {
            Cursor = Cursors.WaitCursor;

            TaskData.SetSyncActionsForConflictItems(SynchronizeAction.UseItemFromSet2);
            GridView.RefreshSyncActionCheckBoxes();

            Cursor = Cursors.Default;
        }

        private void exportAllToolStripMenuItem_Click(object sender, EventArgs e) {
            Cursor = Cursors.WaitCursor;

            TaskData.SetSyncActionsForConflictItems(SynchronizeAction.UseItemFromSet1);
            GridView.RefreshSyncActionCheckBoxes();

            Cursor = Cursors.Default;
        }

        private void takeNewestToolStripMenuItem_Click(object sender, EventArgs e) {
            Cursor = Cursors.WaitCursor;

            TaskData.SetSyncActionsForConflictItemsToUseNewest();
            GridView.RefreshSyncActionCheckBoxes();

            Cursor = Cursors.Default;
        }

        #endregion

        #region Abstracts

        /// <summary>
        /// Called once in OnLoad, after the task data has been built.
        /// </summary>
        protected abstract SynchronizeTaskDataGridView<TKey, TItem> GetDataGridView();

        /// <summary>
        /// Called on the worker thread on each sync run.
        /// </summary>
        protected abstract BackgroundTask GetSyncTask();

        /// <summary>
        /// Called once in OnLoad; CreateSyncInfos is called on the result before the grid receives
        /// it.
        /// </summary>
        protected abstract SynchronizeTaskData<TKey, TItem> GetSyncTaskData();
        #endregion
    }
}
