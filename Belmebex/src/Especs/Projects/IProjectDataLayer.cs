using Belmebex.Especs.Projects.Dalc;
using Belmebex.Utilities;

namespace Belmebex.Especs.Projects {
    //! Used to store and retrieve banding selection origin
    //! Used to filterselected tags based on certain criteria
    public enum SelectionOrigin {
        Unknown     = 0,
        Checklist   = 1,
        Bindings    = 2,
        Strike      = 4
    };

    //! Specifies whether sections are to be analyzed by section, author, or date.
    //! Used to select selections by designer (if collaboration mode is on),
    //! section (default) or date (for recent activity).
    public enum SortType {
        /// <summary>
        /// There is no value 2, so ByDate is 3.
        /// </summary>
        BySection,
        ByAuthor,
        ByDate = 3
    }
}
