/*
 * Packs license entitlements into one 32-bit int, one bit per entry, grouped from the high bits
 * down as full-length, short-form and outline tiers. Values combine with bitwise OR and are tested
 * with masks.
 */
using System;

namespace LicenseRegistration
{
  [Flags]
  public enum MasterSpecLicenseBits
  {
    /// <summary>
    /// Bit 31 is the int sign bit, so this value equals int.MinValue, and any combined mask holding
    /// it is negative when compared or converted numerically.
    /// </summary>
    FullLengthAscBasic = (1 << 31),
    FullLengthAscBasicAndSupp = (1 << 30),
    FullLengthSclBasic = (1 << 29),
    FullLengthSclBasicAndSupp = (1 << 28),
    FullLengthStructrual = (1 << 27),
    FullSiteCivil = (1 << 26),
    FullLengthLandscape = (1 << 25),
    FullLengthMeBasic = (1 << 24),
    FullLengthMeBasicAndSupp = (1 << 23),
    FullLengthMechBasic = (1 << 22),
    FullLengthMechBasicAndSupp = (1 << 21),
    FullLengthEleBasic = (1 << 20),
    FullLengthEleBasicAndSupp = (1 << 19),

    ShortFormAscBasic = (1 << 18),
    ShortFormAscBasicAndSupp = (1 << 17),
    ShortFormSclBasic = (1 << 16),
    ShortFormSclBasicAndSupp = (1 << 15),
    ShortFormStructural = (1 << 14),
    ShortFormCivil = (1 << 13),
    ShortFormLandscape = (1 << 12),
    ShortFormMeBasic = (1 << 11),
    ShortFormMeBasicAndSupp = (1 << 10),
    ShortFormMechBasic = (1 << 9),
    ShortFormMechBasicAndSupp = (1 << 8),
    ShortFormEleBasic = (1 << 7),
    ShortFormEleBasicAndSupp = (1 << 6),

    /// <summary>
    /// The outline tier uses only the six lowest bits, so it has fewer entries than the two
    /// thirteen-bit tiers above.
    /// </summary>
    OutlineAscBasic = (1 << 5),
    OutlineAscBasicAndSupp = (1 << 4),
    OutlineSclBasic = (1 << 3),
    OutlineSclBasicAndSupp = (1 << 2),
    OutlineMeBasic = (1 << 1),
    OutlineMeBasicAndSupp = (1 << 0)
  }//public enum MasterSpecLicenseBits
}
