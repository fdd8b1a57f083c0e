/*
 * Checks how Connection.FormatParameters rewrites commands for each connection type. ODBC text
 * commands swap each @name for a positional "?" and rebuild the parameters in text order. ODBC
 * stored procedures become call escapes, and SQL commands keep their names.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using Belmebex.Connectivity;
using Xunit;

namespace Belmebex.Tests
{
	public class ConnectionTests
	{
		[Fact]
		public void OdbcTextCommandGetsPositionalPlaceholdersInTextOrder()
		{
			var cmd = new OdbcCommand( "SELECT @@IDENTITY WHERE a = @a AND b = @b OR c = @a" );
			Connection.AddParameter( cmd, "@b", 2 );
			Connection.AddParameter( cmd, "@a", 1 );
			Connection.AddParameter( cmd, "@unused", 9 );

			Connection.FormatParameters( cmd, ConnectionType.ODBC );

			Assert.Equal( "SELECT @@IDENTITY WHERE a = ? AND b = ? OR c = ?", cmd.CommandText );
			// @a appears twice, so its value 1 fills the first and third positions. @unused is
			// dropped, leaving three parameters.
			Assert.Equal( new object[] { 1, 2, 1 }, new[] { cmd.Parameters[0].Value, cmd.Parameters[1].Value, cmd.Parameters[2].Value } );
			Assert.Equal( 3, cmd.Parameters.Count );
		}

		[Fact]
		public void OdbcTextCommandWithUnknownParameterThrows()
		{
			var cmd = new OdbcCommand( "SELECT * FROM t WHERE a = @missing" );
			// A placeholder with no matching parameter throws InvalidOperationException.
			Assert.Throws<InvalidOperationException>( () => Connection.FormatParameters( cmd, ConnectionType.ODBC ) );
		}

		[Fact]
		public void OdbcStoredProcedureBecomesCallEscape()
		{
			var cmd = new OdbcCommand( "usp_Test" ) { CommandType = CommandType.StoredProcedure };
			Connection.FormatParameters( cmd, ConnectionType.ODBC );
			Assert.Equal( "{CALL usp_Test}", cmd.CommandText );

			cmd = new OdbcCommand( "usp_Test" ) { CommandType = CommandType.StoredProcedure };
			Connection.AddParameter( cmd, "@a", 1 );
			Connection.AddOutputParameter( cmd, "@b" );
			Connection.AddReturnValueParameter( cmd );
			Connection.FormatParameters( cmd, ConnectionType.ODBC );
			// A return-value parameter adds "? =" before CALL, and the input and output parameters
			// become two placeholders.
			Assert.Equal( "{? = CALL usp_Test (?, ?)}", cmd.CommandText );
		}

		[Fact]
		public void SqlCommandKeepsNamedParametersAndDatesLoseMilliseconds()
		{
			var cmd = new SqlCommand( "SELECT @a" );
			Connection.AddParameter( cmd, "@a", new DateTime( 2020, 5, 6, 7, 8, 9, 678 ) );
			Connection.FormatParameters( cmd, ConnectionType.SQL );

			Assert.Equal( "SELECT @a", cmd.CommandText );
			// The 678 milliseconds are dropped, not rounded, so 09.678 becomes 09.
			Assert.Equal( new DateTime( 2020, 5, 6, 7, 8, 9 ), cmd.Parameters["@a"].Value );
		}
	}
}
