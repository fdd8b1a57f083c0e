using Belmebex.LicensingService;

namespace LicenseRegistration
{
    /// <summary>
    /// Results of the <see cref="EspecsLicenseRegistrationTask"/> process.
    /// </summary>
    public class EspecsLicenseRegistrationTaskResult
    {
        /// <summary>
        /// Initialize a new instance of <see cref="EspecsLicenseRegistrationTaskResult"/>.
        /// </summary>
        /// <param name="especsLicenseInfo">Licensing information returned from the licensing service.</param>
        public EspecsLicenseRegistrationTaskResult(EspecsLicenseInfo especsLicenseInfo)
        {
            EspecsLicenseInfo = especsLicenseInfo;
        }

        /// <summary>
        /// Gets the license information returned by the licensing service.
        /// </summary>
        public EspecsLicenseInfo EspecsLicenseInfo { get; private set; }
    }
}
