using System;

namespace Belmebex.Especs {
    //! Available font styles used in the e-SPECS StyleSheet class.
    /*! Used to set bold, italic etc in the StyleSheetFontFormat.
     */
    [Flags]
    public enum StyleSheetCharacterEffects {
        Normal              = 0x0000,
        Bold                = 0x0001,
        Italic              = 0x0002,
        Underline           = 0x0004,
        /// <summary>
        /// Underline and DoubleUnderline are separate bits. Nothing here prevents both being set.
        /// </summary>
        DoubleUnderline     = 0x0008,
        Strikeout           = 0x0010,
        Subscript           = 0x0020,
        Superscript         = 0x0040,
        AllCaps             = 0x0080,
        SmallCaps           = 0x0100,
        Hidden              = 0x0200,
        Protected           = 0x0400
    }
}
