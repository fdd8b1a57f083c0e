using System;
using System.ComponentModel;

namespace Belmebex.Base
{
	/// <summary>
	/// A piece of work run from a <see cref="BackgroundWorker"/>'s DoWork handler. The subclass sets
	/// TotalWorkItems, calls ReportNextWorkItem as it starts each item and ReportWorkComplete at the
	/// end; each call reaches the worker as ReportProgress(percentage, description), so a
	/// ProgressChanged handler reads the percentage and the description (e.UserState as string).
	/// </summary>
	/// <remarks>A task built without a worker reports nothing and is never cancelled.</remarks>
	public abstract class BackgroundTask : IBackgroundWorkReporter
	{
		#region Fields

		/// <summary>
		/// How many times ReportNextWorkItem has been called.
		/// </summary>
		private int workItemsReported;

		#endregion Fields

		#region Constructors

		protected BackgroundTask()
			: this(null, null)
		{
		}

		protected BackgroundTask(BackgroundWorker worker, DoWorkEventArgs workArgs)
		{
			Worker = worker;
			DoWorkEventArgs = workArgs;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// The worker that runs the task; null when the task runs without one.
		/// </summary>
		protected BackgroundWorker Worker { get; private set; }

		/// <summary>
		/// The arguments of the worker's DoWork event: Argument holds the task's input and the task
		/// sets Result. Null when the task runs without a worker.
		/// </summary>
		protected DoWorkEventArgs DoWorkEventArgs { get; private set; }

		/// <summary>
		/// The number of ReportNextWorkItem calls the task will make; the n-th call reports
		/// n * 100 / TotalWorkItems percent. Zero or less reports 0 percent.
		/// </summary>
		public int TotalWorkItems { get; set; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// Does the work.
		/// </summary>
		public abstract void Start();

		/// <summary>
		/// True once cancellation has been asked of the worker. DoWorkEventArgs.Cancel is left
		/// alone, so a Result the task has set can still be read after a cancelled run.
		/// </summary>
		public bool CheckForCancellation()
		{
			return (Worker != null) && Worker.CancellationPending;
		}

		/// <summary>
		/// Reports the next work item with its description. Percentages above 100 (more calls than
		/// TotalWorkItems) are reported as 100.
		/// </summary>
		public void ReportNextWorkItem(string description)
		{
			workItemsReported++;

			int percentage = 0;
			if (TotalWorkItems > 0)
			{
				percentage = Math.Min(100, (workItemsReported * 100) / TotalWorkItems);
			}

			ReportProgress(percentage, description);
		}

		/// <summary>
		/// Reports 100 percent with the description.
		/// </summary>
		public void ReportWorkComplete(string description)
		{
			ReportProgress(100, description);
		}

		/// <summary>
		/// Only a worker that reports progress is told; ReportProgress throws on any other.
		/// </summary>
		private void ReportProgress(int percentage, string description)
		{
			if ((Worker != null) && Worker.WorkerReportsProgress)
			{
				Worker.ReportProgress(percentage, description);
			}
		}

		#endregion Methods
	}
}
