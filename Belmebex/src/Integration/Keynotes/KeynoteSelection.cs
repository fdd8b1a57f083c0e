namespace Belmebex.Integration.Keynotes {
    //! How the binding manager should select keynotes in a section.
    public enum KeynoteSelection
    {
        Unknown,                //!< default, PowerSave.
        SelectIfBound,          //!< uses NoteOverride.
        SelectAlways,           //!< All keynotes included.
        SelectNever             //!< Keynotes supressed.
    }
}
