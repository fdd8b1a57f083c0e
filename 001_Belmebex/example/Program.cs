using System;
using System.Configuration;
using System.Windows.Forms;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;

namespace Belmebex.Example
{
	/// <summary>
	/// Does the host's part (normally a CAD add-in's): sets the spec server's connection settings from
	/// App.config, then opens the dialog named on the command line and exits when it closes.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static int Main( string[] args )
		{
			var settings = ActiveServer.ConnectionSettings;
			settings.ConnectionType = ConnectionType.SQL;
			settings.AuthType = AuthType.SQL;
			settings.ServerAddress = ConfigurationManager.AppSettings["ServerAddress"];
			settings.Login = ConfigurationManager.AppSettings["Login"];
			settings.Password = ConfigurationManager.AppSettings["Password"];

			Application.EnableVisualStyles();

			switch ( args.Length > 0 ? args[0] : string.Empty )
			{
				case "server":
					Console.WriteLine( "e-SPECS Server version: " + ActiveServer.GetEspecsServerVersion() );
					Console.WriteLine( "Data directory: " + ActiveServer.GetDataDirectory() );
					return 0;
				default:
					Console.Error.WriteLine( "usage: BelmebexExample.exe server" );
					return 1;
			}
		}
	}
}
