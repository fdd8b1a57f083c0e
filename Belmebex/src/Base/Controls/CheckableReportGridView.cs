using System;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

namespace Belmebex.Base.Controls
{
    /// <summary>
    /// Data source agnostic DataGridView.
    /// 
    /// Data source requirements:
    ///   - (optional) status column "Status" of type System.String, which may be clickable and should contain a tooltip if it is
    ///   - (optional) "Checked" column which controls whether a row is checked or not
    /// </summary>
    public class CheckableReportGridView : PersistentDataGridView
    {
        /// <summary>
        /// Grid-specific handlers so subscribers receive the row, the requested state and whether a
        /// user made the change.
        /// </summary>
        public delegate void BeforeRowCheckEventHandler(Object sender, BeforeRowCheckEventArgs a);
        public delegate void AfterRowCheckEventHandler(Object sender, AfterRowCheckEventArgs a);

        public delegate void RowStatusClickEventHandler(Object sender, DataGridViewRowEventArgs a);
        public delegate void RowStatusInfoNeededEventHandler(Object sender, RowStatusInfoNeededEventArgs a);

        private const string DefaultCheckedCellToolTip = "Check to perform section's Refresh Action when OK is clicked";
        private const string DefaultStatusCellToolTip = "Click for details...";

        /// <summary>
        /// Occurs when a row is about to have its checkbox column value changed.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs when a row is about to have its checkbox column value changed.")]
        public event BeforeRowCheckEventHandler BeforeRowCheck;

        /// <summary>
        /// Occurs after a row's checkbox column value has changed.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs after a row's checkbox column value has changed.")]
        public event AfterRowCheckEventHandler AfterRowCheck;

        /// <summary>
        /// Occurs when a Status cell is clicked.
        /// </summary>
        [Category("Mouse")]
        [Description("Occurs when a Status cell is clicked.")]
        public event RowStatusClickEventHandler RowStatusClick;

        /// <summary>
        /// Occurs when formatting information is needed based on a row's status, such as which color the row should be as
        /// well as whether the status cell should be a clickable link.
        /// </summary>
        [Category("Data")]
        [Description("Occurs when formatting information is needed based on a row's status, such as which color the row " +
            "should be as well as whether the status cell should be a clickable link.")]
        public event RowStatusInfoNeededEventHandler RowStatusInfoNeeded;

        /// <summary>
        /// Key in a DataTable column's ExtendedProperties; a bool false there hides the matching
        /// grid column when it is added.
        /// </summary>
        public const string ExtendedColumnPropertyName_Visible = "Visible";


        public CheckableReportGridView()
        {
            InitializeComponent();
            Init();
        }

