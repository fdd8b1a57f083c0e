/*
 * Set-valued dictionary of section IDs keyed by license group, filled by
 * LibrarySectionLookup.GetSectionsByLicenseGroup.
 */
using Belmebex.Base.Collections;
using Belmebex.Especs;

namespace Belmebex.Licensing
{
    public class LicenseGroupSectionLookup: SetDictionary<MasterSpecLicenseGroup, long>
    {
    }
}
