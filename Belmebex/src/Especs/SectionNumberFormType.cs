namespace Belmebex.Especs {
    // Used by the Section Rename and Save As forms to to which one of the event argument parameters was created
    public enum SectionNumberFormType {
        SaveSectionAsForm = 0,
        RenameSectionForm = 1 
    }
}
