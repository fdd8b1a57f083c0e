using System;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// Asks the handler for a path, e.g. the folder a browse dialog starts in. The handler may
	/// replace <see cref="Path"/>.
	/// </summary>
	public class PathNeededEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes the arguments with the current path.
		/// </summary>
		public PathNeededEventArgs(string path)
		{
			Path = path;
		}

		/// <summary>
		/// Gets or sets the path.
		/// </summary>
		public string Path { get; set; }
	}
}
