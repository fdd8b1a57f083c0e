namespace Belmebex.Base
{
	/// <summary>
	/// Defines the interface to an object that someone can use to report progress to.
	/// </summary>
	/// <remarks>This was originally defined for use with background threads but that
	/// doesn't preclude use elsewhere.</remarks>
	public interface IBackgroundWorkReporter
	{
		/// <summary>
		/// Called by the work-doer to see if the thread should be cancelled.
		/// </summary>
		/// <returns>True if cancellation has been requested.</returns>
		bool CheckForCancellation();

		/// <summary>
		/// Called by the work-doer to tell the object that it's finished with the next work-item.
		/// </summary>
		void ReportNextWorkItem(string description);

		/// <summary>
		/// Called by the work-doer to tell the object that it's finished all its work.
		/// </summary>
		void ReportWorkComplete(string description);

		/// <summary>
		/// Must be set by the work-doer before it starts work.
		/// </summary>
		int TotalWorkItems
		{
			// Set before the first ReportNextWorkItem so progress can be worked out; zero leaves
			// no meaningful fraction.
			get;
			set;
		}
	}
}
