using Belmebex.LicensingService;

namespace LicenseRegistration
{
    /// <summary>
    /// Parameters for the <see cref="EspecsLicenseRegistrationTask"/>.
    /// </summary>
    public class EspecsLicenseRegistrationTaskArgument
    {
        /// <summary>
        /// Initialize a new instance of <see cref="EspecsLicenseRegistrationTaskArgument"/>.
        /// </summary>
        /// <param name="especsLicenseRequest">Parameters for the license request.</param>
        public EspecsLicenseRegistrationTaskArgument(LicenseRegistrationRequest especsLicenseRequest)
        {
            EspecsLicenseRequest = especsLicenseRequest;
        }

        /// <summary>
        /// Gets the parameters for the licence registration.
        /// </summary>
        public LicenseRegistrationRequest EspecsLicenseRequest { get; private set; }
    }
}
