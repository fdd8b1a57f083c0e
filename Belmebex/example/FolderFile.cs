using System;
using System.IO;
using Belmebex.Base;

namespace Belmebex.Example
{
	/// <summary>
	/// One file of a folder that <see cref="FolderSynchronizeForm"/> keeps in step; its date is the
	/// file's last write time (UTC).
	/// </summary>
	internal class FolderFile : ILastModifiedDated
	{
		public FolderFile( string path )
		{
			Path = path;
		}

		/// <summary>
		/// Gets the file's full path.
		/// </summary>
		public string Path { get; private set; }

		public DateTime GetLastModifiedDate()
		{
			return File.GetLastWriteTimeUtc( Path );
		}
	}
}
