/*
 * Checks that LibrarySectionLookup groups section ids by each name's license-group prefix. "FL"
 * and "fl" both count as full length, with shared id 2 merged into 1, 2, 3. "OT" gives Outline,
 * and "XX" adds no group.
 */
using Belmebex.Especs;
using Belmebex.Licensing;
using Xunit;

namespace Belmebex.Tests
{
	public class CollectionsTests
	{
		[Fact]
		public void LibrarySectionsAreGroupedByTheLicenseGroupPrefix()
		{
			var lookup = new LibrarySectionLookup();
			lookup.AddRange( "FL Architectural", new long[] { 1, 2 } );
			lookup.AddRange( "fl Civil", new long[] { 2, 3 } );
			lookup.AddRange( "OT Outline", new long[] { 7 } );
			lookup.AddRange( "XX Other", new long[] { 9 } );

			LicenseGroupSectionLookup groups = lookup.GetSectionsByLicenseGroup();
			Assert.Equal( new long[] { 1, 2, 3 }, groups[MasterSpecLicenseGroup.FullLength] );
			Assert.Equal( new long[] { 7 }, groups[MasterSpecLicenseGroup.Outline] );
			Assert.False( groups.ContainsKey( MasterSpecLicenseGroup.ShortForm ) );
			Assert.Equal( 2, groups.Count );
		}
	}
}
