using System;

namespace Belmebex.Especs
{
	/// <summary>
	/// Values that describe the running library.
	/// </summary>
	public static class EspecsConstants
	{
		/// <summary>
		/// Gets the version of this assembly; new project data is stamped with its major part.
		/// </summary>
		public static Version AssemblyVersion
		{
			get { return typeof(EspecsConstants).Assembly.GetName().Version; }
		}
	}
}
