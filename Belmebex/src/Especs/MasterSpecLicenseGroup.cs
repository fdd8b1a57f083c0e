/*
 * Lists license groups with fixed values 0 to 3, where None is 0.
 */
namespace Belmebex.Especs {
    public enum MasterSpecLicenseGroup {
        None        = 0,
        FullLength  = 1,
        ShortForm   = 2,
        Outline     = 3
    }
}
