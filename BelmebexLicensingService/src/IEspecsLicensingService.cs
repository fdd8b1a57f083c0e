using System.ServiceModel;

namespace Belmebex.LicensingService
{
    /// <summary>
    /// Every operation declares RegistrationFault, so unrecognised serials and database errors
    /// reach clients as typed faults.
    /// </summary>
    [ServiceContract]
    public interface IEspecsLicensingService
    {
        /// <summary>
        /// This function is used to get e-specs information about the serial number, number of seats and expiration date.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof (RegistrationFault))]
        EspecsLicenseInfo RegisterEspecsLicense(LicenseRegistrationRequest request);

        /// <summary>
        /// This function is used to get masterspec information about the serial number, expiration date and
        /// libraries licensed.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof (RegistrationFault))]
        MasterSpecLicenseInfo RegisterMasterSpecLicense(LicenseRegistrationRequest request);

        /// <summary>
        /// Performs the same lookup as RegisterMasterSpecLicense, and also returns the licensed
        /// section numbers for each library.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(RegistrationFault))]
        MasterSpecLicenseInfoWithSections RegisterMasterSpecLicenseWithSections(LicenseRegistrationRequest request);
    }
}
