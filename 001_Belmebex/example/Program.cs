using System;
using System.Configuration;
using System.Linq;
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
				case "sync":   // sync <local folder> <other folder>: the host's synchronize task over two folders
					new FolderSynchronizeForm( args[1], args[2] ).ShowDialog();
					return 0;
				case "startpage":   // startpage <home url> <version url> [recent project ...]
					var startPage = new Belmebex.Especs.StartupScreenCtrl { HomeURL = args[1], VersionUrl = args[2], Dock = DockStyle.Fill };
					string[] recent = args.Skip( 3 ).Concat( new[] { "", "", "", "", "" } ).ToArray();
					startPage.Project1 = recent[0]; startPage.Project2 = recent[1]; startPage.Project3 = recent[2]; startPage.Project4 = recent[3]; startPage.Project5 = recent[4];
					var page = new Form { Text = "Start Page", ClientSize = startPage.Size };
					page.Controls.Add( startPage );
					startPage.mainwndhandle = page.Handle.ToInt32();
					startPage.openprojectmessageid = 0x8001;
					startPage.LoadProjectList();
					startPage.updateDocument();
					page.ShowDialog();
					Console.WriteLine( "BPMImageID: " + startPage.BPMImageID );
					return 0;
				default:
					Console.Error.WriteLine( "usage: BelmebexExample.exe server" );
					return 1;
			}
		}
	}
}
