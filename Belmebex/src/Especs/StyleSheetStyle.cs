/*
 * Holds a named style whose font and paragraph formats are fetched from the style sheet data layer
 * by id on first read and then cached. Assigning a format directly skips that lookup.
 */
using System.Xml.Serialization;
using Belmebex.Especs.Dalc;

namespace Belmebex.Especs
{
    public class StyleSheetStyle : IStyleSheetStyle
    {
        /// <summary>
        /// Both ids start at -1, and the lazy getters pass that value to the data layer if no id is
        /// set before the first read.
        /// </summary>
        public StyleSheetStyle()
        {
            FontFormatId = -1;
            ParagraphFormatId = -1;
        }

        public virtual StyleSheetFontFormat FontFormat
        {
            get
            {
                if (fontFormatValue == null)
                {
                    // If the lookup returns null, the next read queries again, because only a
                    // non-null result stays cached.
                    fontFormatValue = StyleSheetDalc.GetFontFormat(FontFormatId);
                }
                return fontFormatValue;
            }
            set { fontFormatValue = value; }
        }

        internal int FontFormatId { get; set; }

        internal int Id { get; set; }
        [XmlAttribute]
        public string Name { get; set; }

        public virtual StyleSheetParagraphFormat ParagraphFormat
        {
            get
            {
                if (paragraphFormatValue == null)
                {
                    paragraphFormatValue = StyleSheetDalc.GetParagraphFormat(ParagraphFormatId);
                }
                return paragraphFormatValue;
            }
            set { paragraphFormatValue = value; }
        }

        internal int ParagraphFormatId { get; set; }

        private StyleSheetFontFormat fontFormatValue;
        private StyleSheetParagraphFormat paragraphFormatValue;
    }
}
