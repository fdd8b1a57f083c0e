/*
 * Builds countries and states with CountryCollection.FromGeoNamesFiles, stores them with
 * Countries.SetCountries and reads them back. Admin1 lines are keyed country.state, so "US.NY"
 * gives state NY of US. The ZZ line and the bare "US" line are expected to yield no state. A
 * second fact replaces the list and checks that a failed replace leaves the stored one as it was.
 */
using System.Data.SqlClient;
using System.Linq;
using Belmebex.Base;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// The country and state list loaded from GeoNames lines into the server and read back.
	/// </summary>
	[Collection( "SpecServer" )]
	public class CountryTests
	{
		/// <summary>
		/// Besides two good rows, the sample holds a '#' header, a second US line, a short line and
		/// an empty line. Only "United States" and "Canada" are expected back, so the first US line
		/// wins.
		/// </summary>
		private static readonly string[] CountryInfo =
		{
			"#ISO\tISO3\tISO-Numeric\tfips\tCountry\tCapital",
			"US\tUSA\t840\tUS\tUnited States\tWashington",
			"CA\tCAN\t124\tCA\tCanada\tOttawa",
			"US\tUSA\t840\tUS\tUnited States again\tWashington",
			"XX\tshort line",
			"",
		};

		private static readonly string[] Admin1 =
		{
			"US.NY\tNew York\tNew York\t5128638",
			"US.CA\tCalifornia\tCalifornia\t5332921",
			"CA.08\tOntario\tOntario\t6093943",
			"ZZ.01\tNowhere\tNowhere\t1",
			"US\tNo state code\tNo state code\t2",
		};

		[Fact]
		public void GeoNamesListIsStoredAndReadBack()
		{
			Countries.SetCountries( CountryCollection.FromGeoNamesFiles( CountryInfo, Admin1 ) );

			CountryCollection countries = Countries.GetCountries();
			Assert.Equal( new[] { "Canada", "United States" }, countries.Select( c => c.Name ) );
			Assert.True( countries.ContainsCountryName( "Canada" ) );
			var states = countries.GetByName( "United States" ).GetStates();
			Assert.Equal( new[] { "California:CA:US", "New York:NY:US" }, states.Select( s => s.Name + ":" + s.Code + ":" + s.CountryCode ) );
			// A second GetCountries call is expected to return the same instance.
			Assert.Same( countries, Countries.GetCountries() );
		}

		[Fact]
		public void ReplacingTheListDropsTheStatesOfRemovedCountriesAndAFailedReplaceKeepsTheOldList()
		{
			Countries.SetCountries( CountryCollection.FromGeoNamesFiles( CountryInfo, Admin1 ) );
			Assert.Equal( 2, Countries.GetCountries().Count );
			Countries.SetCountries( CountryCollection.FromGeoNamesFiles( CountryInfo.Where( l => !l.StartsWith( "US" ) ).ToArray(), Admin1 ) );
			// A new Country built with a code reads that code's states, so the removed US must
			// have none.
			Assert.Empty( new Country( "United States", "US" ).GetStates() );
			Assert.Equal( new[] { "Canada" }, Countries.GetCountries().Select( c => c.Name ) );
			Assert.Equal( "Ontario", new Country( "Canada", "CA" ).GetStates().Single().Name );

			// The over-long code makes the store throw SqlException. Canada keeps Ontario and
			// Mexico has no states afterwards, so nothing from the failed replace is kept.
			var bad = new CountryCollection { new Country( "Mexico", "MX" ), new Country( "Too long", "CODE-TOO-LONG" ) };
			Assert.ThrowsAny<SqlException>( () => Countries.SetCountries( bad ) );
			Assert.Equal( "Ontario", new Country( "Canada", "CA" ).GetStates().Single().Name );
			Assert.Empty( new Country( "Mexico", "MX" ).GetStates() );
		}
	}
}
