using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.Sql;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;

using Microsoft.Win32;

namespace Belmebex.Connectivity
{
	// Represents an enumeration of the possible end states for an operation on
	// a data source. These are passed to SQLConfigDataSource.
	public enum OdbcRequestFlags {
		/// <summary>
		/// The values start at 1 and follow in order, matching the request codes
		/// SQLConfigDataSource expects. Don't reorder or insert members.
		/// </summary>
		ODBC_ADD_DSN = 1,           // Add data source
		ODBC_CONFIG_DSN,            // Configure (edit) data source
		ODBC_REMOVE_DSN,            // Remove data source
		ODBC_ADD_SYS_DSN,           // add system DSN
		ODBC_CONFIG_SYS_DSN,        // Configure (edit) system DSN
		ODBC_REMOVE_SYS_DSN,        // remove system DSN
		ODBC_REMOVE_DEFAULT_DSN,    // remove default DSN
		ODBC_ADD_UNICODE_DSN,       // add unicode driver (NT only)
		ODBC_CONFIG_UNICODE_DSN,    // config unicode driver (NT only)
		ODBC_REMOVE_UNICODE_DSN,    // remove unicode driver (NT only)
		ODBC_ADD_SYS_UNICODE_DSN,   // add unicode system driver (NT only)
		ODBC_CONFIG_SYS_UNICODE_DSN,// config unicode system driver (NT only)
		ODBC_REMOVE_SYS_UNICODE_DSN // remove unicode system driver (NT only)
	};

	// Exposes methods to manage ODBC DSNs.
	public static class OdbcManager
	{
		// Name of the driver.
		const string SQL_DRIVER = "SQL Server";

		/// <summary>
		/// A zero parent window handle makes SQLConfigDataSource work without showing a dialog.
		/// </summary>
		const uint NULL_HWND = 0;

		// Gets the parent registry key for user DSNs.
		private static RegistryKey UserDsnParentKey {
			// A new read-only handle is opened on each access; it is null when ODBC.INI is absent.
			get { return Registry.CurrentUser.OpenSubKey( @"SOFTWARE\ODBC\ODBC.INI" ); }
		}

		// Gets the parent registry key for system DSNs.
		private static RegistryKey SystemDsnParentKey {
			get { return Registry.LocalMachine.OpenSubKey( @"SOFTWARE\ODBC\ODBC.INI" ); }
		}

		/// <summary>
		/// The callers ignore the bool result; success is judged from the registry instead.
		/// </summary>
		[DllImport( "ODBCCP32.DLL", CharSet = CharSet.Unicode, SetLastError = true )]
		private static extern bool SQLConfigDataSourceW( uint hwndParent, OdbcRequestFlags fRequest, string lpszDriver, string lpszAttributes );

		// Returns the reference to the registry key for a user DSN.
		private static RegistryKey GetUserDsnKey( string name, bool writable = false )
		{
			var parentKey = UserDsnParentKey;
			return parentKey == null ? null : parentKey.OpenSubKey( name, writable );
		}

		// Returns the reference to the registry key for a system DSN.
		private static RegistryKey GetSystemDsnKey( string name, bool writable = false )
		{
			var parentKey = SystemDsnParentKey;
			return parentKey == null ? null : parentKey.OpenSubKey( name, writable );
		}

