/*
 * Values are explicit and out of declaration order: Unknown 0, Valid 1, Invalid 2, UpdateNeeded 3,
 * New 4.
 */
using System.ComponentModel;

namespace Belmebex.Integration.SectionRefresh {
    //!Section status indicator.
    public enum RefreshSectionBimStatus {
        Unknown,
            [Description( "Section Not Called For" )] Invalid = 2,
            [Description( "Update Needed" )] UpdateNeeded = 3,
            Valid = 1,
            New = 4
    }
}
