/*
 * Holds paragraph alignment, indents, spacing and effects as integer XML attributes for
 * serialization.
 */
using System.Xml.Serialization;

namespace Belmebex.Especs
{
    public class StyleSheetParagraphFormat
    {
        public StyleSheetParagraphFormat()
        {
        }

        [XmlAttribute]
        public int Alignment { get; set; }

        [XmlAttribute]
        public int Effects { get; set; }

        [XmlAttribute]
        public int HangingIndent { get; set; }

        /// <summary>
        /// Kept out of the XML because XmlSerializer only handles public members.
        /// </summary>
        internal int Id { get; set; }

        [XmlAttribute]
        public int Indent { get; set; }

        [XmlAttribute]
        public int LeadingSpace { get; set; }

        [XmlAttribute]
        public int Offset { get; set; }
    }
}
