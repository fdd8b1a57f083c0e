using System.ComponentModel;

namespace Belmebex.Integration.SectionRefresh {
    //! Indicates whether a section is both checked out and unmodified, or modified.
    public enum RefreshSectionSavedStatus {
        [Description( "No" )] Unsaved,  // This section has modifications that haven't been saved.
        [Description( "Yes" )] Saved,    // This section has no modifications since last check out.
        [Description( "N/A" )] NotInProject
    };
}
