/*
 * Public entry point for master specification licensing that forwards each call to LicensingDalc.
 * The version getters first check whether DocTypes lists the library database and return an empty
 * string when it does not, so the version query runs only against listed databases.
 */
using System;

namespace Belmebex.Licensing
{
    public static class DocumentMasterLicense
    {
        public static bool IsMasterSpecAvalable()
        {
            return Dalc.LicensingDalc.IsMasterSpecAvailable();
        }

        /// <summary>
        /// enableLicensedSections defaults to true, so unless a caller opts out, the library
        /// databases are updated right after the registration row is written.
        /// </summary>
        public static void SetMasterSpecRegistrationData(string serialNumber, DateTime? expiration, Especs.MasterSpecLicenseFlagDictionary masterSpecLibraryFlags, bool enableLicensedSections = true)
        {
            Dalc.LicensingDalc.SetMasterSpecRegistrationData(serialNumber, expiration, masterSpecLibraryFlags, enableLicensedSections);
        }

        /// <summary>
        /// Forwards the library-name lookup; the Dalc groups the names by prefix before writing
        /// section IDs to each base document.
        /// </summary>
        public static void EnableLicensedSections(LibrarySectionLookup licensedSectionsByLibrary)
        {
            Dalc.LicensingDalc.EnableLicensedSections(licensedSectionsByLibrary);
        }

        public static string VAVersionString()
        {
            if (!IsVAMasterAvailable())
            {
                return "";
            }

            return (Dalc.LicensingDalc.VAVersionString());
        }

        private static string BPMVersionString()
        {
            if (!IsBPMAvailable())
            {
                return "";
            }

            return (Dalc.LicensingDalc.BPMVersionString());
        }

        private static bool IsBPMAvailable()
        {
            return Dalc.LicensingDalc.IsBPMAvailable();
        }

        private static bool IsMasterAvailable(string name)
        {
            return Dalc.LicensingDalc.IsMasterAvailable(name);
        }

        private static bool IsVAMasterAvailable()
        {
            return Dalc.LicensingDalc.IsVAMasterAvailable();
        }

        private static string MasterSpecVersionString()
        {
            if (!IsMasterSpecAvalable())
            {
                return "";
            }

            return (Dalc.LicensingDalc.MasterSpecVersionString());
        }

        /// <summary>
        /// The name both selects the DocTypes row that is checked and opens the connection used for
        /// the version query.
        /// </summary>
        private static string MasterVersionString(string name)
        {
            if (!IsMasterAvailable(name))
            {
                return "";
            }

            return (Dalc.LicensingDalc.MasterVersionString(name));
        }
    }
}
