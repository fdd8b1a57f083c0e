using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Belmebex.Base.Forms;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// A data grid view that keeps the widths and order of its columns between runs.
	/// </summary>
	/// <remarks>
	/// With <see cref="AutoLoadSettings"/> set, the layout is stored per form and grid name when the
	/// grid goes away and applied again, by column name, after data binding completes and when the
	/// grid is created. Columns that weren't stored keep their place and width.
	/// </remarks>
	public class PersistentDataGridView : DataGridView
	{
		/// <summary>
		/// Initializes the grid; the column layout is kept by default.
		/// </summary>
		public PersistentDataGridView()
		{
			AutoLoadSettings = true;
		}

		/// <summary>
		/// Gets or sets whether the column layout is saved and restored automatically.
		/// </summary>
		[Category("Behavior"), DefaultValue(true)]
		public bool AutoLoadSettings { get; set; }

		/// <summary>
		/// Sizes the visible columns to their content and widens the last one so the columns fill
		/// the grid's width.
		/// </summary>
		public void FitColumns()
		{
			AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);

			DataGridViewColumn lastColumn = null;
			int usedWidth = RowHeadersVisible ? RowHeadersWidth : 0;

			foreach (DataGridViewColumn column in Columns)
			{
				if (!column.Visible)
				{
					continue;
				}

				usedWidth += column.Width;

				if ((lastColumn == null) || (column.DisplayIndex > lastColumn.DisplayIndex))
				{
					lastColumn = column;
				}
			}

			int freeWidth = DisplayRectangle.Width - usedWidth;

			if ((lastColumn != null) && (freeWidth > 0))
			{
				lastColumn.Width += freeWidth;
			}
		}

		protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
		{
			base.OnDataBindingComplete(e);

			if (AutoLoadSettings && (e.ListChangedType == ListChangedType.Reset))
			{
				LoadSettings();
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			if (AutoLoadSettings)
			{
				LoadSettings();
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			if (AutoLoadSettings && !RecreatingHandle && (Columns.Count > 0))
			{
				SaveSettings();
			}

			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Gets the key the layout is stored under: the form's name and the grid's name.
		/// </summary>
		private string GetSettingsKey()
		{
			var form = FindForm();

			return "Grid." + ((form == null) ? string.Empty : form.Name + ".") + Name;
		}

		/// <summary>
		/// Applies the stored layout: one line per column with its display index, width and name,
		/// tab-separated.
		/// </summary>
		private void LoadSettings()
		{
			var value = PersistentSettings.Read(GetSettingsKey());

			if (string.IsNullOrEmpty(value))
			{
				return;
			}

			// Display indexes are applied from the lowest up, so each one lands where it was stored.
			var lines = value.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(line => line.Split(new[] { '\t' }, 3))
				.Where(parts => (parts.Length == 3) && Columns.Contains(parts[2]))
				.OrderBy(parts => ParseInt(parts[0]));

			foreach (var parts in lines)
			{
				var column = Columns[parts[2]];
				int displayIndex = ParseInt(parts[0]);
				int width = ParseInt(parts[1]);

				// Widths of auto-sized columns are the grid's to set.
				if ((column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.None) && (width > 0))
				{
					column.Width = width;
				}

				if ((displayIndex >= 0) && (displayIndex < Columns.Count))
				{
					column.DisplayIndex = displayIndex;
				}
			}
		}

		/// <summary>
		/// Reads a stored number; anything unreadable counts as -1, which is ignored.
		/// </summary>
		private static int ParseInt(string text)
		{
			int value;

			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : -1;
		}

		private void SaveSettings()
		{
			var value = new StringBuilder();

			foreach (DataGridViewColumn column in Columns)
			{
				value.Append(column.DisplayIndex.ToString(CultureInfo.InvariantCulture)).Append('\t')
					.Append(column.Width.ToString(CultureInfo.InvariantCulture)).Append('\t')
					.Append(column.Name).Append('\n');
			}

			PersistentSettings.Write(GetSettingsKey(), value.ToString());
		}
	}
}
