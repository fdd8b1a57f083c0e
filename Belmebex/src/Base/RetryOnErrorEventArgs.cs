using System;

namespace Belmebex.Base
{
	/// <summary>
	/// Reports a failed operation to a handler, which sets Retry to ask for the operation to be
	/// tried again; Retry starts false, so with no handler the operation is not retried.
	/// </summary>
	public class RetryOnErrorEventArgs : EventArgs
	{
		public RetryOnErrorEventArgs(Exception exception)
		{
			Exception = exception;
		}

		/// <summary>
		/// The exception that made the operation fail.
		/// </summary>
		public Exception Exception { get; private set; }

		/// <summary>
		/// Set by a handler to true to have the operation tried again.
		/// </summary>
		public bool Retry { get; set; }
	}
}
