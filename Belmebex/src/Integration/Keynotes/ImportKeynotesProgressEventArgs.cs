using System;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Event args reporting that an import has finished one section.
	/// </summary>
	public class ImportKeynotesProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="sectionID">the id of the section just imported; -2 for annotations</param>
		/// <param name="progressPercentage">the share of the import done so far, 0 to 100</param>
		public ImportKeynotesProgressEventArgs(long sectionID, int progressPercentage)
		{
			SectionID = sectionID;
			ProgressPercentage = progressPercentage;
		}

		/// <summary>
		/// The id of the section just imported; -2 for annotations.
		/// </summary>
		public long SectionID { get; private set; }

		/// <summary>
		/// The share of the import done so far, 0 to 100.
		/// </summary>
		public int ProgressPercentage { get; private set; }
	}
}
