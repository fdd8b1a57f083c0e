using System;
using System.Windows.Forms;

namespace Belmebex.Base.Forms
{
	/// <summary>
	/// Wraps a native window handle, e.g. the host application's main window, so it can be given
	/// as the owner of a form or dialog.
	/// </summary>
	public class WindowWrapper : IWin32Window
	{
		/// <summary>
		/// Initializes a wrapper for the handle.
		/// </summary>
		public WindowWrapper(IntPtr handle)
		{
			Handle = handle;
		}

		/// <summary>
		/// Gets the wrapped window handle.
		/// </summary>
		public IntPtr Handle { get; private set; }
	}
}
