/*
 * Lists license states with fixed values, where Unlicensed is 0, the default.
 */
namespace Belmebex.Especs
{
    public enum SectionLicenseStatus
    {
        Unlicensed = 0,
        Licensed   = 1,
        Trial      = 2,
        Custom     = 3
    };
}
