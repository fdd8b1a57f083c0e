/*
 * Lists section sources with fixed values and display descriptions.
 */
namespace Belmebex.Especs {
    public enum SectionSource {
        [System.ComponentModel.Description( "e-SPECS Database")] BaseDocument = 0,
        [System.ComponentModel.Description( "File")] File = 1
    }
}
