/*
 * Groups the list level styles of an outline; ListLevelStyles stays null until it is assigned.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace Belmebex.Especs
{
    public class StyleSheetOutlineFormat
    { 
        public StyleSheetOutlineFormat()
        {
        }

        internal int Id { get; set; }

        public List<StyleSheetListLevelStyle> ListLevelStyles { get; set; }
    }
}
