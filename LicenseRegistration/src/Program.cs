using System;
using System.Configuration;
using System.Windows.Forms;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;

namespace LicenseRegistration
{
    /// <summary>
    /// Starts the licensing and permissions program.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Points the library at the spec server named in App.config, then shows the main window.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            ActiveServer.ConnectionSettings.ConnectionType = ConnectionType.SQL;
            ActiveServer.ConnectionSettings.AuthType = AuthType.SQL;
            ActiveServer.ConnectionSettings.ServerAddress = ConfigurationManager.AppSettings["ServerAddress"];
            ActiveServer.ConnectionSettings.Login = ConfigurationManager.AppSettings["Login"];
            ActiveServer.ConnectionSettings.Password = ConfigurationManager.AppSettings["Password"];
            Application.Run(new LicenseEntryForm());
        }
    }
}
