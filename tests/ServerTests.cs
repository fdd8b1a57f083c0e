using System;
using System.Data;
using System.Reflection;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Xunit;

namespace Belmebex.Tests
{
	[Collection( "SpecServer" )]
	public class ServerTests
	{
		[Fact]
		public void ServerVersionIsReadFromEspecsSystem()
		{
			Assert.Equal( "1.0", ActiveServer.GetEspecsServerVersion() );
			Assert.Equal( 1.0, ActiveServer.GetEspecsServerVersionAsDouble() );
		}

		[Fact]
		public void ServerFactsAreReadFromMaster()
		{
			// ServerDalc is internal (meant for ActiveServer): its calls are made as the library makes them.
			Type dalc = typeof( ActiveServer ).Assembly.GetType( "Belmebex.Connectivity.Dalc.ServerDalc" );
			Func<string, object> call = name => dalc.GetMethod( name, BindingFlags.Static | BindingFlags.NonPublic ).Invoke( null, null );
			Assert.True( ( (Version) call( "GetSqlVersion" ) ).Major > 0 );
			Assert.NotEmpty( (string) call( "GetServerName" ) );
			Assert.NotEmpty( (string) call( "GetSqlEdition" ) );
			Assert.True( System.IO.Directory.Exists( ActiveServer.GetDataDirectory() ) );
		}

		[Fact]
		public void RolledBackTransactionLeavesNoRow()
		{
			string key = "test-" + Guid.NewGuid().ToString( "N" );
			using ( IDbConnection cnn = ActiveServer.GetConnection( "ESPECS_SYSTEM" ) )
			{
				IDbTransaction transaction = cnn.BeginTransaction();
				IDbCommand cmd = cnn.CreateCommand();
				cmd.Transaction = transaction;
				cmd.CommandText = "INSERT INTO SystemProperties (PropertyName, PropertyValue) VALUES (@name, @value)";
				Connection.AddParameter( cmd, "@name", key );
				Connection.AddParameter( cmd, "@value", "x" );
				Connection.FormatParameters( cmd );
				Assert.Equal( 1, cmd.ExecuteNonQuery() );
				Connection.RollBackTransaction( transaction );

				cmd = cnn.CreateCommand();
				cmd.CommandText = "SELECT COUNT(*) FROM SystemProperties WHERE PropertyName = @name";
				Connection.AddParameter( cmd, "@name", key );
				Assert.Equal( 0, Convert.ToInt32( cmd.ExecuteScalar() ) );
			}
		}
	}
}
