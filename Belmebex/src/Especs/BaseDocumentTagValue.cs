namespace Belmebex.Especs
{
	/// <summary>
	/// A tag value of one base document; in a tree it sits under that document.
	/// </summary>
	public class BaseDocumentTagValue : TagValue
	{
		public BaseDocumentTagValue(BaseDocument baseDocument, string value, int sectionCount, int tagCount, bool isProjectLevelTag)
			: base(value, sectionCount, tagCount)
		{
			BaseDocument = baseDocument;
			IsProjectLevelTag = isProjectLevelTag;
		}

		public BaseDocument BaseDocument { get; private set; }

		/// <summary>
		/// True when the value is also a project-level tag of the document.
		/// </summary>
		public bool IsProjectLevelTag { get; private set; }

		public override string GetParentID()
		{
			return BaseDocument.GetID();
		}
	}
}
