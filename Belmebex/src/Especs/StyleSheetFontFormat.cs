/*
 * Holds character formatting as XML attributes, with Effects used as a bit set that HasEffect
 * tests.
 */
using System.Xml.Serialization;

namespace Belmebex.Especs
{
    public class StyleSheetFontFormat
    {
        public StyleSheetFontFormat()
        {
        }

        internal int Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public int Effects { get; set; }

        [XmlAttribute]
        public int Color { get; set; }

        [XmlAttribute]
        public int Size { get; set; }

        public bool HasEffect(StyleSheetCharacterEffects effect)
        {
            // Effects 5 with an effect valued 4 gives 4, so true; an effect of 0 is never reported
            // as set.
            return (Effects & (int)effect) > 0;
        }
    }
}
