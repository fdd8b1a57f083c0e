using System;
using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Data object of the annotations root node in keynote trees and keynote text files. It is the
	/// annotations pseudo-section (id -2): as a Section, the keynote tree loads, unloads, refreshes
	/// and regenerates its keynotes as it does a section's. It has no division, content or tags.
	/// </summary>
	public class AnnotationRootNodeData : Section
	{
		public AnnotationRootNodeData()
			: base(Keynote.AnnotationSectionID)
		{
		}

		public override ITag AddDefaultTag(TagCollection collection)
		{
			throw new NotSupportedException("The annotations have no tags.");
		}

		public override int GetBaseDocumentID()
		{
			throw new NotSupportedException("The annotations belong to no base document.");
		}

		public override string GetContent()
		{
			throw new NotSupportedException("The annotations have no content.");
		}

		public override byte[] GetContentasByteArray()
		{
			throw new NotSupportedException("The annotations have no content.");
		}

		public override BaseDocumentDivision GetDivision()
		{
			throw new NotSupportedException("The annotations have no division.");
		}

		/// <summary>
		/// Unknown: the annotations follow no MasterFormat.
		/// </summary>
		public override MasterFormat GetFormat()
		{
			return MasterFormat.Unknown;
		}

		public override TagCollection GetTags()
		{
			throw new NotSupportedException("The annotations have no tags.");
		}

		public override string GetTitle()
		{
			return KeynoteTree.AnnotationsTitle;
		}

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
