using System;
using System.Drawing;
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// Asks how a report grid row should look: its color and whether its status cell is a link.
	/// Without a handler, the row keeps the grid's color and its status cell is plain text.
	/// </summary>
	public class RowStatusInfoNeededEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes the arguments for a row.
		/// </summary>
		public RowStatusInfoNeededEventArgs(DataGridViewRow row)
		{
			Row = row;
			IsClickable = false;
			RowColor = Color.Empty;
		}

		/// <summary>
		/// Gets the row being formatted.
		/// </summary>
		public DataGridViewRow Row { get; private set; }

		/// <summary>
		/// Gets or sets whether the row's status cell is a clickable link.
		/// </summary>
		public bool IsClickable { get; set; }

		/// <summary>
		/// Gets or sets the row's background color; <see cref="Color.Empty"/> keeps the grid's.
		/// </summary>
		public Color RowColor { get; set; }
	}
}
