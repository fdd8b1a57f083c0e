using System.Xml.Serialization;

namespace Belmebex.Especs
{
	/// <summary>
	/// List numbering settings of one list level; Id is internal and not serialized.
	/// </summary>
	public class StyleSheetListFormat
	{
		public StyleSheetListFormat()
		{
		}

		internal int Id { get; set; }

		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public int NumberStyle { get; set; }

		[XmlAttribute]
		public string DisplayFormat { get; set; }

		[XmlAttribute]
		public int WhiteSpace { get; set; }
	}
}
