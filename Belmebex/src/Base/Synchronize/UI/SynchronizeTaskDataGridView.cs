using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Belmebex.Base.Synchronize.UI
{
    /// <summary>
    /// Shows the items of a <see cref="SynchronizeTaskData{TKey,TItem}"/>, one row each, with their
    /// status, the last-modified date of each copy and two check boxes that choose the action:
    /// Export takes the item from set 1, Import takes it from set 2.
    /// </summary>
    /// <remarks>
    /// At most one of the two boxes is checked; clicking a checked box clears the action. A box does
    /// nothing when its set lacks the item. Up-to-date items are listed only while
    /// <see cref="ShowUpToDateItems"/> is set.
    /// </remarks>
    public class SynchronizeTaskDataGridView<TKey, TItem> : DataGridView
        where TItem : ILastModifiedDated
    {
        /// <summary>
        /// Initializes the grid and its columns.
        /// </summary>
        public SynchronizeTaskDataGridView()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            EditMode = DataGridViewEditMode.EditProgrammatically;
            MultiSelect = false;
            ReadOnly = true;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;

            columnExport = new DataGridViewCheckBoxColumn { Name = "Export", HeaderText = "Export", ToolTipText = "Take the item from set 1" };
            columnImport = new DataGridViewCheckBoxColumn { Name = "Import", HeaderText = "Import", ToolTipText = "Take the item from set 2" };
            columnItem = new DataGridViewTextBoxColumn { Name = "Item", HeaderText = "Item" };
            columnStatus = new DataGridViewTextBoxColumn { Name = "Status", HeaderText = "Status" };
            columnModified1 = new DataGridViewTextBoxColumn { Name = "Modified1", HeaderText = "Modified (Set 1)" };
            columnModified2 = new DataGridViewTextBoxColumn { Name = "Modified2", HeaderText = "Modified (Set 2)" };
            Columns.AddRange(new DataGridViewColumn[] { columnExport, columnImport, columnItem, columnStatus, columnModified1, columnModified2 });
        }

        /// <summary>
        /// Gets or sets whether up-to-date items are listed.
        /// </summary>
        public bool ShowUpToDateItems
        {
            get
            {
                return showUpToDateItems;
            }
            set
            {
                showUpToDateItems = value;
                RefreshRows();
            }
        }

        /// <summary>
        /// Gets or sets the items shown. Setting it lists them again.
        /// </summary>
        public SynchronizeTaskData<TKey, TItem> TaskData
        {
            get
            {
                return taskData;
            }
            set
            {
                taskData = value;
                RefreshRows();
            }
        }

        /// <summary>
        /// Updates the check boxes from the items' actions, e.g. after the actions were set in bulk.
        /// </summary>
        public void RefreshSyncActionCheckBoxes()
        {
            foreach (DataGridViewRow row in Rows)
            {
                var info = (SynchronizeInfo<TKey, TItem>)row.Tag;
                row.Cells[columnExport.Index].Value = info.SyncAction == SynchronizeAction.UseItemFromSet1;
                row.Cells[columnImport.Index].Value = info.SyncAction == SynchronizeAction.UseItemFromSet2;
            }
        }

        protected override void OnCellContentClick(DataGridViewCellEventArgs e)
        {
            base.OnCellContentClick(e);

            if (e.RowIndex < 0)
            {
                return;
            }

            var info = (SynchronizeInfo<TKey, TItem>)Rows[e.RowIndex].Tag;

            if ((e.ColumnIndex == columnExport.Index) && info.IsInSet1)
            {
                ToggleAction(info, SynchronizeAction.UseItemFromSet1);
            }
            else if ((e.ColumnIndex == columnImport.Index) && info.IsInSet2)
            {
                ToggleAction(info, SynchronizeAction.UseItemFromSet2);
            }
        }

        private static string GetModifiedText(bool inSet, TItem item)
        {
            return inSet ? item.GetLastModifiedDate().ToString("g", CultureInfo.CurrentCulture) : string.Empty;
        }

        private static string GetStatusText(SynchronizeStatus status)
        {
            switch (status)
            {
                case SynchronizeStatus.UpToDate:
                    return "Up-To-Date";
                case SynchronizeStatus.OutOfDate:
                    return "Out-Of-Date";
                default:
                    return "Conflict";
            }
        }

        /// <summary>
        /// Lists the items again, one row each, in the order of the task data.
        /// </summary>
        private void RefreshRows()
        {
            Rows.Clear();

            if (taskData == null)
            {
                return;
            }

            foreach (var info in taskData.SyncInfos)
            {
                if (!showUpToDateItems && (info.Status == SynchronizeStatus.UpToDate))
                {
                    continue;
                }

                int index = Rows.Add();
                var row = Rows[index];
                row.Tag = info;
                row.Cells[columnItem.Index].Value = Convert.ToString(info.Key, CultureInfo.CurrentCulture);
                row.Cells[columnStatus.Index].Value = GetStatusText(info.Status);
                row.Cells[columnModified1.Index].Value = GetModifiedText(info.IsInSet1, info.Item1);
                row.Cells[columnModified2.Index].Value = GetModifiedText(info.IsInSet2, info.Item2);
            }

            RefreshSyncActionCheckBoxes();
        }

        private void ToggleAction(SynchronizeInfo<TKey, TItem> info, SynchronizeAction action)
        {
            info.SyncAction = (info.SyncAction == action) ? SynchronizeAction.None : action;
            RefreshSyncActionCheckBoxes();
        }

        private DataGridViewCheckBoxColumn columnExport;
        private DataGridViewCheckBoxColumn columnImport;
        private DataGridViewTextBoxColumn columnItem;
        private DataGridViewTextBoxColumn columnModified1;
        private DataGridViewTextBoxColumn columnModified2;
        private DataGridViewTextBoxColumn columnStatus;
        private bool showUpToDateItems;
        private SynchronizeTaskData<TKey, TItem> taskData;
    }
}
