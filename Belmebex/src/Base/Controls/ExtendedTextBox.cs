using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// A text box that can select all its text when it gets the focus.
	/// </summary>
	public class ExtendedTextBox : TextBox
	{
		/// <summary>
		/// Gets or sets whether all the text is selected when the box gets the focus, by keyboard
		/// or by a mouse click.
		/// </summary>
		[Category("Behavior"), DefaultValue(false)]
		public bool SelectAllOnFocus { get; set; }

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);

			if (SelectAllOnFocus)
			{
				SelectAll();
				// A click that gives the focus would place the caret once the button is released,
				// so the selection is made again on mouse up.
				selectAllOnMouseUp = MouseButtons != MouseButtons.None;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (selectAllOnMouseUp)
			{
				selectAllOnMouseUp = false;

				// A drag that selected part of the text is kept.
				if (SelectionLength == 0)
				{
					SelectAll();
				}
			}
		}

		private bool selectAllOnMouseUp;
	}
}
