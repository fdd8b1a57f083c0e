/*
 * Gives style sheet properties plus a Store member, with font, outline and page formats held as
 * separate types.
 */
using System;
//! styles
namespace Belmebex.Especs
{
    //! Properties of a e-SPEC's StyleSheet.
    public interface IStyleSheet : IEquatable<IStyleSheet> {
        StyleSheetFontFormat        DefaultFontFormat   { get; set; }
        int                         Id                  { get; set; }
        DateTime                    LastModified        { get; set; }
        string                      Name                { get; set; }
        StyleSheetOutlineFormat     OutlineFormat       { get; set; }
        StyleSheetPageFormat        PageFormat          { get; set; }

        void                        Store();
    }
}
