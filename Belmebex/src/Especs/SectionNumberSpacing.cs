namespace Belmebex.Especs {
    //! How section numbers are displayed in the UI.
    public enum SectionNumberSpacing {
        None                            = 0,
        SpaceAfterSecondDigit           = 1,
        SpaceAfterSecondAndFourthDigits = 2
    }
}
