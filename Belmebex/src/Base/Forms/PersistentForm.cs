using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Belmebex.Base.Forms
{
	/// <summary>
	/// A form that keeps its position, size and maximized state between runs, per form class.
	/// </summary>
	/// <remarks>
	/// The bounds are saved when the form closes (even if the close is then cancelled, as for a
	/// form that only hides) and restored when it loads. The size is restored only for a sizable
	/// form, and nothing is restored when the saved bounds lie on no screen any more. A form shown
	/// inside another control (not top-level) is left alone.
	/// </remarks>
	public class PersistentForm : Form
	{
		/// <summary>
		/// Gets the key the bounds are stored under: the form's class.
		/// </summary>
		private string PersistenceKey
		{
			get
			{
				return GetType().FullName;
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);

			if (TopLevel && !DesignMode)
			{
				SaveBounds();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			if (TopLevel && !DesignMode)
			{
				ApplySavedBounds();
			}

			base.OnLoad(e);
		}

		private void ApplySavedBounds()
		{
			var value = PersistentSettings.Read(PersistenceKey);

			if (string.IsNullOrEmpty(value))
			{
				return;
			}

			var parts = value.Split(',');
			int x, y, width, height;

			if ((parts.Length < 5) ||
				!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out x) ||
				!int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out y) ||
				!int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out width) ||
				!int.TryParse(parts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out height))
			{
				return;
			}

			var bounds = new Rectangle(x, y, width, height);
			bool onScreen = false;

			foreach (var screen in Screen.AllScreens)
			{
				onScreen |= screen.WorkingArea.IntersectsWith(bounds);
			}

			if (!onScreen)
			{
				return;
			}

			StartPosition = FormStartPosition.Manual;

			if ((FormBorderStyle == FormBorderStyle.Sizable) || (FormBorderStyle == FormBorderStyle.SizableToolWindow))
			{
				Bounds = bounds;
			}
			else
			{
				Location = bounds.Location;
			}

			if (parts[4] == "1")
			{
				WindowState = FormWindowState.Maximized;
			}
		}

		private void SaveBounds()
		{
			// While maximized or minimized, the normal bounds are the ones to come back to.
			var bounds = (WindowState == FormWindowState.Normal) ? Bounds : RestoreBounds;
			var maximized = (WindowState == FormWindowState.Maximized) ? "1" : "0";

			PersistentSettings.Write(PersistenceKey, string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}",
				bounds.X, bounds.Y, bounds.Width, bounds.Height, maximized));
		}
	}
}
