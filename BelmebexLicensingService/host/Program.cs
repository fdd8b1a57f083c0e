using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;

namespace Belmebex.LicensingService.Host
{
    /// <summary>
    /// Hosts the licensing service at the address its App.config gives, until the process is ended.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            using (var host = new ServiceHost(typeof(EspecsLicensingService)))
            {
                // Exact: listen on the configured host only (127.0.0.1), not on every interface.
                var binding = new BasicHttpBinding { HostNameComparisonMode = HostNameComparisonMode.Exact };
                host.AddServiceEndpoint(typeof(IEspecsLicensingService), binding, ConfigurationManager.AppSettings["ServiceAddress"]);
                host.Open();
                Console.WriteLine("Licensing service listening at " + host.Description.Endpoints[0].Address);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
