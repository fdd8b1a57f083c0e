namespace Belmebex.Especs.Projects {
    /// <summary>
    /// Unspecified (0) is for calls that take no checkout type.
    /// </summary>
    public enum SectionCheckoutType {
        Unspecified = 0,  // used with methods that don't take a checkout type.
        Content     = 1,
        Markup      = 2,
        Keynotes    = 3
    };
}
