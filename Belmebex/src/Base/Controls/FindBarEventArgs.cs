using System;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// Carries a <see cref="FindBar"/> search request: the text and its direction.
	/// </summary>
	public class FindBarEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes the arguments.
		/// </summary>
		public FindBarEventArgs(string searchText, FindOccurrence findOccurrence)
		{
			SearchText = searchText;
			FindOccurrence = findOccurrence;
		}

		/// <summary>
		/// Gets the text to find.
		/// </summary>
		public string SearchText { get; private set; }

		/// <summary>
		/// Gets whether the next or the previous occurrence is wanted.
		/// </summary>
		public FindOccurrence FindOccurrence { get; private set; }
	}
}
