using Belmebex.LicensingService;

namespace LicenseRegistration
{
    /// <summary>
    /// Results of the <see cref="MasterSpecLicenseRegistrationTask"/> process.
    /// </summary>
    public class MasterSpecLicenseRegistrationTaskResult
    {
        /// <summary>
        /// Initialize a new instance of <see cref="MasterSpecLicenseRegistrationTaskResult"/>.
        /// </summary>
        /// <param name="masterSpecLicenseInfo">MasterSpec licensing information returned from the licensing service.</param>
        public MasterSpecLicenseRegistrationTaskResult(MasterSpecLicenseInfo masterSpecLicenseInfo)
        {
            // This is the service's license data after the task has run; if it was expired its
            // library bits were already cleared, so it carries no licensed libraries.
            MasterSpecLicenseInfo = masterSpecLicenseInfo;
        }

        /// <summary>
        /// Gets the license information returned by the licensing service.
        /// </summary>
        public MasterSpecLicenseInfo MasterSpecLicenseInfo { get; private set; }
    }
}
