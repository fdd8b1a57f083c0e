/*
 * Adds a per-library section lookup to the MasterSpec license data and starts it empty, so
 * Sections is non-null even when no sections get loaded.
 */
using System.Runtime.Serialization;
using Belmebex.Licensing;

namespace Belmebex.LicensingService
{
    [DataContract]
    public class MasterSpecLicenseInfoWithSections : MasterSpecLicenseInfo
    {
        public MasterSpecLicenseInfoWithSections()
        {
            Sections = new LibrarySectionLookup();
        }

        /// <summary>
        /// Which sections are licensed for each library.
        /// </summary>
        [DataMember]
        public LibrarySectionLookup Sections { get; set; }

        public override void ClearLicenseBits()
        {
            base.ClearLicenseBits();
            // Clears the sections as well as the base library bits.
            Sections.Clear();
        }
    }
}
