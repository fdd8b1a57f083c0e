// Stand-in for SQL Server for this project's tests and example: a small TDS server on 127.0.0.1 that
// runs each statement it receives on MariaDB (see TdsSession and SqlRewriter).
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
	/// <summary>
	/// Listens for SqlClient connections and serves each one with a <see cref="TdsSession"/>.
	/// </summary>
	public class TdsServer
	{
		private TcpListener listener;

		/// <summary>
		/// Reads the settings from this program's own App.config (SqlServerStandIn.exe.config),
		/// also when the server is used inside another process.
		/// </summary>
		public TdsServer()
		{
			string exe = typeof( TdsServer ).Assembly.Location;
			var settings = ConfigurationManager.OpenExeConfiguration( exe ).AppSettings.Settings;
			Func<string, string, string> get = ( key, fallback ) => settings[key] != null ? settings[key].Value : fallback;
			Port = int.Parse( get( "ListenPort", "14330" ) );
			MariaDbHost = get( "MariaDbHost", "127.0.0.1" );
			MariaDbPort = int.Parse( get( "MariaDbPort", "13306" ) );
			string folder = get( "DataFolder", "" );
			DataFolder = folder.Length == 0 ? "" : Path.GetFullPath( Path.Combine( Path.GetDirectoryName( exe ), folder ) );
		}

		/// <summary>
		/// Uses the given settings; port 0 picks a free port, which <see cref="Port"/> tells after Start,
		/// and an empty data folder means "detached" beside MariaDB's data directory.
		/// </summary>
		public TdsServer( int port, string mariaDbHost, int mariaDbPort, string dataFolder )
		{
			Port = port;
			MariaDbHost = mariaDbHost;
			MariaDbPort = mariaDbPort;
			DataFolder = string.IsNullOrEmpty( dataFolder ) ? "" : Path.GetFullPath( dataFolder );
		}

		/// <summary>The TCP port on 127.0.0.1.</summary>
		public int Port { get; private set; }

		/// <summary>Host of the MariaDB server that runs the statements.</summary>
		public string MariaDbHost { get; private set; }

		/// <summary>Port of the MariaDB server.</summary>
		public int MariaDbPort { get; private set; }

		/// <summary>Folder that holds detached databases (one dump file each); empty: "detached" beside MariaDB's data directory.</summary>
		public string DataFolder { get; private set; }

		/// <summary>
		/// Starts listening and returns; each connection runs on its own thread.
		/// </summary>
		public void Start()
		{
			if ( DataFolder.Length > 0 )
				Directory.CreateDirectory( DataFolder );
			listener = new TcpListener( IPAddress.Loopback, Port );
			listener.Start();
			Port = ( (IPEndPoint) listener.LocalEndpoint ).Port;
			var thread = new Thread( Accept ) { IsBackground = true };
			thread.Start( listener );
		}

		/// <summary>
		/// Stops listening; open connections end when their clients close them.
		/// </summary>
		public void Stop()
		{
			if ( listener != null )
				listener.Stop();
			listener = null;
		}

		private void Accept( object state )
		{
			var own = (TcpListener) state;
			while ( true )
			{
				TcpClient client;
				try
				{
					client = own.AcceptTcpClient();
				}
				catch ( Exception )
				{
					return;
				}
				var session = new TdsSession( this, client );
				new Thread( session.Run ) { IsBackground = true }.Start();
			}
		}
	}
}
