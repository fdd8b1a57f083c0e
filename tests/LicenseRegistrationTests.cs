/*
 * Drives the registration form's licence handlers from start to finish. Each test fills the form's
 * company, e-mail and serial fields and invokes a private click handler through Click. It then
 * waits for the background worker and checks the messages raised, the status labels and what
 * landed in the Versions table. Licence rows come from the class fixture, which xUnit creates once
 * and shares across the class. Tests of failed registrations take a snapshot of Versions before
 * the attempt and compare it afterwards, which shows that nothing was written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Belmebex.Connectivity.Servers;
using Belmebex.Especs;
using Belmebex.Licensing;
using LicenseRegistration;
using Xunit;
using static Belmebex.Tests.FormDriver;

namespace Belmebex.Tests
{
	/// <summary>
	/// The registration program's licence jobs through LicenseEntryForm's own handlers, its background
	/// task on the in-process licensing service and the spec-server stand-in, with licence rows the tests put in.
	/// </summary>
	[Collection( "SpecServer" )]
	public class LicenseRegistrationTests : IClassFixture<LicensingServiceFixture>
	{
		/// <summary>
		/// Shared by every test in the class, so the serials it hands out stay in interweb until
		/// the fixture's Dispose deletes them.
		/// </summary>
		private readonly LicensingServiceFixture service;

		public LicenseRegistrationTests( LicensingServiceFixture service )
		{
			this.service = service;
		}

		[Fact]
		public void VersionLineComparesTheInstalledAndTheLatestVersion()
		{
			using ( var form = new LicenseEntryForm() )
			{
				Show( form );
				// Without WithVersions the installed and latest versions both read 10.1, so the
				// label reports up to date and the download link stays hidden.
				Assert.Equal( "Your e-SPECS Server is up to date. Installed version: 10.1  Latest version: 10.1", Get<Label>( form, "labelVersionCheck" ).Text );
				Assert.False( Get<LinkLabel>( form, "linkLabelLatestVersion" ).Visible );
			}
			WithVersions( () =>
			{
				using ( var form = new LicenseEntryForm() )
				{
					Show( form );
					// With the version set to "1.0" the installed version prints as 1, lower than
					// 10.1, so the label announces a newer release and the link appears.
					Assert.Equal( "A newer version of e-SPECS is available. Installed version: 1  Latest version: 10.1", Get<Label>( form, "labelVersionCheck" ).Text );
					Assert.True( Get<LinkLabel>( form, "linkLabelLatestVersion" ).Visible );
				}
			}, "1.0" );
		}

		[Fact]
		public void CompanyEmailAndSerialAreCheckedFirst()
		{
			using ( var form = new LicenseEntryForm() )
			{
				// Each call expects exactly one message, so validation stops at the first failing
				// field: a space-only company, then an e-mail without "@", then an empty serial.
				// The last call uses the other handler to show that it asks for its own serial.
				Assert.Equal( new[] { "Please provide your company name." }, Click( form, "S-1", company: " " ) );
				Assert.Equal( new[] { "Please provide a contact e-mail address." }, Click( form, "S-1", email: "it.acme.example" ) );
				Assert.Equal( new[] { "Please provide your e-SPECS license serial number." }, Click( form, "" ) );
				Assert.Equal( new[] { "Please provide your MasterSpec license serial number." }, Click( form, "", "buttonLicenseMasterSpec_Click" ) );
			}
		}

		[Fact]
		public void KnownSerialStoresSeatsAndExpiryOnTheSpecServer()
		{
			DateTime end = DateTime.Today.AddYears( 1 );
			// Active, yearly, seven seats, ending a year from today; the serial is GUID-based, so
			// reruns never meet an old row.
			string serial = service.AddEspecsLicense( true, 7, true, end );
			WithVersions( () =>
			{
				using ( var form = new LicenseEntryForm() )
				{
					var messages = Click( form, serial );
					Assert.Equal( "e-SPECS licensed successfully.", Get<Label>( form, "labelEspecsStatus" ).Text );
					// The trailing empty string shows the message ends with a newline, which Split
					// with StringSplitOptions.None keeps as a last element.
					Assert.Equal( new[] { "Thank you for purchasing e-SPECS!", "Your e-SPECS license allows for up to 7 simultaneous users.",
						"Your e-SPECS license is valid until " + end.ToLongDateString() + ".", "" }, Lines( messages ) );
				}
				// The expiry is stored as text in M-d-yyyy form, so single-digit months and days
				// get no leading zero; seats come from the service, while company and e-mail come
				// from the form fields.
				Assert.Equal( new object[] { end.ToString( "M-d-yyyy" ), 7, "Acme", "it@acme.example" },
					Versions( "SELECT especsexpires, numberAllowed, CompanyName, emailContact FROM Versions" ) );
			} );
		}

		[Fact]
		public void UnknownSerialShowsTheServicesMessageAndStoresNothing()
		{
			// A fresh GUID that no fixture row carries, so the service cannot find it.
			string serial = "T-unknown-" + Guid.NewGuid().ToString( "N" );
			WithVersions( () =>
			{
				object[] before = Versions( "SELECT * FROM Versions" );
				using ( var form = new LicenseEntryForm() )
				{
					// The service's own fault text is shown after the "Could not license." prefix.
					Assert.Equal( new[] { "Could not license. The e-SPECS serial number \"" + serial + "\" was not recognized." },
						Click( form, serial ) );
					Assert.Equal( "Error licensing e-SPECS.", Get<Label>( form, "labelEspecsStatus" ).Text );
				}
				Assert.Equal( before, Versions( "SELECT * FROM Versions" ) );
			} );
		}

		[Fact]
		public void ExpiredLicenceSaysSo()
		{
			// The licence is active and yearly, so only the past end date, three days back, makes
			// it fail.
			DateTime end = DateTime.Today.AddDays( -3 );
			string serial = service.AddEspecsLicense( true, 4, true, end );
			WithVersions( () =>
			{
				using ( var form = new LicenseEntryForm() )
				{
					var messages = Click( form, serial );
					Assert.Equal( "e-SPECS license expired.", Get<Label>( form, "labelEspecsStatus" ).Text );
					Assert.Equal( new[] { "Your e-SPECS license expired on " + end.ToLongDateString() + ".",
						"Please contact sales@vendor.example to renew your e-SPECS license.", "" }, Lines( messages ) );
				}
			} );
		}

		[Fact]
		public void MasterSpecIsRefusedWithoutTheLibraryDatabases()
		{
			// Precondition: no library database is registered yet, so the refusal below comes from
			// the server side and not from the serial.
			Assert.False( DocumentMasterLicense.IsMasterSpecAvalable() );
			// All four bytes 0xFF, which ByteArrayToInt reads as -1 with every bit set, so the
			// serial itself grants everything.
			string serial = service.AddMasterSpecCustomer( new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, false, null );
			WithVersions( () =>
			{
				object[] before = Versions( "SELECT * FROM Versions" );
				using ( var form = new LicenseEntryForm() )
				{
					form.MasterSpecSerialNumberString = serial;
					var messages = Click( form, "", "buttonLicenseMasterSpec_Click" );
					Assert.Equal( "Error licensing MasterSpec.", Get<Label>( form, "labelMasterSpecStatus" ).Text );
					// The message embeds the exception's ToString output, so only its fixed
					// opening is compared.
					Assert.StartsWith( "Could not license. System.InvalidOperationException: Unable to license MasterSpec. " +
						"The MasterSpec document databases were not found on your e-SPECS server.", Assert.Single( messages ) );
				}
				Assert.Equal( before, Versions( "SELECT * FROM Versions" ) );
			} );
		}

		/// <summary>
		/// Joins every BaseDocs section as number=critical, in numeric order, into one
		/// comma-separated string such as "4=0,77=2,99=0,121=1".
		/// </summary>
		private const string Critical = "SELECT GROUP_CONCAT(CONCAT(SectionNumber, '=', critical) ORDER BY SectionNumber) FROM BaseDocs";

		[Fact]
		public void MasterSpecFlagsOrSectionsAreLicensedInTheLibrary()
		{
			// The full-length MasterSpec library (base document 7), its sections in libraries ASC (32) and ASC_S (64).
			string name = "MasterSpec " + Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
			string db = name.Replace( " ", "_" );
			BaseDocuments.Create( name, db, MasterFormat.MF04, "Q1 2024", 7 );
			try
			{
				// Sections 4 and 99 sit in library 64, and 121 and 77 in library 32; section 77
				// starts at 2 and keeps that value in both runs.
				Sql( db, "INSERT INTO BaseDocs (SectionNumber, critical) VALUES (4, 1), (99, 0), (121, 0), (77, 2)" );
				Sql( db, "INSERT INTO DocLibs VALUES (4, 64), (99, 64), (121, 32), (77, 32)" );
				Assert.True( DocumentMasterLicense.IsMasterSpecAvalable() );
				// Only the top bit of the fourth byte is set, which first-byte-least-significant
				// reading makes bit 31, the bit of the library added below.
				string serial = service.AddMasterSpecCustomer( new byte[] { 0, 0, 0, 0x80 }, false, null );
				string tag = Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
				// Random ids in a wide range make clashes with section ids left by other runs
				// unlikely.
				int id = new Random().Next( 1000000, 100000000 );
				// The service turns "0400" into section 4 and "009900" into 99, so from version 10
				// exactly those two sections are licensed.
				service.AddLibrary( 31, "FL", "Arch " + tag, id, "0400", id + 1, "009900" );

				// Below version 10: the licence bits (FullLengthAscBasic) become library flags.
				WithVersions( () =>
				{
					RegisterMasterSpec( serial );
					// The licence grants library 32 but not 64, so 121 becomes 1 and 4 and 99
					// become 0. A non-yearly customer stores "Perpetual", and FLL stores 32.
					Assert.Equal( "4=0,77=2,99=0,121=1", Sql( db, Critical ) );
					Assert.Equal( new object[] { serial, "Perpetual", 32, 0, 0 }, Versions( "SELECT SerialNumber, expires, FLL, SFL, OLL FROM Versions" ) );
				}, "9.0" );
				// From version 10: exactly the library's sections that the service names.
				WithVersions( () =>
				{
					RegisterMasterSpec( serial );
					// The reverse of the earlier run: the named sections 4 and 99 become 1 and 121
					// drops to 0, because the library flags no longer decide.
					Assert.Equal( "4=1,77=2,99=1,121=0", Sql( db, Critical ) );
				}, "10.0" );
			}
			finally
			{
				// Runs even when an assertion fails: removes the document type row and the library
				// database, then refreshes the base-document cache so later tests see no library.
				Sql( "ESPECS_SYSTEM", "DELETE FROM DocTypes WHERE DocType = 7" );
				Sql( "master", "DROP DATABASE IF EXISTS [" + db + "]" );
				BaseDocuments.ReCacheBaseDocuments();
			}
		}

		/// <summary>
		/// The handler reads MasterSpecSerialNumberString, so Click is given an empty serial for
		/// the other licence; a non-yearly customer yields the non-expiring line.
		/// </summary>
		private static void RegisterMasterSpec( string serial )
		{
			using ( var form = new LicenseEntryForm() )
			{
				form.MasterSpecSerialNumberString = serial;
				var messages = Click( form, "", "buttonLicenseMasterSpec_Click" );
				Assert.Equal( "MasterSpec licensed successfully.", Get<Label>( form, "labelMasterSpecStatus" ).Text );
				Assert.Equal( new[] { "Thank you for purchasing MasterSpec!", "Your MasterSpec license is non-expiring.", "" }, Lines( messages ) );
			}
		}

		private static string Sql( string database, string sql )
		{
			// Convert.ToString maps a null or DBNull result to an empty string, so empty query
			// results compare as "".
			return Convert.ToString( SpecServerFixture.Scalar( database, sql ) );
		}

		/// <summary>Fills in the tab, clicks, waits for the background work; returns the messages shown.</summary>
		private static List<string> Click( LicenseEntryForm form, string especsSerial, string handler = "buttonLicenseEspecs_Click", string company = "Acme", string email = "it@acme.example" )
		{
			// All three fields are set on every call, so values from an earlier call on the same
			// form never carry over.
			form.CompanyNameString = company;
			form.CompanyEmailString = email;
			form.EspecsSerialNumberString = especsSerial;
			// Both worker names are passed whichever handler runs, so the wait covers either
			// registration.
			return Answer( () => InMessageLoop( () => Call( form, handler ), form, "backgroundWorkerRegisterEspecs", "backgroundWorkerRegisterMasterSpec" ) );
		}

		private static string[] Lines( List<string> messages )
		{
			// Assert.Single fails unless exactly one message was shown.
			return Assert.Single( messages ).Split( new[] { Environment.NewLine }, StringSplitOptions.None );
		}
	}
}
