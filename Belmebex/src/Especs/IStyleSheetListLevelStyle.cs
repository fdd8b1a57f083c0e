/*
 * Contract linking a named style and its list format to one list level, given as an int.
 */
namespace Belmebex.Especs {
    public interface IStyleSheetListLevelStyle {
        StyleSheetListFormat    ListFormat  { get; set; }
        int                     ListLevel   { get; set; }
        string                  Name        { get; set; }
        StyleSheetStyle         Style       { get; set; }
    }
}
