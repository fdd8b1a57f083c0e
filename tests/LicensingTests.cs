using System;
using Belmebex.AccessControl;
using Belmebex.Especs;
using Belmebex.Licensing;
using Belmebex.Licensing.Dalc;
using Xunit;
using static Belmebex.Tests.FormDriver;

namespace Belmebex.Tests
{
	/// <summary>
	/// The library's licence jobs on the spec server: seats at sign-in, the registration writers and
	/// readers. The MasterSpec jobs run through the registration program's task in
	/// LicenseRegistrationTests.
	/// </summary>
	[Collection( "SpecServer" )]
	public class LicensingTests
	{
		[Fact]
		public void SeatLimitIsKeptAtSignIn()
		{
			var first = new EspecsLicense( new EspecsUser( "seat-" + Guid.NewGuid().ToString( "N" ) ) );
			var second = new EspecsLicense( new EspecsUser( "seat-" + Guid.NewGuid().ToString( "N" ) ) );
			WithVersions( () =>
			{
				int taken = LicensingDalc.GetCurrentLoggedinCount();
				Versions( "UPDATE Versions SET numberAllowed = @p0", taken + 1 );
				try
				{
					Assert.Equal( LoginError.None, first.Login() );
					Assert.True( first.IsLoggedin );
					Assert.Equal( taken + 1, first.LoginIndex );

					// The seats are all taken: another user is refused, the one signed in keeps the seat.
					Assert.Equal( LoginError.MaxLicensesExeeded, second.Login() );
					Assert.False( second.IsLoggedin );
					Assert.Equal( -1, second.LoginIndex );
					Assert.Equal( LoginError.None, first.Login() );
					Assert.Equal( taken + 1, LicensingDalc.GetCurrentLoggedinCount() );

					first.Logout();
					Assert.False( first.IsLoggedin );
					Assert.Equal( LoginError.None, second.Login() );
				}
				finally
				{
					first.Logout();
					second.Logout();
				}
			} );
		}

		[Fact]
		public void RegistrationIsStoredAndReadBack()
		{
			DateTime msEnd = new DateTime( 2031, 3, 7 );
			var flags = new MasterSpecLicenseFlagDictionary
			{
				{ MasterSpecLicenseGroup.FullLength, MasterSpecContentLibraryFlags.ASC | MasterSpecContentLibraryFlags.ME_S },
				{ MasterSpecLicenseGroup.ShortForm, MasterSpecContentLibraryFlags.None },
				{ MasterSpecLicenseGroup.Outline, MasterSpecContentLibraryFlags.SCL }
			};
			WithVersions( () =>
			{
				EspecsLicense.SetRegistrationData( "AB12-9999", msEnd, "Acme", "it@acme.example", flags, null, 12 );

				var license = new EspecsLicense( new EspecsUser( "reader" ) );
				Assert.Equal( "AB12-9999", license.SerialNumber );
				Assert.Equal( "AB12", license.SiteCode );
				Assert.Equal( "10.1", license.AppVersion );
				Assert.Equal( new object[] { "Acme", "it@acme.example", 12 },
					new object[] { LicensingDalc.GetCompanyName(), LicensingDalc.GetCompanyEmail(), LicensingDalc.GetAvailableLicenses() } );
				Assert.Equal( msEnd, LicensingDalc.MasterSpecExpirationDate() );
				Assert.Equal( new object[] { "Perpetual", "3-7-2031", (int) flags[MasterSpecLicenseGroup.FullLength], 0, (int) MasterSpecContentLibraryFlags.SCL },
					Versions( "SELECT especsexpires, expires, FLL, SFL, OLL FROM Versions" ) );

				// "Perpetual" reads as a hundred years from today; a blank or unreadable expiry as now.
				Assert.Equal( DateTime.Today.AddYears( 100 ), LicensingDalc.EspecsExpirationDate() );
				foreach ( string text in new[] { "", "never" } )
				{
					Versions( "UPDATE Versions SET especsexpires = @p0", text );
					Assert.InRange( LicensingDalc.EspecsExpirationDate(), DateTime.Now.AddMinutes( -1 ), DateTime.Now );
				}

				// The licence registration alone leaves the MasterSpec serial and flags as they are.
				EspecsLicense.SetEspecsRegistrationData( "Other", "a@b.example", new DateTime( 2030, 12, 24 ), 3 );
				Assert.Equal( new object[] { "12-24-2030", 3, "Other", "AB12-9999", (int) flags[MasterSpecLicenseGroup.FullLength] },
					Versions( "SELECT especsexpires, numberAllowed, CompanyName, SerialNumber, FLL FROM Versions" ) );
				Assert.Equal( new DateTime( 2030, 12, 24 ), LicensingDalc.EspecsExpirationDate() );
			} );
		}
	}
}
