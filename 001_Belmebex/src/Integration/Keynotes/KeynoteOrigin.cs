namespace Belmebex.Integration.Keynotes {
    //! Where a keynote is located, either master spec database or a project.
    public enum KeynoteOrigin {
        Master,
        Project
    }
}
