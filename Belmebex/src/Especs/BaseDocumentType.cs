namespace Belmebex.Especs
{
	/// <summary>
	/// Unknown is the default for unset values; the rest name the source a document's contents are
	/// based on.
	/// </summary>
	public enum BaseDocumentType
	{
		/// <summary>
		/// Indicates that the type of document is Unknown or unspecified.
		/// </summary>
		Unknown,

		/// <summary>
		/// Indicates that the document contents are based on one of the MasterSpec models.
		/// </summary>
		MasterSpec,

		/// <summary>
		/// Indicates that the document contents are based on a BPM specification.
		/// </summary>
		Bpm,

		/// <summary>
		/// Indicates that the document contents are based on a UFGS specification.
		/// </summary>
		Ufgs,

		/// <summary>
		/// Indicates that the document contents are of a custom or user-defined set.
		/// </summary>
		Custom
	}
}
