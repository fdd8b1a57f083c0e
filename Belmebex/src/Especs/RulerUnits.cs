namespace Belmebex.Especs {
    //! Units used on the e-SPECS page ruler. 
    public enum RulerUnits
    {
        Inches      = 0,
        Centimeters = 1
    }
}
