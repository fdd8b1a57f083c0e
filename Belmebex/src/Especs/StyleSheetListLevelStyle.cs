/*
 * Ties a list level to its list format and style, loading each lazily through StyleSheetDalc by
 * its stored Id the first time it is read while nothing is cached. Assigning an object replaces
 * the cache; assigning null makes the next read load again by Id.
 */
using System.Xml.Serialization;

namespace Belmebex.Especs
{
    public class StyleSheetListLevelStyle : IStyleSheetListLevelStyle
    {
        private StyleSheetListFormat listFormatValue;
        private StyleSheetStyle styleValue;

        public StyleSheetListLevelStyle()
        {
            // Defaults to -1 instead of 0 until a level is set.
            this.ListLevel = -1;
        }

        internal int Id { get; set; }

        public virtual StyleSheetListFormat ListFormat
        {
            get
            {
                if (listFormatValue == null)
                    listFormatValue = Dalc.StyleSheetDalc.GetListFormat(ListFormatId);
                return listFormatValue;
            }
            set
            {
                listFormatValue = value;
            }
        }

        internal int ListFormatId { get; set; }

        [XmlAttribute]
        public int ListLevel { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        public virtual StyleSheetStyle Style
        {
            get
            {
                if (styleValue == null)
                    styleValue = Dalc.StyleSheetDalc.GetStyle(StyleId);
                return styleValue;
            }
            set
            {
                styleValue = value;
            }
        }

        internal int StyleId { get; set; }
    }
}
