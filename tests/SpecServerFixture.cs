using System;
using System.Data;
using System.IO;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using SqlServerStandIn;
using Xunit;

// ActiveServer's settings and the forms are process-wide: the tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Belmebex.Tests
{
	/// <summary>
	/// Does the library caller's part for the tests: starts the SQL Server stand-in in this process on
	/// a free port, in front of the private MariaDB instance that scripts/db.sh runs (port from
	/// BELMEBEX_DB_PORT, default 13306), and points ActiveServer at it with the SQL login that
	/// Belmebex/sql/load.sh creates.
	/// </summary>
	public sealed class SpecServerFixture : IDisposable
	{
		private readonly TdsServer server;

		public SpecServerFixture()
		{
			string dbPort = Environment.GetEnvironmentVariable( "BELMEBEX_DB_PORT" ) ?? "13306";
			server = new TdsServer( 0, "127.0.0.1", int.Parse( dbPort ), Path.Combine( RepositoryRoot, ".db", "detached" ) );
			server.Start();

			var settings = ActiveServer.ConnectionSettings;
			settings.ConnectionType = ConnectionType.SQL;
			settings.AuthType = AuthType.SQL;
			settings.ServerAddress = "127.0.0.1," + server.Port;
			settings.Login = Environment.GetEnvironmentVariable( "BELMEBEX_SQL_LOGIN" ) ?? "sa";
			settings.Password = Environment.GetEnvironmentVariable( "BELMEBEX_SQL_PASSWORD" ) ?? "Belmebex-dev1";
		}

		public static string RepositoryRoot
		{
			get
			{
				var dir = new DirectoryInfo( AppDomain.CurrentDomain.BaseDirectory );
				while ( !File.Exists( Path.Combine( dir.FullName, "Belmebex.sln" ) ) )
					dir = dir.Parent;
				return dir.FullName;
			}
		}

		/// <summary>
		/// Runs one statement on the named database with named parameters (name, value, ...), as the
		/// library's Dalc classes do, and returns the first column of the first row.
		/// </summary>
		public static object Scalar( string database, string sql, params object[] nameValues )
		{
			using ( IDbConnection conn = ActiveServer.GetConnection( database ) )
			{
				IDbCommand command = conn.CreateCommand();
				command.CommandText = sql;
				for ( int i = 0; i < nameValues.Length; i += 2 )
					Connection.AddParameter( command, (string) nameValues[i], nameValues[i + 1] );
				Connection.FormatParameters( command );
				return command.ExecuteScalar();
			}
		}

		public void Dispose()
		{
			server.Stop();
		}
	}

	/// <summary>
	/// Tests that use the spec server run one at a time: ActiveServer's settings are process-wide.
	/// </summary>
	[CollectionDefinition( "SpecServer" )]
	public class SpecServerCollection : ICollectionFixture<SpecServerFixture>
	{
	}
}