        //=======================================================================
        public CheckableReportGridView( System.ComponentModel.IContainer container )
        {
            // Called before InitializeComponent, so the container owns this grid even if setup
            // fails later.
            container.Add(this);

            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Gets or sets the name of the checked column.
        /// </summary>
        /// <value>The name of the checked column.</value>
        public string CheckedColumnName { get; set; }
        /// <summary>
        /// Gets or sets the tooltip to use when the checkbox cell is moused over.
        /// </summary>
        /// <value>The checked cell tooltip.</value>
        [Browsable(false)]
        public string CheckedCellTooltip { get; set; }

        /// <summary>
        /// Gets or sets the name of the status column.
        /// </summary>
        /// <value>The name of the status column.</value>
        public string StatusColumnName { get; set; }
        /// <summary>
        /// Gets or sets the tooltip to use when the status cell is moused over.
        /// </summary>
        /// <value>The status cell tooltip.</value>
        [Browsable(false)]
        public string StatusCellTooltip { get; set; }

        /// <summary>
        /// Gets a value indicating whether first data binding is occurring.
        /// </summary>
        /// <value><c>true</c> if this is the first databinding occurred; otherwise, <c>false</c>.</value>
        public bool IsFirstDataBinding { get; private set; }

        /// <summary>
        /// Returns whether any data rows are checked or not
        /// </summary>
        /// <returns>true if any row checkboxes are checked</returns>
        public bool AreAnyRowsChecked()
        {
            // return true if any rows are checked
            foreach ( DataGridViewRow row in Rows )
            {
                // Returns false for every row when there is no checked column, so this then
                // reports no checked rows.
                if ( IsRowChecked( row ) )
                    return true;
            }

            // return false when no row checkboxes are checked
            return false;
        }


        #region Public.
        //=======================================================================
        /// <summary>
        /// Checks or unchecks all rows.
        /// </summary>
        public void CheckAll( bool check )
        {
            // bail out if no rows
            if ( Rows.Count == 0 )
                return;

            // record visible rows so we can restore the scroll position afterwards
            int visibleRow = FirstDisplayedScrollingRowIndex;

            // if we don't have a checked column, get out of here, since there's nothing to check/uncheck
            if( ! Columns.Contains( CheckedColumnName ) )
                return;

            // check/uncheck all the rows individually rather than using DataGridView.EndEdit() or changing the datasource 
            // to avoid change events being fired per row, which can be very slow for large lists

            // disable change events
            if ( DataSource is BindingSource )
                ( DataSource as BindingSource ).RaiseListChangedEvents = false;

            // disable autosizing
            DataGridViewAutoSizeColumnMode mode = Columns[CheckedColumnName].AutoSizeMode;
            // Autosizing is switched off during the loop so that each value change does not force
            // the column to be measured again.
            Columns[CheckedColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

            // eat this handle
            Cursor = Cursors.WaitCursor;

            // set value for each row
            foreach ( DataGridViewRow row in Rows )
            {
                // Each row still goes through OnRowCheck, so BeforeRowCheck handlers can veto
                // individual rows and some may stay unchanged.
                CheckRow( row.Index, check );
            }

            // restore scroll position as best we can
            if ( visibleRow >= 0 && visibleRow < Rows.Count )
                FirstDisplayedScrollingRowIndex = visibleRow;

            // notify for change events again
            if ( DataSource is BindingSource )
            {
                // Turning list change events back on, then resetting the bindings without a schema
                // change, refreshes the view once in place of once per row.
                var binding = DataSource as BindingSource;
                binding.RaiseListChangedEvents = true;
                binding.ResetBindings( false );
            }

            // reinstate autosizing
            Columns[CheckedColumnName].AutoSizeMode = mode;

            // restore cursor
            Cursor = Cursors.Default;
        }

        //=======================================================================
        /// <summary>
        /// Whether to check a row or not
        /// </summary>
        public void CheckRow( int rowIndex, bool check )
        {
            // Throws when the checked column is missing or the cell does not hold a bool; CheckAll
            // checks the column before calling this.
            bool currentState = (bool)this[ CheckedColumnName, rowIndex ].Value;
            if ( check != currentState )
            {
                // The change did not come from a user, so no edit session is opened around the
                // value change.
                OnRowCheck( new BeforeRowCheckEventArgs( Rows[ rowIndex ], check, false ) );
            }
        }
        //=======================================================================
        public List<DataGridViewRow> GetCheckedRows()
        {
            List<DataGridViewRow> checkedRows = new List<DataGridViewRow>();

            // add all checked rows to the list
            foreach ( DataGridViewRow row in Rows )
            {
                if ( IsRowChecked( row ) )
                    checkedRows.Add( row );
            }
            return checkedRows;
        }
        #endregion
        //=======================================================================
        protected bool IsRowChecked( DataGridViewRow row )
        {
            // The column check comes first so a grid without a checked column never looks the cell
            // up.
            return Columns.Contains( CheckedColumnName ) && (bool)this[ CheckedColumnName, row.Index ].Value;
        }

        //=======================================================================
        // This guy handles checking/unchecking all in response to the header check box clicked event
        protected virtual void ExtendedDataGridView_OnCheckBoxClicked( bool state )
        {
            CheckAll( state );
        }

        //=======================================================================
        protected virtual void OnRowStatusClick( DataGridViewRowEventArgs e )
        {
            // call event handler
            if ( RowStatusClick != null )
                RowStatusClick( this, e );
        }
        //=======================================================================
        protected override void OnDataBindingComplete( DataGridViewBindingCompleteEventArgs e )
        {
            base.OnDataBindingComplete( e );
            // Cleared after the first binding finishes, so handlers that run during that first
            // bind still see true.
            IsFirstDataBinding = false;
        }


        #region Notifiers
        //=======================================================================
        protected virtual void OnRowCheck( BeforeRowCheckEventArgs e )
        {
            // bail out if no check column
            if (!Columns.Contains( CheckedColumnName ) )
                return;

            // call any BeforeRowCheck handlers, who may cancel the event
            if ( BeforeRowCheck != null )
                BeforeRowCheck( this, e );

            // if the row check event wasn't cancelled...
            if ( ! e.Cancel )
            {
                DataGridViewCell checkCell = this[ CheckedColumnName, e.Row.Index ];

                // OnRowCheck flips the current value instead of applying the requested state, so
                // the args must be built only when the state really has to change.
                bool currentState = (bool)checkCell.Value;

                // change the underlying row value
                if ( e.CheckCameFromUser )
                {
                    // A user-driven change makes the check cell current and edits it, because
                    // EditMode is EditProgrammatically and a cell is never put in edit mode by a
                    // click alone.
                    CurrentCell = checkCell;
                    BeginEdit( false );
                }

                bool newState = ! currentState;

                checkCell.Value = newState;

                if ( e.CheckCameFromUser )
                    EndEdit();

                // call any AfterRowCheck handlers
                AfterRowCheckEventArgs a = new AfterRowCheckEventArgs( e.Row, newState, e.CheckCameFromUser );
                // Fired after the value is written, and is skipped when BeforeRowCheck cancels.
                OnAfterRowCheck( a );
            }
        }
        //=======================================================================
        protected virtual void OnAfterRowCheck( AfterRowCheckEventArgs e )
        {
            if ( AfterRowCheck != null )
                AfterRowCheck( this, e );
        }

        //=======================================================================
        protected virtual void OnRowStatusInfoNeeded( RowStatusInfoNeededEventArgs e )
        {
            if ( RowStatusInfoNeeded != null )
                RowStatusInfoNeeded( this, e );
        }
        #endregion

        #region Row Formatting
        //=======================================================================
        protected virtual void FormatRows( int startIndex, int count)
        {
            bool hasStatusColumn = Columns.Contains( StatusColumnName );
            bool hasCheckColumn = Columns.Contains( CheckedColumnName );

            // format rows, including new rows
            int end = startIndex + count - 1;
            // The range covers startIndex through startIndex + count - 1; RowsAdded at index 4
            // with count 3 formats rows 4, 5 and 6.
            for ( int x = startIndex; x <= end; x++ )
            {
                DataGridViewRow row = Rows[x];

                // get info about how this row should look: clickable status column? gray color?
                RowStatusInfoNeededEventArgs infoNeeded = new RowStatusInfoNeededEventArgs( row ); 
                // Handlers fill in the clickable flag and row colour; with no handler the args
                // keep their defaults.
                OnRowStatusInfoNeeded( infoNeeded );

                // if the status column is clickable, update it -- if we made set the style, all cells
                // in any row we created a style for would be clickable!
                if ( hasStatusColumn && infoNeeded.IsClickable )
                {
                    // The cell is replaced per row and not per column, so only rows marked
                    // clickable show a link.
                    row.Cells[StatusColumnName] = new DataGridViewLinkCell();
                    row.Cells[StatusColumnName].ToolTipText = StatusCellTooltip;
                }

                // set background color for non-displayable rows
                row.DefaultCellStyle.BackColor = infoNeeded.RowColor;

                // set the tooltip for checkbox
                if( hasCheckColumn )
                    row.Cells[CheckedColumnName].ToolTipText = CheckedCellTooltip;
            }
        }
        #endregion

        //=======================================================================
        private void ExtendedDataGridView_CellContentClick( object sender, DataGridViewCellEventArgs e )
        {
            // A negative index means a header was clicked, and headers hold no data cell.
            if ( e.ColumnIndex < 0 || e.RowIndex < 0 )
                return;

            DataGridViewCell cell = this[ e.ColumnIndex, e.RowIndex ];

            // a clickable status cell was clicked
            if ( cell.OwningColumn.Name == StatusColumnName && cell is DataGridViewLinkCell )
            {
                OnRowStatusClick( new DataGridViewRowEventArgs( Rows[ e.RowIndex ] ) );
                return;
            }

            // the checkbox cell was clicked
            if ( cell.OwningColumn.Name == CheckedColumnName && cell is DataGridViewCheckBoxCell )
                OnRowCheck( new BeforeRowCheckEventArgs( Rows[ e.RowIndex ], ! IsRowChecked( cell.OwningRow ) ) );
        }

        //=======================================================================
        private void ExtendedDataGridView_ColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            // hack in our checkbox all the way when adding it
            if ( e.Column.Name == CheckedColumnName && e.Column.CellType == typeof(DataGridViewCheckBoxCell) )
            {
                // A header cell created before the column was added only needs the click handler
                // attached.
                if ( !( e.Column.HeaderCell is DatagridViewCheckBoxHeaderCell ) )
                {
                    // add the checkbox column header and hack its header to pieces!
                    DataGridViewColumn column = e.Column;

                    // test to see if previous added column is the checkbox column.
                    // Then add a checkbox header cell to it.
                    if ( column != null )
                    {
                        // initialize the new cell
                        DatagridViewCheckBoxHeaderCell cell = new DatagridViewCheckBoxHeaderCell();
                        // An empty value keeps the column name from being drawn under the
                        // checkbox.
                        cell.Value = string.Empty;

                        // subscribe to the checkbox clicked
                        cell.OnCheckBoxClicked += ExtendedDataGridView_OnCheckBoxClicked;

                        // apply the new header
                        column.HeaderCell = cell;
                    }
                }
                else
                {
                    // add clicked event if we created the cell beforehand
                    ( e.Column.HeaderCell as DatagridViewCheckBoxHeaderCell ).OnCheckBoxClicked += ExtendedDataGridView_OnCheckBoxClicked;
                }
            }

            // Runs for every added column, checkbox or not.
            if( ! IsDataColumnVisible( e.Column ) )
            {
                e.Column.Visible = false;
            }
        }

        //=======================================================================
        private bool IsDataColumnVisible(DataGridViewColumn viewColumn)
        {
            // Unbound columns have no DataColumn to read flags from, so they stay visible.
            if( ! viewColumn.IsDataBound )
                return true;

            DataTable table = DataSource as DataTable;
            if( table == null )
                return true;

            // Only a DataTable data source is looked at; other sources show every column.
            DataColumn dataColumn = table.Columns[viewColumn.DataPropertyName];
            return ! dataColumn.ExtendedProperties.ContainsKey( ExtendedColumnPropertyName_Visible ) ||
                (bool)dataColumn.ExtendedProperties[ExtendedColumnPropertyName_Visible];
        }

        //=======================================================================
        private void Init()
        {
            // set up defaults for required column names
            CheckedColumnName = "Checked";
            // The names default to "Checked" and "Status" so a source that follows those names
            // works without setup.
            CheckedCellTooltip = DefaultCheckedCellToolTip;
            StatusColumnName = "Status";
            StatusCellTooltip = DefaultStatusCellToolTip;
            // Stays true until the first OnDataBindingComplete.
            IsFirstDataBinding = true;
        }

        //=======================================================================
        private void CheckableReportGridView_CellMouseDoubleClick( object sender, DataGridViewCellMouseEventArgs e)
        {
            // A double click on a header or row header is ignored.
            if( e.RowIndex < 0 || e.ColumnIndex < 0 )
                return;

            DataGridViewRow row = Rows[e.RowIndex];
            // A double click anywhere in a data row toggles its check, and the args use their
            // default for whether the change came from a user.
            OnRowCheck( new BeforeRowCheckEventArgs( row, ! IsRowChecked( row ) ) );
        }

        //=======================================================================
        private void CheckableReportGridView_RowsAdded( object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Formatting runs on every RowsAdded, so rows added later also get their link cells,
            // colours and tooltips.
            FormatRows( e.RowIndex, e.RowCount );
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // CheckableReportGridView
            // 
            this.AllowUserToAddRows = false;
            this.AllowUserToDeleteRows = false;
            this.AllowUserToResizeRows = false;
            this.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.RowHeadersVisible = false;
            this.ShowEditingIcon = false;
            this.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.CheckableReportGridView_RowsAdded);
            this.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.CheckableReportGridView_CellMouseDoubleClick);
            this.ColumnAdded += new System.Windows.Forms.DataGridViewColumnEventHandler(this.ExtendedDataGridView_ColumnAdded);
            this.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ExtendedDataGridView_CellContentClick);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
