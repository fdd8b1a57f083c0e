using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// Shows the progress of a <see cref="System.ComponentModel.BackgroundWorker"/>: the last
	/// reported message, a progress bar and a Cancel button. The control makes itself visible at
	/// the first progress report.
	/// </summary>
	public class BackgroundWorkerProgressControl : UserControl
	{
		/// <summary>
		/// Initializes the control with its label, progress bar and Cancel button.
		/// </summary>
		public BackgroundWorkerProgressControl()
		{
			labelMessage = new Label();
			progressBar = new ProgressBar();
			buttonCancel = new Button();
			var layout = new TableLayoutPanel();

			SuspendLayout();
			layout.ColumnCount = 2;
			layout.RowCount = 2;
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			layout.ColumnStyles.Add(new ColumnStyle());
			layout.Dock = DockStyle.Fill;
			layout.AutoSize = true;

			labelMessage.AutoSize = true;
			labelMessage.Anchor = AnchorStyles.Left;
			layout.Controls.Add(labelMessage, 0, 0);
			layout.SetColumnSpan(labelMessage, 2);

			progressBar.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			progressBar.Minimum = 0;
			progressBar.Maximum = 100;
			layout.Controls.Add(progressBar, 0, 1);

			buttonCancel.Text = "Cancel";
			buttonCancel.Enabled = false;
			buttonCancel.Click += buttonCancel_Click;
			layout.Controls.Add(buttonCancel, 1, 1);

			Controls.Add(layout);
			AutoSize = true;
			Name = "BackgroundWorkerProgressControl";
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Gets or sets the worker whose progress is shown.
		/// </summary>
		[Category("Behavior")]
		public BackgroundWorker BackgroundWorker
		{
			get
			{
				return backgroundWorker;
			}
			set
			{
				if (backgroundWorker != null)
				{
					backgroundWorker.ProgressChanged -= backgroundWorker_ProgressChanged;
					backgroundWorker.RunWorkerCompleted -= backgroundWorker_RunWorkerCompleted;
				}

				backgroundWorker = value;

				if (backgroundWorker != null)
				{
					backgroundWorker.ProgressChanged += backgroundWorker_ProgressChanged;
					backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
				}
			}
		}

		/// <summary>
		/// Gets or sets the yes/no question asked before the work is cancelled. When empty, Cancel
		/// cancels at once.
		/// </summary>
		[Category("Appearance")]
		public string CancelPrompt { get; set; }

		/// <summary>
		/// Gets or sets the message shown when the work completes without error or cancellation.
		/// </summary>
		[Category("Appearance")]
		public string WorkCompleteMessage { get; set; }

		private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			Visible = true;
			progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, e.ProgressPercentage));

			var message = e.UserState as string;

			if (message != null)
			{
				labelMessage.Text = message;
			}

			buttonCancel.Enabled = backgroundWorker.WorkerSupportsCancellation && !backgroundWorker.CancellationPending;
		}

		private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			buttonCancel.Enabled = false;

			if (e.Error != null)
			{
				labelMessage.Text = e.Error.Message;
			}
			else if (e.Cancelled)
			{
				labelMessage.Text = "Cancelled.";
			}
			else
			{
				progressBar.Value = progressBar.Maximum;
				labelMessage.Text = WorkCompleteMessage;
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			if ((backgroundWorker == null) || !backgroundWorker.IsBusy)
			{
				return;
			}

			if (!string.IsNullOrEmpty(CancelPrompt) &&
				(MessageBox.Show(this, CancelPrompt, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes))
			{
				return;
			}

			buttonCancel.Enabled = false;
			labelMessage.Text = "Cancelling...";
			backgroundWorker.CancelAsync();
		}

		private BackgroundWorker backgroundWorker;
		private Button buttonCancel;
		private Label labelMessage;
		private ProgressBar progressBar;
	}
}
