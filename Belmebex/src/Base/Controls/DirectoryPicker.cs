using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// A text box for a directory path with a browse button.
	/// </summary>
	/// <remarks>
	/// <see cref="DirectoryChanged"/> is raised when the path is set in code, picked in the browse
	/// dialog, or typed and then confirmed with Enter or by leaving the text box, and only when it
	/// differs from the last path reported. Before the dialog opens, <see cref="BrowsePathNeeded"/>
	/// lets the host choose the folder it starts in.
	/// </remarks>
	public class DirectoryPicker : UserControl
	{
		/// <summary>
		/// Initializes the picker with its text box and browse button.
		/// </summary>
		public DirectoryPicker()
		{
			textBoxDirectory = new TextBox();
			buttonBrowse = new Button();

			SuspendLayout();
			buttonBrowse.Text = "...";
			buttonBrowse.Width = 30;
			buttonBrowse.Dock = DockStyle.Right;
			buttonBrowse.Click += buttonBrowse_Click;

			textBoxDirectory.Dock = DockStyle.Fill;
			textBoxDirectory.KeyDown += textBoxDirectory_KeyDown;
			textBoxDirectory.Leave += textBoxDirectory_Leave;

			Controls.Add(textBoxDirectory);
			Controls.Add(buttonBrowse);
			Name = "DirectoryPicker";
			Height = textBoxDirectory.PreferredHeight;
			ResumeLayout(false);
			PerformLayout();
			reportedDirectory = string.Empty;
		}

		/// <summary>
		/// Occurs before the browse dialog opens, to get the folder it starts in.
		/// </summary>
		[Category("Behavior")]
		public event EventHandler<PathNeededEventArgs> BrowsePathNeeded;

		/// <summary>
		/// Occurs when the directory changes.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler DirectoryChanged;

		/// <summary>
		/// Gets or sets the directory path.
		/// </summary>
		[Category("Data")]
		public string Directory
		{
			get
			{
				return textBoxDirectory.Text;
			}
			set
			{
				textBoxDirectory.Text = value ?? string.Empty;
				CommitDirectory();
			}
		}

		protected virtual void OnBrowsePathNeeded(PathNeededEventArgs e)
		{
			var handler = BrowsePathNeeded;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected virtual void OnDirectoryChanged(EventArgs e)
		{
			var handler = DirectoryChanged;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			var args = new PathNeededEventArgs(Directory);
			OnBrowsePathNeeded(args);

			using (var dialog = new FolderBrowserDialog())
			{
				dialog.SelectedPath = args.Path ?? string.Empty;

				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					Directory = dialog.SelectedPath;
				}
			}
		}

		private void CommitDirectory()
		{
			if (reportedDirectory == Directory)
			{
				return;
			}

			reportedDirectory = Directory;
			OnDirectoryChanged(EventArgs.Empty);
		}

		private void textBoxDirectory_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				CommitDirectory();
				e.Handled = true;
			}
		}

		private void textBoxDirectory_Leave(object sender, EventArgs e)
		{
			CommitDirectory();
		}

		private Button buttonBrowse;
		private string reportedDirectory;
		private TextBox textBoxDirectory;
	}
}
