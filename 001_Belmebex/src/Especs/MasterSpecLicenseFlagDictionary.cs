using System.Collections.Generic;
using Belmebex.Util;

namespace Belmebex.Especs
{
    /// <summary>
    /// Content library flags keyed by license group.
    /// </summary>
    public class MasterSpecLicenseFlagDictionary : 
        Dictionary<MasterSpecLicenseGroup, MasterSpecContentLibraryFlags>
    {
        public MasterSpecLicenseFlagDictionary()
        {
        }
    }
}
