using System.ServiceModel;
using Belmebex.LicensingService;

namespace LicenseRegistration.LicensingServiceReference
{
  /// <summary>
  /// Client of the licensing service; its endpoint comes from the program's App.config.
  /// </summary>
  public class EspecsLicensingServiceClient : ClientBase<IEspecsLicensingService>, IEspecsLicensingService
  {
    /// <summary>
    /// A client of the endpoint in App.config.
    /// </summary>
    public EspecsLicensingServiceClient()
    {
    }

    /// <summary>
    /// A client of the service at that address.
    /// </summary>
    public EspecsLicensingServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress)
      : base(binding, remoteAddress)
    {
    }

    public EspecsLicenseInfo RegisterEspecsLicense(LicenseRegistrationRequest request)
    {
      return Channel.RegisterEspecsLicense(request);
    }

    public MasterSpecLicenseInfo RegisterMasterSpecLicense(LicenseRegistrationRequest request)
    {
      return Channel.RegisterMasterSpecLicense(request);
    }

    public MasterSpecLicenseInfoWithSections RegisterMasterSpecLicenseWithSections(LicenseRegistrationRequest request)
    {
      return Channel.RegisterMasterSpecLicenseWithSections(request);
    }
  }
}
