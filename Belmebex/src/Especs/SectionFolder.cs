namespace Belmebex.Especs
{
	/// <summary>
	/// A division folder in a section tree. Folders sort by their sort value (the division id),
	/// not by their ID text.
	/// </summary>
	public class SectionFolder : Folder
	{
		public SectionFolder(string name, string ID, string parentID, int sortValue)
			: base(name, ID, parentID)
		{
			this.SortValue = sortValue;
		}

		public int SortValue { get; private set; }

		/// <summary>
		/// Another section folder is compared by sort value; any other object as a Folder.
		/// </summary>
		public override int CompareTo(object obj)
		{
			SectionFolder other = obj as SectionFolder;
			if (other != null)
				return this.SortValue.CompareTo(other.SortValue);

			return base.CompareTo(obj);
		}
	}
}
