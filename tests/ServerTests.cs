/*
 * Checks that the spec server's version comes back both as text and as a number.
 */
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
			Assert.Equal( "10.1", ActiveServer.GetEspecsServerVersion() );
			Assert.Equal( 10.1, ActiveServer.GetEspecsServerVersionAsDouble() );
		}
	}
}
