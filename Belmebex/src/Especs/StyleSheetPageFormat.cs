/*
 * Holds page margins and gutter as integer XML attributes; Id is internal, so XmlSerializer
 * neither writes nor reads it.
 */
using System.Xml.Serialization;

namespace Belmebex.Especs
{
    public class StyleSheetPageFormat
    {
        public StyleSheetPageFormat()
        {
        }

        [XmlAttribute]
        public int BottomMargin { get; set; }

        [XmlAttribute]
        public int Gutter { get; set; }

        internal int Id { get; set; }

        [XmlAttribute]
        public int LeftMargin { get; set; }

        [XmlAttribute]
        public int RightMargin { get; set; }

        [XmlAttribute]
        public int TopMargin { get; set; }
    }
}
