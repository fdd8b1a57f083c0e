namespace Belmebex.Especs {
    
    // e-SPECS master format identifiers. 
    public enum MasterFormat {
        Unknown = 0,
        MF95 = 1995,
        MF04 = 2004
    }
}
