namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Data object of the root node of a keynote tree; it refers to the keynote set the tree shows.
	/// </summary>
	public class KeynoteTreeRootNodeData
	{
		private KeynoteSet keynotes;

		/// <summary>
		/// Creates the root data for the given keynote set.
		/// </summary>
		/// <param name="keynotes">The keynote set shown by the tree.</param>
		public KeynoteTreeRootNodeData(KeynoteSet keynotes)
		{
			this.keynotes = keynotes;
		}

		/// <summary>
		/// The root is titled with the name of the keynote set, or "Keynotes" when the set has
		/// no name.
		/// </summary>
		public override string ToString()
		{
			string name = keynotes.GetName();
			return string.IsNullOrEmpty(name) ? "Keynotes" : name;
		}
	}
}
