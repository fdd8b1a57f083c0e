using System;
using System.Windows.Forms;

namespace Belmebex.Base.Forms
{
	/// <summary>
	/// A small progress window for long work: a message, a progress bar and a Cancel button.
	/// </summary>
	/// <remarks>
	/// The work calls <see cref="CheckAndUpdateProgress"/> between steps. When the work runs on the
	/// UI thread, that call also lets the window repaint and take the Cancel click. After Cancel, the
	/// next call throws <see cref="OperationCanceledException"/>, which stops the work.
	/// </remarks>
	public class WorkerForm : Form
	{
		/// <summary>
		/// Initializes the form with its label, progress bar and Cancel button.
		/// </summary>
		public WorkerForm()
		{
			labelMessage = new Label();
			progressBar = new ProgressBar();
			buttonCancel = new Button();

			SuspendLayout();
			labelMessage.AutoEllipsis = true;
			labelMessage.SetBounds(12, 12, 360, 20);
			labelMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			progressBar.SetBounds(12, 36, 360, 20);
			progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			buttonCancel.Text = "Cancel";
			buttonCancel.SetBounds(297, 64, 75, 23);
			buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonCancel.Click += buttonCancel_Click;

			ClientSize = new System.Drawing.Size(384, 96);
			Controls.Add(labelMessage);
			Controls.Add(progressBar);
			Controls.Add(buttonCancel);
			CancelButton = buttonCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Please wait";
			ResumeLayout(false);
		}

		/// <summary>
		/// Gets or sets the progress value that means done.
		/// </summary>
		public int ProgressMax
		{
			get
			{
				return progressBar.Maximum;
			}
			set
			{
				if (InvokeRequired)
				{
					Invoke((MethodInvoker)(() => ProgressMax = value));
					return;
				}

				progressBar.Maximum = value;
			}
		}

		/// <summary>
		/// Stops the work if the user cancelled, otherwise shows the progress and message.
		/// </summary>
		/// <param name="progress">Progress so far, up to <see cref="ProgressMax"/>.</param>
		/// <param name="message">What is being done now.</param>
		/// <exception cref="OperationCanceledException">The user clicked Cancel.</exception>
		public void CheckAndUpdateProgress(int progress, string message)
		{
			if (InvokeRequired)
			{
				Invoke((MethodInvoker)(() => UpdateProgress(progress, message)));
			}
			else
			{
				UpdateProgress(progress, message);
				// The work holds the UI thread, so pending paint and click messages are handled here.
				Application.DoEvents();
			}

			if (cancelRequested)
			{
				throw new OperationCanceledException("The operation was cancelled by the user.");
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			cancelRequested = true;
			buttonCancel.Enabled = false;
			labelMessage.Text = "Cancelling...";
		}

		private void UpdateProgress(int progress, string message)
		{
			progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, progress));

			if (!cancelRequested)
			{
				labelMessage.Text = message;
			}
		}

		private Button buttonCancel;
		private bool cancelRequested;
		private Label labelMessage;
		private ProgressBar progressBar;
	}
}
