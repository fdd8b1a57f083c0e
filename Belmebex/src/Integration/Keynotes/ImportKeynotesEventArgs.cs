using System;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Event args for an import of keynotes from another keynote set.
	/// </summary>
	public class ImportKeynotesEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="sourceKeynotes">the keynote set the keynotes are imported from</param>
		/// <param name="importMode">whether the imported keynotes replace or are added to the existing ones</param>
		public ImportKeynotesEventArgs(KeynoteSet sourceKeynotes, ImportMode importMode)
		{
			SourceKeynotes = sourceKeynotes;
			ImportMode = importMode;
		}

		/// <summary>
		/// The keynote set the keynotes are imported from.
		/// </summary>
		public KeynoteSet SourceKeynotes { get; private set; }

		/// <summary>
		/// Whether the imported keynotes replace or are added to the existing ones.
		/// </summary>
		public ImportMode ImportMode { get; private set; }
	}
}
