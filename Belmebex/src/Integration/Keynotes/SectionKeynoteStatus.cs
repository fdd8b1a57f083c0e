namespace Belmebex.Integration.Keynotes {
    //! Visual indicator that a section's keynotes have <b>ever</b> been placed in a model.
    //! @see KeynoteSelection for indication of keynote placement at the last sync.
    public enum SectionKeynoteStatus
    {
        NotYetGenerated,       //!< Section has not yet had will be rendered with no decoration
        GeneratedUpToDate,     //!< Keynotes have been generated.
        GeneratedUpdateNeeded  //!< Keynotes generated, but section changed subsequently
    };
}
