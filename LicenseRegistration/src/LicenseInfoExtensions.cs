using System;
using Belmebex.LicensingService;

namespace LicenseRegistration
{
    /// <summary>
    /// Checks on the licence information that the licensing service returns.
    /// </summary>
    public static class LicenseInfoExtensions
    {
        /// <summary>
        /// True when the licence has an expiration date and it is in the past; a licence without a
        /// date never expires.
        /// </summary>
        public static bool IsExpired(this LicenseInfo licenseInfo)
        {
            return licenseInfo.ExpirationDate.HasValue && licenseInfo.ExpirationDate.Value < DateTime.Now;
        }

        /// <summary>
        /// True when the library's bit is set in the licence's LibraryBits.
        /// </summary>
        public static bool IsLibraryIncluded(this MasterSpecLicenseInfo licenseInfo, MasterSpecLicenseBits bit)
        {
            return (licenseInfo.LibraryBits & (int)bit) != 0;
        }
    }
}
