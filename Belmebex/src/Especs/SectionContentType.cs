namespace Belmebex.Especs {
    //! e-SPECS Section types.
    public enum SectionContentType {
        Rtf     = 0,
        UfgsXml = 1
    }
}
