/*
 * Calls the licensing service's registration operations over WCF through the registration
 * program's generated client, opening a new client for each call. Each request carries fixed
 * company, e-mail and MAC values, so only the serial varies. Licence rows come from the class
 * fixture, and the tests cover seat counts, expiry only for yearly licences, and the byte-to-bit
 * reading of library lists. They also cover section lists per licensed library, and faults of type
 * FaultException<RegistrationFault> for unknown or inactive serials and for database failures. Two
 * tests call the helper and info classes directly, without WCF.
 */
using System;
using System.Linq;
using System.ServiceModel;
using Belmebex.Licensing;
using Belmebex.LicensingService;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// The licensing service's three operations through real WCF calls of the registration program's client,
	/// on licence rows the tests put in, and the rules they rest on.
	/// </summary>
	[Collection( "SpecServer" )]
	public class LicensingServiceTests : IClassFixture<LicensingServiceFixture>
	{
		private readonly LicensingServiceFixture service;

		public LicensingServiceTests( LicensingServiceFixture service )
		{
			this.service = service;
		}

		[Fact]
		public void EspecsLicenceGivesSeatsAndTheExpiryOnlyWhenYearly()
		{
			// A fixed date, so the returned expiry can be compared exactly.
			DateTime end = new DateTime( 2031, 3, 4 );
			string yearly = service.AddEspecsLicense( true, 7, true, end );
			string perpetual = service.AddEspecsLicense( true, 3, false, end );

			EspecsLicenseInfo info = Especs( yearly );
			Assert.Equal( 7, info.NumberOfSeats );
			Assert.Equal( end, info.ExpirationDate );

			info = Especs( perpetual );
			Assert.Equal( 3, info.NumberOfSeats );
			// The perpetual row stores the same end date, yet the service returns null because the
			// yearly flag is false.
			Assert.Null( info.ExpirationDate );
		}

		[Fact]
		public void InactiveOrUnknownSerialIsARegistrationFaultNamingIt()
		{
			// Inactive with no end date; it gets the same "not recognized" text as a serial that
			// does not exist, so the two cases look alike to the caller.
			string inactive = service.AddEspecsLicense( false, 5, false, null );
			foreach ( string serial in new[] { inactive, "T-unknown-" + Guid.NewGuid().ToString( "N" ) } )
			{
				var fault = Assert.Throws<FaultException<RegistrationFault>>( () => Especs( serial ) );
				Assert.Equal( "The e-SPECS serial number \"" + serial + "\" was not recognized.", fault.Detail.ErrorMessage );
			}

			// This serial lives in product_license and not customer_customer, so the MasterSpec
			// lookup fails whatever its active flag.
			var msFault = Assert.Throws<FaultException<RegistrationFault>>( () => MasterSpec( inactive ) );
			Assert.Equal( "The MasterSpec serial number \"" + inactive + "\" was not recognized.", msFault.Detail.ErrorMessage );
			msFault = Assert.Throws<FaultException<RegistrationFault>>( () => WithSections( inactive ) );
			Assert.Contains( inactive, msFault.Detail.ErrorMessage );
		}

		[Fact]
		public void MasterSpecLicenceGivesTheBitsOfTheFirstFourBytes()
		{
			DateTime end = new DateTime( 2030, 1, 31 );
			// The first four bytes read least significant first give 0x01 + 0x02<<8 + 0x80<<24 =
			// 0x80000201, and the fifth byte is ignored. The set top bit makes the int negative,
			// hence the unchecked cast.
			string yearly = service.AddMasterSpecCustomer( new byte[] { 0x01, 0x02, 0x00, 0x80, 0xFF }, true, end );
			// A single byte 0x05 gives 5, with the missing bytes counting as zero.
			string perpetual = service.AddMasterSpecCustomer( new byte[] { 0x05 }, false, end );

			MasterSpecLicenseInfo info = MasterSpec( yearly );
			Assert.Equal( unchecked( (int) 0x80000201 ), info.LibraryBits );
			Assert.Equal( end, info.ExpirationDate );

			info = MasterSpec( perpetual );
			Assert.Equal( 5, info.LibraryBits );
			Assert.Null( info.ExpirationDate );
		}

		[Fact]
		public void SectionsComeForEachLicensedLibraryTrimmedAndByWholeIds()
		{
			string tag = Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
			int id = new Random().Next( 1000000, 100000000 );
			// Library bits 0 and 9 are licensed, bit 1 is not. The second library's one section id starts
			// with the digits of the first library's first id; only whole ids match.
			service.AddLibrary( 0, "FL", "Arch " + tag, id, "012100", id + 1, "0400", id + 2, "00", id + 3, "1000" );
			service.AddLibrary( 9, "SF", "Civil " + tag, id * 10 + 1, "101000" );
			service.AddLibrary( 1, "OT", "Outline " + tag, id + 4, "099000" );
			// Bytes 0x01 and 0x02 set bits 0 and 9, so LibraryBits is 1 + 512 = 513.
			string serial = service.AddMasterSpecCustomer( new byte[] { 0x01, 0x02 }, false, null );

			MasterSpecLicenseInfoWithSections info = WithSections( serial );
			Assert.Equal( 513, info.LibraryBits );
			// Keys are form type and name joined by a space; the section order is not fixed, so it
			// is sorted before comparing.
			Assert.Equal( new long[] { 0, 4, 10, 121 }, info.Sections["FL Arch " + tag].OrderBy( n => n ) );
			Assert.Equal( new long[] { 1010 }, info.Sections["SF Civil " + tag] );
			Assert.False( info.Sections.ContainsKey( "OT Outline " + tag ) );
		}

		[Fact]
		public void DatabaseFailureIsARegistrationFaultWithTheServersMessage()
		{
			string serial = service.AddEspecsLicense( true, 1, false, null );
			string connectionString = service.InterwebConnectionString;
			// Configuration is process-wide, so the finally block must restore the string for
			// every later test. If "password=licensing" were not in the string, Replace would
			// change nothing and Throws would fail.
			service.InterwebConnectionString = connectionString.Replace( "password=licensing", "password=wrong" );
			try
			{
				var fault = Assert.Throws<FaultException<RegistrationFault>>( () => Especs( serial ) );
				Assert.StartsWith( "There was an error on the licensing server end when trying to register e-SPECS. Details: ", fault.Detail.ErrorMessage );
				Assert.Contains( "Access denied for user 'licensing'", fault.Detail.ErrorMessage );
				// The connection fails before any lookup, so an e-SPECS serial still yields the
				// MasterSpec message.
				fault = Assert.Throws<FaultException<RegistrationFault>>( () => MasterSpec( serial ) );
				Assert.StartsWith( "There was an error on the licensing server end when trying to register MasterSpec. Details: ", fault.Detail.ErrorMessage );
				Assert.Contains( "Access denied for user 'licensing'", fault.Detail.ErrorMessage );
			}
			finally
			{
				service.InterwebConnectionString = connectionString;
			}
		}

		[Fact]
		public void ByteArraysAreReadFirstByteLeastSignificant()
		{
			// The second argument is the byte count read: none gives 0, {1,2} gives 1 + 2*256 =
			// 513 with 4 bytes but 1 with one byte, and a fifth byte beyond 4 is ignored.
			Assert.Equal( 0, LicensingServiceHelpers.ByteArrayToInt( new byte[0], 4 ) );
			Assert.Equal( 0, LicensingServiceHelpers.ByteArrayToInt( new byte[] { 9 }, 0 ) );
			Assert.Equal( 513, LicensingServiceHelpers.ByteArrayToInt( new byte[] { 1, 2 }, 4 ) );
			Assert.Equal( 1, LicensingServiceHelpers.ByteArrayToInt( new byte[] { 1, 2 }, 1 ) );
			Assert.Equal( -1, LicensingServiceHelpers.ByteArrayToInt( new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0x01 }, 4 ) );

			// Each set bit yields byte index * 8 + bit index, so 0x05,0x01 gives 0, 2 and 8.
			// Unlike ByteArrayToInt, bytes past the fourth count, so 0x80 in byte 4 gives 39.
			Assert.Empty( LicensingServiceHelpers.ByteArrayToBitList( new byte[0] ) );
			Assert.Empty( LicensingServiceHelpers.ByteArrayToBitList( new byte[] { 0, 0 } ) );
			Assert.Equal( new[] { 0, 2, 8 }, LicensingServiceHelpers.ByteArrayToBitList( new byte[] { 0x05, 0x01 } ) );
			Assert.Equal( new[] { 7, 39 }, LicensingServiceHelpers.ByteArrayToBitList( new byte[] { 0x80, 0, 0, 0, 0x80 } ) );
		}

		[Fact]
		public void ClearLicenseBitsClearsBitsAndSectionsButKeepsTheExpiry()
		{
			DateTime end = new DateTime( 2029, 6, 1 );
			var info = new MasterSpecLicenseInfo { LibraryBits = 6, ExpirationDate = end };
			// ClearLicenseBits zeroes the bits but leaves ExpirationDate untouched.
			info.ClearLicenseBits();
			Assert.Equal( 0, info.LibraryBits );
			Assert.Equal( end, info.ExpirationDate );

			var withSections = new MasterSpecLicenseInfoWithSections { LibraryBits = 1, ExpirationDate = end };
			withSections.Sections.Add( "FL Arch", 121 );
			// On the with-sections type it also empties Sections.
			withSections.ClearLicenseBits();
			Assert.Equal( 0, withSections.LibraryBits );
			Assert.Empty( withSections.Sections );
			Assert.Equal( end, withSections.ExpirationDate );
		}

		private EspecsLicenseInfo Especs( string serial )
		{
			return Call( c => c.RegisterEspecsLicense( Request( serial ) ) );
		}

		private MasterSpecLicenseInfo MasterSpec( string serial )
		{
			return Call( c => c.RegisterMasterSpecLicense( Request( serial ) ) );
		}

		private MasterSpecLicenseInfoWithSections WithSections( string serial )
		{
			return Call( c => c.RegisterMasterSpecLicenseWithSections( Request( serial ) ) );
		}

		private T Call<T>( Func<LicenseRegistration.LicensingServiceReference.EspecsLicensingServiceClient, T> operation )
		{
			// A fresh client per call, disposed right after, so no channel state carries from one
			// operation to the next.
			using ( var client = service.NewClient() )
				return operation( client );
		}

		private static LicenseRegistrationRequest Request( string serial )
		{
			return new LicenseRegistrationRequest { CompanyName = "Acme", EmailAddress = "it@acme.example", MacAddress = "00:11:22:33:44:55", SerialNumber = serial };
		}
	}
}
