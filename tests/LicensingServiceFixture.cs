using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using Belmebex.LicensingService;
using MySql.Data.MySqlClient;

namespace Belmebex.Tests
{
	/// <summary>
	/// Hosts the licensing service in this process as its console host does, at a free port, on the interweb
	/// database (BELMEBEX_DB_PORT; BelmebexLicensingService/sql/load.sh creates it), and points the registration
	/// program's endpoint in App.config at it. Puts in the licence rows a test asks for; takes them out at the end.
	/// </summary>
	public sealed class LicensingServiceFixture : IDisposable
	{
		private static readonly string DbPort = Environment.GetEnvironmentVariable( "BELMEBEX_DB_PORT" ) ?? "13306";
		private readonly ServiceHost host;
		private readonly EndpointAddress address;
		private readonly List<Action> cleanup = new List<Action>();

		public LicensingServiceFixture()
		{
			InterwebConnectionString = InterwebConnectionString.Replace( "port=13306", "port=" + DbPort );

			var listener = new TcpListener( IPAddress.Loopback, 0 );
			listener.Start();
			address = new EndpointAddress( "http://127.0.0.1:" + ( (IPEndPoint) listener.LocalEndpoint ).Port + "/EspecsLicensingService.svc" );
			listener.Stop();
			host = new ServiceHost( typeof( EspecsLicensingService ) );
			host.AddServiceEndpoint( typeof( IEspecsLicensingService ), new BasicHttpBinding { HostNameComparisonMode = HostNameComparisonMode.Exact }, address.Uri );
			host.Open();

			var client = (ClientSection) ConfigurationManager.GetSection( "system.serviceModel/client" );
			Unlock( client.Endpoints[0] ).Address = address.Uri;
		}

		/// <summary>The connection string the service reads.</summary>
		public string InterwebConnectionString
		{
			get { return ConfigurationManager.ConnectionStrings["interweb"].ConnectionString; }
			set { Unlock( ConfigurationManager.ConnectionStrings["interweb"] ).ConnectionString = value; }
		}

		/// <summary>The registration program's client, on the hosted service.</summary>
		public LicenseRegistration.LicensingServiceReference.EspecsLicensingServiceClient NewClient()
		{
			return new LicenseRegistration.LicensingServiceReference.EspecsLicensingServiceClient( new BasicHttpBinding(), address );
		}

		/// <summary>
		/// A licence row (product_license); returns its new serial.
		/// </summary>
		public string AddEspecsLicense( bool active, int seats, bool yearly, DateTime? endDate )
		{
			string serial = "T-" + Guid.NewGuid().ToString( "N" );
			Execute( "INSERT INTO product_license (serial, is_active, seat_count, yearly_license, end_date) VALUES (@s, @a, @n, @y, @e)",
				"@s", serial, "@a", active, "@n", seats, "@y", yearly, "@e", endDate );
			cleanup.Add( () => Execute( "DELETE FROM product_license WHERE serial = @s", "@s", serial ) );
			return serial;
		}

		/// <summary>
		/// A MasterSpec customer row (customer_customer); returns its new serial.
		/// </summary>
		public string AddMasterSpecCustomer( byte[] libraryList, bool yearly, DateTime? endDate )
		{
			string serial = "T-" + Guid.NewGuid().ToString( "N" );
			Execute( "INSERT INTO customer_customer (serial_masterspec, masterspec_list, masterspec_yearly, masterspec_end_date) VALUES (@s, @l, @y, @e)",
				"@s", serial, "@l", libraryList, "@y", yearly, "@e", endDate );
			cleanup.Add( () => Execute( "DELETE FROM customer_customer WHERE serial_masterspec = @s", "@s", serial ) );
			return serial;
		}

		/// <summary>
		/// A MasterSpec library (product_mslibrary) with its sections (product_mssection), given as id, number, id, number...
		/// </summary>
		public void AddLibrary( int bit, string formType, string name, params object[] sections )
		{
			var ids = new List<object>();
			for ( int i = 0; i < sections.Length; i += 2 )
			{
				Execute( "INSERT INTO product_mssection (id, section_number) VALUES (@i, @n)", "@i", sections[i], "@n", sections[i + 1] );
				object id = sections[i];
				cleanup.Add( () => Execute( "DELETE FROM product_mssection WHERE id = @i", "@i", id ) );
				ids.Add( sections[i] );
			}
			Execute( "INSERT INTO product_mslibrary (bit, form_type, name, section_list) VALUES (@b, @f, @n, @l)",
				"@b", bit, "@f", formType, "@n", name, "@l", string.Join( ",", ids ) );
			cleanup.Add( () => Execute( "DELETE FROM product_mslibrary WHERE name = @n", "@n", name ) );
		}

		public void Dispose()
		{
			host.Close();
			foreach ( Action delete in cleanup )
				delete();
		}

		/// <summary>
		/// Runs SQL on interweb with the SQL login of Belmebex/sql/load.sh (the service's own login only reads).
		/// </summary>
		private static void Execute( string sql, params object[] nameValues )
		{
			string login = Environment.GetEnvironmentVariable( "BELMEBEX_SQL_LOGIN" ) ?? "sa";
			string password = Environment.GetEnvironmentVariable( "BELMEBEX_SQL_PASSWORD" ) ?? "Belmebex-dev1";
			using ( var conn = new MySqlConnection( "server=127.0.0.1;port=" + DbPort + ";database=interweb;user=" + login + ";password=" + password ) )
			{
				conn.Open();
				var cmd = new MySqlCommand( sql, conn );
				for ( int i = 0; i < nameValues.Length; i += 2 )
					cmd.Parameters.AddWithValue( (string) nameValues[i], nameValues[i + 1] ?? DBNull.Value );
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>Loaded configuration is read-only; this changes it in place (mono: readOnly, .NET: _bReadOnly).</summary>
		private static T Unlock<T>( T element ) where T : ConfigurationElement
		{
			const BindingFlags Flags = BindingFlags.NonPublic | BindingFlags.Instance;
			( typeof( ConfigurationElement ).GetField( "readOnly", Flags ) ?? typeof( ConfigurationElement ).GetField( "_bReadOnly", Flags ) ).SetValue( element, false );
			return element;
		}
	}
}
