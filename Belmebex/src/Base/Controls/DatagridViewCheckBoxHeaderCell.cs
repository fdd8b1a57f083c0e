using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace Belmebex.Base.Controls
{
    #region CheckBox Header Cell Class
    /// <summary>
    /// The event args required for a checkbox clicked event of a checkbox column header cell.
    /// </summary>
    public class DataGridViewCheckBoxHeaderCellEventArgs : EventArgs
    {
        /// <summary>
        /// Fixed when the event args are built; handlers read it and cannot change it.
        /// </summary>
        bool check; // Holds wether the checkbox has been checked or not

        /// <summary>
        /// Intializes a new instance of the <see cref="DataGridViewCheckBoxHeaderCellEventArgs"/> class.
        /// </summary>
        /// <param name="isChecked">if set to <c>true</c> checkbox is checked.</param>
        public DataGridViewCheckBoxHeaderCellEventArgs(bool isChecked)
        {
            check = isChecked;
        }

        /// <summary>
        /// Gets a value indicating whether the header checkbox is checked.
        /// </summary>
        /// <value><c>true</c> if checked; otherwise, <c>false</c>.</value>
        public bool Checked
        {
            get
            {
                return check;
            }
        }
    }

    /// <summary>
    /// Class to add the checkbox functionality to the column header
    /// </summary>
    public class DatagridViewCheckBoxHeaderCell : DataGridViewColumnHeaderCell
    {
        /// <summary>
        /// Rebuilt from the check field on every paint, so setting it anywhere else has no lasting
        /// effect.
        /// </summary>
        CheckBoxState _cbState = CheckBoxState.UncheckedNormal;   // State of the CheckBox
        Point checkBoxLocation; // Location of checkbox
        Size checkBoxSize;      // Size of CheckBox
        /// <summary>
        /// Starts as Unchecked, the default value of the enum, until UpdateCheckedState counts the
        /// rows.
        /// </summary>
        CheckState check;       // State of CheckBox
        Point cellLocation;        // Location of Header Cell
        /// <summary>
        /// Stays true once set, so a cell moved to another grid is not subscribed to that grid a
        /// second time.
        /// </summary>
        bool subscribedToOurDataGridView;   // whether subscribed to parent grid's events

        /// <summary>
        /// Initializes a new instance of the <see cref="DatagridViewCheckBoxHeaderCell"/> class.
        /// </summary>
        public DatagridViewCheckBoxHeaderCell()
        {
            ToolTipText = "Check/Uncheck All";
        }

        /// <summary>
        /// Occurs when a <see cref="CheckBoxClickedHandler">CheckBoxClicked</see> happens.
        /// </summary>
        public event CheckBoxClickedHandler OnCheckBoxClicked;

        /// <summary>
        /// Paints the checkbox
        /// </summary>
        /// <param name="graphics">The graphics used to paint the cell.</param>
        /// <param name="clipBounds">The area that needs to be repainted.</param>
        /// <param name="cellBounds">The bounds of the cell being painted.</param>
        /// <param name="rowIndex">The row index of the cell being painted.</param>
        /// <param name="dataGridViewElementState">The state of the cell.</param>
        /// <param name="value">The data of the cell.</param>
        /// <param name="formattedValue">The formatted data of the cell.</param>
        /// <param name="errorText">The error message of the cell.</param>
        /// <param name="cellStyle">The style of the cell.</param>
        /// <param name="advancedBorderStyle">The border style of the cell.</param>
        /// <param name="paintParts">The parts of the cell to paint.</param>
        protected override void Paint(Graphics graphics,
               Rectangle clipBounds,
               Rectangle cellBounds,
               int rowIndex,
               DataGridViewElementStates dataGridViewElementState,
               object value,
               object formattedValue,
               string errorText,
               DataGridViewCellStyle cellStyle,
               DataGridViewAdvancedBorderStyle advancedBorderStyle,
               DataGridViewPaintParts paintParts)
        {
            // let the header do all of it's own magic
            base.Paint(graphics, clipBounds, cellBounds, rowIndex,
                      dataGridViewElementState, value,
                      formattedValue, errorText, cellStyle,
                      advancedBorderStyle, paintParts);

            // figure out where the checkbox should go
            Point p = new Point();
            // Sized from the unchecked glyph for every state, on the assumption that all states
            // share one glyph size.
            Size s = CheckBoxRenderer.GetGlyphSize(graphics, System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
            // Centres the glyph in the cell; for a 100 wide cell at X 0 with a 13 wide glyph, X =
            // 0 + 50 - 6 = 44.
            p.X = cellBounds.Location.X + (cellBounds.Width / 2) - (s.Width / 2);
            p.Y = cellBounds.Location.Y + (cellBounds.Height / 2) - (s.Height / 2);

            // record the current cell position
            cellLocation = cellBounds.Location;

            // record the current checkbox position
            checkBoxLocation = p;
            // Location and size are stored here because OnMouseClick hit-tests against the
            // rectangle from the latest paint; before the first paint both are empty, so clicks
            // miss.
            checkBoxSize = s;

            // if the checkbox should be checked, makeitso!
            if (check == CheckState.Checked)
            {
                _cbState = System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal;
            }
            else if (check == CheckState.Indeterminate)
            {
                _cbState = System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal;
            }
            else
            {
                _cbState = System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal;
            }

            // Render checkbox
            CheckBoxRenderer.DrawCheckBox(graphics, checkBoxLocation, _cbState);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.DataGridViewCell.MouseClick"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.DataGridViewCellEventArgs"></see> containing information about the mouse location.</param>
        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // calculate where the cursor is
            Point p = new Point(e.X + cellLocation.X, e.Y + cellLocation.Y);

            // did they click within the checkbox?
            if (p.X >= checkBoxLocation.X && p.X <= checkBoxLocation.X + checkBoxSize.Width &&
                p.Y >= checkBoxLocation.Y && p.Y <= checkBoxLocation.Y + checkBoxSize.Height)
            {
                // toggle the check
                bool isChecked = check == CheckState.Unchecked ? true : false;

                // tell the grid the checkbox was clicked
                if (OnCheckBoxClicked != null)
                {
                    // Passes the new state, which is true only from Unchecked, so an Indeterminate
                    // header clicked once unchecks every row.
                    OnCheckBoxClicked(isChecked);

                    // change the current state of the checkbox
                    UpdateCheckedState();
                }
            }

            // let the header do the rest
            base.OnMouseClick(e);
        }



        //=======================================================================
        private void UpdateCheckedState()
        {
        // make sure the grid is assigned
        if (DataGridView == null)
            {
                // Without a grid there are no rows to count, so the previous state is kept.
                return;
            }

            // get the count of how many checked rows we have
            int checkedRows = 0;
            // Only cells holding a bool true are counted; a null or DBNull value counts as
            // unchecked.
            foreach (DataGridViewRow row in DataGridView.Rows)
            {
                // The cell is looked up by this header's column index, so the count follows the
                // column even when it is moved or renamed.
                if ((row.Cells[ColumnIndex].Value as bool?) == true)
                        checkedRows++;
            }

            // adjust the value of the Check property
            CheckState prevState = check;
            // An empty grid counts as zero checked rows and shows Unchecked.
            if (checkedRows == 0)
            {
                check = CheckState.Unchecked;
            }
            else if (checkedRows < DataGridView.Rows.Count)
            {
                // Some but not all rows checked gives the mixed glyph; for example, 3 checked out
                // of 5 rows.
                check = CheckState.Indeterminate;
            }
            else
            {
                check = CheckState.Checked;
            }

            // redraw our cell if our state changed
            if (prevState != check)
            {
                // Repaints only on a change, so a grid where many rows fire RowsAdded does not
                // repaint this cell each time.
                DataGridView.InvalidateCell(this);
            }
        }
        //=======================================================================
        private void DataGridView_CellEndEdit( object sender, DataGridViewCellEventArgs e )
        {
            if( UnsubscribeIfOurViewIsNull( sender as DataGridView ) )
                return;

            // Edits to other columns leave the header unchanged, since only this column feeds the
            // count.
            if( DataGridView[ e.ColumnIndex, e.RowIndex ].OwningColumn.HeaderCell != this )
                return;

            // update our column header check box
            UpdateCheckedState();
        }
        //=======================================================================
        private void UnsubscribeFromDataGridViewEvents( DataGridView view )
        {
            if( view == null )
                return;

            // Removing a handler that was never added does nothing, so this is harmless on a grid
            // this cell never joined.
            view.CellEndEdit -= DataGridView_CellEndEdit;
            view.RowsAdded -= DataGridView_RowsAdded;
        }
        //=======================================================================
        bool UnsubscribeIfOurViewIsNull(DataGridView view)
        {
            // A null grid means this cell left the grid that still raises these events, so the
            // handlers detach themselves on the next event.
            if( DataGridView == null )
            {
                if( view != null )
                    // unsubscribe to stop the events firing
                    UnsubscribeFromDataGridViewEvents( view );

                return true;
            }
            return false;
        }

        //=======================================================================
        protected override void OnDataGridViewChanged()
        {
            base.OnDataGridViewChanged();

            // The flag blocks double subscription, since adding the same handler twice would make
            // every event update the state twice.
            if ( this.DataGridView != null && subscribedToOurDataGridView == false )
            {
                SubscribeToDataGridViewEvents( this.DataGridView );

                // set the header cell update its checked state
                UpdateCheckedState();
            }
        }
        //=======================================================================
        private void SubscribeToDataGridViewEvents( DataGridView view )
        {
            if( view == null )
                return;

            view.CellEndEdit += DataGridView_CellEndEdit;
            view.RowsAdded += DataGridView_RowsAdded;

            // Set only after both handlers are attached, so a null view leaves the cell free to
            // subscribe later.
            subscribedToOurDataGridView = true;
        }
        //=======================================================================
        private void DataGridView_RowsAdded( object sender, DataGridViewRowsAddedEventArgs e)
        {
            if( UnsubscribeIfOurViewIsNull( sender as DataGridView ) )
                return;

            UpdateCheckedState();
        }
    }
    #endregion
}
