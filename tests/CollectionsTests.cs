using System.Collections.Generic;
using Belmebex.Base.Collections;
using System.Linq;
using Belmebex.Especs;
using Belmebex.Integration.Keynotes;
using Belmebex.Licensing;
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

		[Fact]
		public void SectionFoldersSortByDivisionNumberNotByIdText()
		{
			var folders = new List<Folder> { new SectionFolder( "Specialties", "D10", "", 10 ), new SectionFolder( "Finishes", "D9", "", 9 ) };
			folders.Sort();
			Assert.Equal( new[] { "Finishes", "Specialties" }, folders.ConvertAll( f => f.Name ) );

			// Against a plain folder the ID text decides.
			Assert.True( folders[0].CompareTo( new Folder( "Other", "D10", "" ) ) > 0 );
		}

		[Fact]
		public void KeynoteFileLinesAreTreedByParentKeySkippingMalformedLines()
		{
			var tree = new KeynoteTextFileLineTree( new[] { "# comment", "", "09\tFINISHES", "092900\tGYPSUM BOARD\t09", "bad line",
				"092900.A01\tTYPE X\t092900", "X1\tSELF\tX1", "099100\tPAINTING\t88" } );

			// A missing parent makes a root; a line that is its own parent never reaches one and is left out.
			Assert.Equal( new[] { "09", "092900", "092900.A01", "099100" }, tree.Select( n => n.Data.Key ) );
			Assert.Equal( "TYPE X", tree["092900.A01"].Data.Value );
			Assert.Throws<KeyNotFoundException>( () => tree["X1"] );
		}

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
