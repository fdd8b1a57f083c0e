/*
 * Bit flags for content libraries, using bits 5 through 25 so that values combine with bitwise OR.
 * For example, ASC | INT is 32 + 128 = 160.
 */
namespace Belmebex.Especs
{
    // Master Spec content library
    // Note the hard coded bit values. 
    [System.Flags]
    public enum MasterSpecContentLibraryFlags {
        /// <summary>
        /// At -1 every bit is set, so a bitwise test for any library flag succeeds on Unknown.
        /// </summary>
        Unknown = -1, // Just an invalid value. 
        None    = 0,
        ASC     = 1 << 5,
        ASC_S   = 1 << 6,
        INT     = 1 << 7,
        INT_S   = 1 << 8,
        ROOF    = 1 << 9,
        SD      = 1 << 10,
        SD_S    = 1 << 11,
        SCL     = 1 << 12,
        SCL_S   = 1 << 13,
        STR     = 1 << 14,
        CIVIL   = 1 << 15,
        LAND    = 1 << 16,
        LAND_S  = 1 << 17,
        ME      = 1 << 18,
        ME_S    = 1 << 19,
        MECH    = 1 << 20,
        MECH_S  = 1 << 21,
        ELEC    = 1 << 22,
        ELEC_S  = 1 << 23,
        FP      = 1 << 24,
        GEN     = 1 << 25
    }
}