		// Returns the names of the SQL Server instances found on the network.
		public static StringCollection GetServers()
		{
			// This enumerates over the network, so it can be slow, and it lists only the instances
			// that answered.
			var sds = SqlDataSourceEnumerator.Instance;

			DataTable dataTable = sds.GetDataSources();
			var list = new StringCollection();

			for ( int i = 0; i < dataTable.Rows.Count; i++ )
			{
				string svrName = Convert.ToString( dataTable.Rows[i]["ServerName"] );
				string instanceName = Convert.ToString( dataTable.Rows[i]["InstanceName"] );

				// Convert.ToString turns DBNull into "", so a default instance is listed by server
				// name only and a named instance as "server\instance".
				if ( instanceName.Length == 0 )
					list.Add( svrName );
				else
					list.Add( svrName + @"\" + instanceName );
			}

			return list;
		}

		// Returns a value indicating whether a DSN exists. If the value of systemDSN is true,
		// the method will only check the key for System DSNs, otherwise, only the key for User DSNs.
		public static bool DsnExists( string dsnName, bool systemDSN )
		{
			// Precondition: SOFTWARE\ODBC\ODBC.INI must exist in the chosen hive; a missing level
			// throws instead of returning false.
			if ( systemDSN )
				return Registry.LocalMachine.OpenSubKey( "SOFTWARE" ).OpenSubKey( "ODBC" ).OpenSubKey( "ODBC.INI" ).OpenSubKey( dsnName ) != null;

			return Registry.CurrentUser.OpenSubKey( "SOFTWARE" ).OpenSubKey( "ODBC" ).OpenSubKey( "ODBC.INI" ).OpenSubKey( dsnName ) != null;
		}

		// Returns a specific DSN.
		public static Dsn GetDsn( string dsnName )
		{
			// System DSNs are checked first, so when both hives hold the same name the system one
			// is returned.
			bool system = true;
			RegistryKey dsnKey = GetSystemDsnKey( dsnName, writable: false );

			// if key for system DSN does not exist, then check key for user DSNs
			if ( dsnKey == null )
			{
				system = false;
				dsnKey = GetUserDsnKey( dsnName, writable: false );
			}

			// if key for system DSN and key for user DSNs don't exist, it means
			// DSN does not exist
			if ( dsnKey == null )
				return null;

			return GetDsnFromKey( dsnKey, system );
		}

		// Creates and returns a DSN from a registry key.
		private static Dsn GetDsnFromKey( RegistryKey dsnKey, bool system )
		{
			// Only keys whose Driver value contains "SQLSRV", in any case, are treated as SQL
			// Server DSNs. A missing Driver value yields "", so this returns null.
			var driver = (string) dsnKey.GetValue( "Driver", string.Empty );

			// if the key does not belong to the SQL Server driver, return null
			if ( !driver.ToUpper().Contains( "SQLSRV" ) )
				return null;

			// get the values from the registry
			var server = (string) dsnKey.GetValue( "Server", string.Empty );
			// The login comes from LastUser, which AddDsn writes. The password is never read back,
			// so the result has an empty Password and Port stays -1.
			var login = (string) dsnKey.GetValue( "LastUser", string.Empty );
			// A missing Trusted_Connection counts as "No"; only "Yes", in any case, enables
			// Windows authentication.
			var trusted = ((string) dsnKey.GetValue( "Trusted_Connection", "No" )).Equals( "Yes", StringComparison.InvariantCultureIgnoreCase );
			var description = (string) dsnKey.GetValue( "Description", string.Empty );

			// The name is the last segment of the key path, e.g. "...\ODBC\ODBC.INI\ESPECS40"
			// gives "ESPECS40".
			return new Dsn( server, system, trusted ) {
				Name = Path.GetFileName( dsnKey.Name ),
				Login = login,
				Description = description
			};
		}

		// Returns all DSNs that use the SQL server driver.
		public static DsnCollection GetDsns()
		{
			// get the DSNs in the system DSN registry key first
			var sqlServerDSNs = GetDsns( system: true );

			// get the DSNs in the User registry key and add any
			// that are not already in the collection
			foreach ( var userDSN in GetDsns( system: false ) )
			{
				// A user DSN that shares a name with a system DSN is skipped, so the system entry
				// wins and Add never sees a duplicate key.
				if ( !sqlServerDSNs.Contains( userDSN.Name ) )
					sqlServerDSNs.Add( userDSN );
			}

			return sqlServerDSNs;
		}

		// Returns all DSNs which use the SQL server driver and are found within
		// a specific registry key.
		private static DsnCollection GetDsns( bool system )
		{
			var sqlServerDSNs = new DsnCollection();
			var key = system ? SystemDsnParentKey : UserDsnParentKey;

			// if the key does not exist, return empty collection
			if ( key == null )
				return sqlServerDSNs;

			// loop through all of the sub key names
			foreach ( var subKeyName in key.GetSubKeyNames() )
			{
				// DSNs for other drivers come back null and are left out.
				var dsn = GetDsnFromKey( key.OpenSubKey( subKeyName ), system );

				// if the DSN is not null add it to the collection
				if ( dsn != null && !sqlServerDSNs.Contains( dsn.Name ) )
					sqlServerDSNs.Add( dsn );
			}

			return sqlServerDSNs;
		}

		// Returns the registry key that contains a specific DSN.
		private static RegistryKey GetDsnKey( Dsn dsn, bool writable = false )
		{
			if ( dsn.System )
				return GetSystemDsnKey( dsn.Name, writable );

			return GetUserDsnKey( dsn.Name, writable );
		}

		// Adds a DSN.
		public static void AddDsn( Dsn dsnToAdd )
		{
			OdbcRequestFlags request;
			if ( dsnToAdd.System )
				request = OdbcRequestFlags.ODBC_ADD_SYS_DSN;
			else
				request = OdbcRequestFlags.ODBC_ADD_DSN;

			// create the DSN
			SQLConfigDataSourceW( NULL_HWND, request, SQL_DRIVER, dsnToAdd.AttributeString );

			// Success is judged by whether the registry key now exists. SetLastUser must run after
			// this check because it opens the new key for writing.
			if ( !DsnExists( dsnToAdd.Name, dsnToAdd.System ) )
				throw new Exception( "Could not add DSN: " + dsnToAdd.Name );

			// set the last user property of the registry key to this new DSN
			SetLastUser( dsnToAdd );
		}

		// Removes a DSN.
		public static void RemoveDsn( Dsn dsnToRemove )
		{
			OdbcRequestFlags request;

			if ( dsnToRemove.System )
				request = OdbcRequestFlags.ODBC_REMOVE_SYS_DSN;
			else
				request = OdbcRequestFlags.ODBC_REMOVE_DSN;

			// The result is not checked; this returns silently whether or not the DSN existed.
			SQLConfigDataSourceW( NULL_HWND, request, SQL_DRIVER, dsnToRemove.AttributeString );
		}

		// Sets the last user of a registry key to the login of a DSN.
		private static void SetLastUser( Dsn dsn )
		{
			// Only SQL Server authentication records a login; the password is never written to the
			// registry here.
			if ( !dsn.WindowsAuthentication )
				GetDsnKey( dsn, writable: true ).SetValue( "LastUser", dsn.Login );
		}
	}
}
