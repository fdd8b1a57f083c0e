using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using Belmebex.LicensingService;

namespace LicenseRegistration.LicensingServiceReference
{
  [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
  [ServiceContractAttribute(ConfigurationName="LicensingServiceReference.IEspecsLicensingService")]
  public interface IEspecsLicensingService
  {
    [OperationContractAttribute(Action="http://tempuri.org/IEspecsLicensingService/RegisterEspecsLicense", ReplyAction="http://tempuri.org/IEspecsLicensingService/RegisterEspecsLicenseResponse")]
    [FaultContract(typeof(Belmebex.LicensingService.RegistrationFault), Action="http://tempuri.org/IEspecsLicensingService/RegisterEspecsLicenseRegistrationFaultF" +
        "ault", Name="RegistrationFault", Namespace="http://schemas.datacontract.org/2004/07/Belmebex.LicensingService")]
    Belmebex.LicensingService.EspecsLicenseInfo RegisterEspecsLicense(Belmebex.LicensingService.LicenseRegistrationRequest request);
    
    [OperationContractAttribute(Action="http://tempuri.org/IEspecsLicensingService/RegisterMasterSpecLicense", ReplyAction="http://tempuri.org/IEspecsLicensingService/RegisterMasterSpecLicenseResponse")]
    [FaultContract(typeof(Belmebex.LicensingService.RegistrationFault), Action="http://tempuri.org/IEspecsLicensingService/RegisterMasterSpecLicenseRegistrationF" +
        "aultFault", Name="RegistrationFault", Namespace="http://schemas.datacontract.org/2004/07/Belmebex.LicensingService")]
    [ServiceKnownType(typeof(Belmebex.LicensingService.MasterSpecLicenseInfoWithSections))]
    Belmebex.LicensingService.MasterSpecLicenseInfo RegisterMasterSpecLicense(Belmebex.LicensingService.LicenseRegistrationRequest request);
    
    [OperationContractAttribute(Action="http://tempuri.org/IEspecsLicensingService/RegisterMasterSpecLicenseWithSections", ReplyAction="http://tempuri.org/IEspecsLicensingService/RegisterMasterSpecLicenseWithSectionsRespon" +
        "se")]
    [FaultContract(typeof(Belmebex.LicensingService.RegistrationFault), Action="http://tempuri.org/IEspecsLicensingService/RegisterMasterSpecLicenseWithSections" +
        "RegistrationFaultFault", Name="RegistrationFault", Namespace="http://schemas.datacontract.org/2004/07/Belmebex.LicensingService")]
    Belmebex.LicensingService.MasterSpecLicenseInfoWithSections RegisterMasterSpecLicenseWithSections(Belmebex.LicensingService.LicenseRegistrationRequest request);
  }
}
