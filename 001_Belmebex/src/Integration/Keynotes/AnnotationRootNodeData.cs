namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Data object of the annotations root node in keynote trees and keynote text files. It stands
	/// for the annotations pseudo-section (id -2) and carries no other data.
	/// </summary>
	public class AnnotationRootNodeData
	{
		/// <summary>
		/// The title shown on the node; it is also the key of the annotations line in a keynote
		/// text file, which annotation lines name as their parent.
		/// </summary>
		public override string ToString()
		{
			return KeynoteTree.AnnotationsTitle;
		}
	}
}
