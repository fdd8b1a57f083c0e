using Belmebex.LicensingService;

namespace LicenseRegistration
{
    /// <summary>
    /// Parameters for the <see cref="MasterSpecLicenseRegistrationTask"/>.
    /// </summary>
    public class MasterSpecLicenseRegistrationTaskArgument
    {
        /// <summary>
        /// Initialize a new instance of <see cref="MasterSpecLicenseRegistrationTaskArgument"/>.
        /// </summary>
        /// <param name="masterSpecLicenseRequest">Parameters for the license request.</param>
        public MasterSpecLicenseRegistrationTaskArgument(LicenseRegistrationRequest masterSpecLicenseRequest)
        {
            // The request is held as passed; the task casts DoWorkEventArgs.Argument to this type,
            // so any other argument type makes Start throw before a request is sent.
            MasterSpecLicenseRequest = masterSpecLicenseRequest;
        }

        /// <summary>
        /// Gets the parameters for MasterSpecLicense registration.
        /// </summary>
        public LicenseRegistrationRequest MasterSpecLicenseRequest { get; private set; }
    }
}
