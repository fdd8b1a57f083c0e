namespace Belmebex.Integration.Keynotes {
    //! Where a keynote is located, either master spec database or a project.
    public enum KeynoteOrigin {
        Master,
        Project,
        // Section master keynotes stored with a project keep origin 0, the value Master has.
        Section = Master
    }
}
