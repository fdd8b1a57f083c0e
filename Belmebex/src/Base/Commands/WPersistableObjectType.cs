namespace Belmebex.Base.Commands
{
	/// <summary>
	/// Types of persisted objects whose ids also serve as fixed parent ids in stored trees.
	/// </summary>
	public enum WPersistableObjectType
	{
		/// <summary>
		/// The document master. Its id, 4, is the parent id of a base document section's top-level
		/// tags; the tag with id 4 is the one tag that has no parent (see BaseDocumentTag.GetParentID),
		/// so a tag tree rooted at parent id "4" starts at those top-level tags.
		/// </summary>
		DocumentMaster = 4
	}
}
