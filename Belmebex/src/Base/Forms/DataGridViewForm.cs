using System;
using System.ComponentModel;
using System.Windows.Forms;
using Belmebex.Base.Controls;
using Belmebex.ErrorHandling;

namespace Belmebex.Base.Forms
{
	/// <summary>
	/// A dialog that loads a report into a checkable grid, lets the user check rows and applies the
	/// checked rows when OK is clicked.
	/// </summary>
	/// <remarks>
	/// When the form is shown, <see cref="LoadData"/> runs on a background worker and its result
	/// becomes the grid's data source. OK runs <see cref="ApplyChanges"/> on a background worker and
	/// closes the form with <see cref="DialogResult.OK"/> once it succeeds. Both report progress
	/// (percent and message) through the worker. While either runs, the grid and buttons are off.
	/// With <see cref="RequireSelection"/> set, OK is enabled only while some row is checked. An
	/// empty report shows <see cref="EmptyReportMessage"/>.
	/// </remarks>
	public abstract class DataGridViewForm : PersistentForm
	{
		/// <summary>
		/// Initializes the form with its grid, status line and buttons.
		/// </summary>
		protected DataGridViewForm()
		{
			dataGridView = new CheckableReportGridView();
			labelStatus = new Label();
			progressBar = new ProgressBar();
			buttonOK = new Button();
			buttonCancel = new Button();
			var panelBottom = new Panel();

			SuspendLayout();
			dataGridView.Dock = DockStyle.Fill;
			dataGridView.AfterRowCheck += DataGridView_AfterRowCheck;

			// The children are placed for a 700 pixel wide panel; anchoring keeps them in place as
			// the form is resized.
			panelBottom.Size = new System.Drawing.Size(700, 64);
			panelBottom.Dock = DockStyle.Bottom;

			labelStatus.AutoEllipsis = true;
			labelStatus.SetBounds(12, 6, 600, 20);
			labelStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			progressBar.SetBounds(12, 32, 420, 23);
			progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			progressBar.Visible = false;

			buttonOK.Text = "OK";
			buttonOK.SetBounds(531, 32, 75, 23);
			buttonOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonOK.Enabled = false;
			buttonOK.Click += buttonOK_Click;

			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.SetBounds(612, 32, 75, 23);
			buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;

			panelBottom.Controls.Add(labelStatus);
			panelBottom.Controls.Add(progressBar);
			panelBottom.Controls.Add(buttonOK);
			panelBottom.Controls.Add(buttonCancel);

			ClientSize = new System.Drawing.Size(700, 500);
			Controls.Add(dataGridView);
			Controls.Add(panelBottom);
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			ResumeLayout(false);
		}

		#region Properties

		/// <summary>
		/// Gets the grid that shows the report.
		/// </summary>
		protected CheckableReportGridView DataGridView
		{
			get
			{
				return dataGridView;
			}
		}

		/// <summary>
		/// Gets or sets the message shown when the loaded report has no rows.
		/// </summary>
		protected string EmptyReportMessage { get; set; }

		/// <summary>
		/// Gets or sets whether at least one row must be checked before OK can be clicked.
		/// </summary>
		protected bool RequireSelection { get; set; }

		#endregion

		#region Overridables

		/// <summary>
		/// Applies the checked rows. Runs on a background thread.
		/// </summary>
		protected abstract void ApplyChanges(BackgroundWorker bw);

		/// <summary>
		/// Called after a row's check changed; keeps the OK button in line with the selection.
		/// </summary>
		protected virtual void DataGridView_AfterRowCheck(object sender, AfterRowCheckEventArgs e)
		{
			UpdateOKButton();
		}

		/// <summary>
		/// Loads the report and returns the grid's data source (e.g. a DataTable). Runs on a
		/// background thread.
		/// </summary>
		protected abstract object LoadData(BackgroundWorker bw);

		#endregion

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			RunWorker((bw, args) => args.Result = LoadData(bw), LoadCompleted);
		}

		private void ApplyCompleted(RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				ErrorReporter.ReportError(e.Error);
				return;
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (RequireSelection && !dataGridView.AreAnyRowsChecked())
			{
				return;
			}

			RunWorker((bw, args) => ApplyChanges(bw), ApplyCompleted);
		}

		private void LoadCompleted(RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				ErrorReporter.ReportError(e.Error);
				return;
			}

			dataGridView.DataSource = e.Result;

			if (dataGridView.Rows.Count == 0)
			{
				labelStatus.Text = EmptyReportMessage;
			}
		}

		/// <summary>
		/// Runs the work on a background worker with the controls off and the progress shown, then
		/// turns the controls back on and hands the result to the completion step.
		/// </summary>
		private void RunWorker(Action<BackgroundWorker, DoWorkEventArgs> work, Action<RunWorkerCompletedEventArgs> completed)
		{
			var worker = new BackgroundWorker();
			worker.WorkerReportsProgress = true;
			worker.DoWork += (sender, args) => work(worker, args);
			worker.ProgressChanged += (sender, args) =>
			{
				progressBar.Value = Math.Max(0, Math.Min(100, args.ProgressPercentage));
				labelStatus.Text = args.UserState as string;
			};
			worker.RunWorkerCompleted += (sender, args) =>
			{
				progressBar.Visible = false;
				labelStatus.Text = string.Empty;
				dataGridView.Enabled = true;
				buttonCancel.Enabled = true;
				Cursor = Cursors.Default;
				worker.Dispose();
				completed(args);

				if (!IsDisposed)
				{
					UpdateOKButton();
				}
			};

			dataGridView.Enabled = false;
			buttonOK.Enabled = false;
			buttonCancel.Enabled = false;
			progressBar.Value = 0;
			progressBar.Visible = true;
			Cursor = Cursors.WaitCursor;
			worker.RunWorkerAsync();
		}

		private void UpdateOKButton()
		{
			buttonOK.Enabled = (dataGridView.DataSource != null) && (!RequireSelection || dataGridView.AreAnyRowsChecked());
		}

		private Button buttonCancel;
		private Button buttonOK;
		private CheckableReportGridView dataGridView;
		private Label labelStatus;
		private ProgressBar progressBar;
	}
}
