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
	}
}
