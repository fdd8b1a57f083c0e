/*
 * Describes a named style made of a font format and a paragraph format.
 */
namespace Belmebex.Especs {
    public interface IStyleSheetStyle {
        StyleSheetFontFormat        FontFormat      { get; set; }
        string                      Name            { get; set; }
        StyleSheetParagraphFormat   ParagraphFormat { get; set; }
    }
}
