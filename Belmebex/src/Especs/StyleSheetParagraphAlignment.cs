/*
 * Lists paragraph alignments with fixed values, where Left is 0, the default.
 */
namespace Belmebex.Especs {
    public enum StyleSheetParagraphAlignment {
        Left    = 0,
        Right   = 1,
        Center  = 2,
        Full    = 3
    }
}
