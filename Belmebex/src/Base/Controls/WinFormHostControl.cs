using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// A control that shows a form inside itself, e.g. to dock a tool window in a host application.
	/// </summary>
	public class WinFormHostControl : UserControl
	{
		/// <summary>
		/// Gets or sets the hosted form. The form is shown borderless, filling the control; a form
		/// that is replaced is taken out and left to its owner.
		/// </summary>
		public Form Form
		{
			get
			{
				return form;
			}
			set
			{
				if (form == value)
				{
					return;
				}

				if (form != null)
				{
					Controls.Remove(form);
				}

				form = value;

				if (form != null)
				{
					form.TopLevel = false;
					form.FormBorderStyle = FormBorderStyle.None;
					form.Dock = DockStyle.Fill;
					Controls.Add(form);
					form.Show();
				}
			}
		}

		private Form form;
	}
}
