/*
 * Maps each license group to its content library flags, with no members of its own.
 */
using System.Collections.Generic;

namespace Belmebex.Especs
{
    public class MasterSpecLicenseFlagDictionary : 
        Dictionary<MasterSpecLicenseGroup, MasterSpecContentLibraryFlags>
    {
        public MasterSpecLicenseFlagDictionary()
        {
        }
    }
}
