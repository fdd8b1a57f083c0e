using System.ServiceModel;
using Belmebex.LicensingService.Dalc;
using MySql.Data.MySqlClient;

namespace Belmebex.LicensingService
{
    /// <summary>
    /// Each operation passes straight through to the data layer. That layer raises
    /// FaultException&lt;RegistrationFault&gt; for an unknown serial or a MySQL error, as the
    /// contract declares.
    /// </summary>
    public class EspecsLicensingService : IEspecsLicensingService
    {
        #region IEspecsLicensingService Members
        /// <summary>
        /// Returns the E-SPECS license information for a particular serial number.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public EspecsLicenseInfo RegisterEspecsLicense(LicenseRegistrationRequest request)
        {
            return LicensingServiceDalc.RegisterEspecsLicense(request);
        }

        /// <summary>
        /// Registers a Masterspec instance by serial number, not checking to see if the specific
        /// mac address is already being used.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MasterSpecLicenseInfo RegisterMasterSpecLicense(LicenseRegistrationRequest request)
        {
            return LicensingServiceDalc.RegisterMasterSpecLicense(request);
        }

        /// <summary>
        /// This works the same as RegisterMasterSpecLicense but retrieves the libraries and sections that
        /// the user has licensed as well.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MasterSpecLicenseInfoWithSections RegisterMasterSpecLicenseWithSections(LicenseRegistrationRequest request)
        {
            // One connection and two queries. An unknown serial faults in the first query, before
            // any section lookup.
            return LicensingServiceDalc.RegisterMasterSpecLicenseWithSections(request);
        }

        #endregion
    }
}
