using System;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Globalization;
using Belmebex.Connectivity.Dalc;
using Belmebex.Connectivity.Databases;
using Belmebex.ErrorHandling;

namespace Belmebex.Connectivity.Servers
{
	/// <summary>
	/// The spec server the library works with. The host application fills in
	/// <see cref="ConnectionSettings"/> once; every data access class then opens its connections
	/// here.
	/// </summary>
	public static class ActiveServer
	{
		private static readonly ConnectionSettings connectionSettings = new ConnectionSettings();

		/// <summary>
		/// The settings used by every connection opened afterwards.
		/// </summary>
		public static ConnectionSettings ConnectionSettings
		{
			get { return connectionSettings; }
		}

		/// <summary>
		/// Closes the pooled idle connections of the current connection type, so that no pooled
		/// connection keeps a database in use (e.g. before it is detached).
		/// </summary>
		public static void ClearConnectionPools()
		{
			if ( ConnectionSettings.ConnectionType == ConnectionType.SQL )
				SqlConnection.ClearAllPools();
			else if ( ConnectionSettings.ConnectionType == ConnectionType.ODBC )
				OdbcConnection.ReleaseObjectPool();
		}

		/// <summary>
		/// Opens a connection to the ESPECS database (projects, sections, clients and the rest of the
		/// shared data).
		/// </summary>
		public static IDbConnection GetConnection()
		{
			return GetConnection( DatabaseNames.EspecsData );
		}

		/// <summary>
		/// Opens a connection to the named database: a SqlConnection for ConnectionType.SQL, an
		/// OdbcConnection for ConnectionType.ODBC. The connection is open; the caller disposes it.
		/// Throws ConnectionException when the type is not set or the server cannot be reached.
		/// </summary>
		public static IDbConnection GetConnection( string databaseName )
		{
			IDbConnection conn;

			switch ( ConnectionSettings.ConnectionType )
			{
				case ConnectionType.SQL:
					conn = new SqlConnection( GetSqlConnectionString( databaseName ) );
					break;
				case ConnectionType.ODBC:
					conn = new OdbcConnection( GetOdbcConnectionString( databaseName ) );
					break;
				default:
					throw new ConnectionException( "No connection type (SQL or ODBC) is set." );
			}

			try
			{
				conn.Open();
			}
			catch ( Exception ex )
			{
				conn.Dispose();
				throw new ConnectionException( ex.Message );
			}

			return conn;
		}

		/// <summary>
		/// The server's database as read from sysdatabases: Attached, Id and FilePath are filled in
		/// (Attached is false when no such database exists).
		/// </summary>
		public static Database GetDatabase( string databaseName )
		{
			var database = new Database( databaseName );
			database.RefreshProperties();
			return database;
		}

		/// <summary>
		/// The folder on the server that holds the master database's file, e.g.
		/// "C:\Program Files\Microsoft SQL Server\MSSQL\Data", without a trailing separator. New
		/// databases are created there.
		/// </summary>
		public static string GetDataDirectory()
		{
			string masterFilePath = GetDatabase( DatabaseNames.Master ).FilePath;

			// The path is the server's, so it is split by hand rather than by the local Path rules.
			return masterFilePath.Substring( 0, masterFilePath.LastIndexOfAny( new[] { '\\', '/' } ) );
		}

		/// <summary>
		/// The spec server version stored in ESPECS_SYSTEM's Versions table, as "major.minor"
		/// (e.g. "10.1"); an empty string when it holds no such number.
		/// </summary>
		public static string GetEspecsServerVersion()
		{
			return ServerDalc.GetEspecsServerVersion();
		}

		/// <summary>
		/// <see cref="GetEspecsServerVersion"/> as a number, e.g. 10.1; 0 when the server holds no
		/// version number.
		/// </summary>
		public static double GetEspecsServerVersionAsDouble()
		{
			double version;
			double.TryParse( GetEspecsServerVersion(), NumberStyles.Float, CultureInfo.InvariantCulture, out version );
			return version;
		}

		private static string GetOdbcConnectionString( string databaseName )
		{
			var dsn = new Dsn( ConnectionSettings.ServerAddress, true, ConnectionSettings.AuthType != AuthType.SQL );
			dsn.Name = ConnectionSettings.DsnName;
			dsn.Login = ConnectionSettings.Login;
			dsn.Password = ConnectionSettings.Password;

			return dsn.ConnectionString + "Database=" + databaseName + ";";
		}

		private static string GetSqlConnectionString( string databaseName )
		{
			var builder = new SqlConnectionStringBuilder();
			builder.DataSource = ConnectionSettings.ServerAddress;
			builder.InitialCatalog = databaseName;

			if ( ConnectionSettings.AuthType == AuthType.SQL )
			{
				builder.UserID = ConnectionSettings.Login;
				builder.Password = ConnectionSettings.Password;
			}
			else
			{
				builder.IntegratedSecurity = true;
			}

			return builder.ConnectionString;
		}
	}
}
