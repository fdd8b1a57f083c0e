/*
 * Fixed uppercase text labels for kinds of section edit, visible only inside this assembly.
 */
namespace Belmebex.Especs.Projects.Dalc
{
    internal static class SectionEditTypeStrings
    {
        internal const string MarkupSave       = "MARKUP SAVE";
        internal const string Save             = "MANUAL SAVE";
        internal const string Delete           = "MANUAL DELETE";
        internal const string BaseDocumentInsert = "MANUAL INSERT";
    }
}
