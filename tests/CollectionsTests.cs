using Belmebex.Base.Collections;
using Xunit;

namespace Belmebex.Tests
{
	public class CollectionsTests
	{
		[Fact]
		public void SetDictionaryKeepsOneSetPerKeyWithoutDuplicates()
		{
			var sets = new SetDictionary<string, int>();
			sets.Add( "a", 1 );
			sets.Add( "a", 1 );
			sets.AddRange( "a", new[] { 1, 2 } );
			sets.AddRange( "b", new int[0] );

			Assert.Equal( new[] { 1, 2 }, sets["a"] );
			Assert.Empty( sets["b"] );
			Assert.Equal( 2, sets.Count );
		}

		[Fact]
		public void RangeMapLooksUpClosedRangesFirstAddedWins()
		{
			var map = new RangeMap<int, string>();
			map.Add( new Range<int>( 10, 19 ), "tens" );
			map.Add( new Range<int>( 15, 30 ), "late" );

			Assert.Equal( "tens", map.Lookup( 10 ) );
			Assert.Equal( "tens", map.Lookup( 19 ) );
			Assert.Equal( "tens", map.Lookup( 15 ) );
			Assert.Equal( "late", map.Lookup( 20 ) );
			Assert.Equal( "late", map.Lookup( 30 ) );
			Assert.Null( map.Lookup( 9 ) );
			Assert.Null( map.Lookup( 31 ) );
		}
	}
}
