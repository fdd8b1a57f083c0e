/*
 * Exercises base documents (masters) against the shared server. CreateMaster makes a uniquely
 * named custom master with divisions 1, 2, 3 and 9, and AddSection gives a master a section with
 * content and tags. The facts check listing and lookup after cache clears, refusal of taken names
 * and ids, per-format default divisions, stored settings, and version and id rules. Through the
 * xUnit collection attribute, this class runs one test at a time with every class marked
 * "SpecServer", since they share one server's state.
 */
using System;
using System.IO;
using System.Linq;
using Belmebex.Especs;
using Belmebex.ErrorHandling;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// Base documents (masters): create, look up, settings, default divisions.
	/// </summary>
	[Collection( "SpecServer" )]
	public class BaseDocumentTests
	{
		/// <summary>
		/// Creates a custom master as the host does (next custom id, name checked by NewMasterStepPanel's
		/// rules) and gives it divisions 1 to 3 and 9.
		/// </summary>
		public static BaseDocument CreateMaster( string prefix = "Master" )
		{
			// The "N" format gives 32 hex digits without hyphens, and the first eight make names
			// such as "Master 3f2a9c1b". A later run can then create masters without hitting the
			// "already exists" rule.
			string name = prefix + " " + Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
			// Checking the name rule first makes a bad prefix fail here rather than inside Create.
			Assert.True( BaseDocument.IsValidBaseDocumentName( name ) );
			int id = BaseDocuments.GetNextCustomBaseDocumentId();
			// The second argument is the name with spaces turned to underscores, so "Master
			// 3f2a9c1b" gives "Master_3f2a9c1b". The lookup test reads format MF04 and version "Q1
			// 2024" back.
			BaseDocument doc = BaseDocuments.Create( name, name.Replace( " ", "_" ), MasterFormat.MF04, "Q1 2024", id );
			var divisions = new DivisionCollection();
			foreach ( int div in new[] { 1, 2, 3, 9 } )
				divisions.Add( new BaseDocumentDivision( div, "Division " + div, doc ) );
			// The divisions are assigned, stored, then refreshed. After a cache clear, the lookup
			// test expects exactly ids 1, 2, 3, 9 in that order.
			doc.Divisions = divisions;
			doc.StoreDivisions();
			doc.RefreshDivisions();
			return doc;
		}

		/// <summary>
		/// Adds a section to the master with content, two tags, content-library flags and the given
		/// licence status, as a master editor stores it.
		/// </summary>
		public static BaseDocumentSection AddSection( BaseDocument doc, string number, string title, SectionLicenseStatus status )
		{
			// The display number yields the section id, and its first two characters, parsed as an
			// int, are the constructor's first argument, so "1000" gives 10.
			long id = Section.GetSectionIdFromDisplayNumber( number );
			var section = new BaseDocumentSection( int.Parse( number.Substring( 0, 2 ) ), id, title, "1", "0", doc );
			section.SetContent( @"{\rtf1 " + title + "}" );
			var tags = new TagCollection( section );
			// Tag 5 is a Title tag with parent 0, and tag 6 is an Exclusive tag with parent 5, so
			// the section carries a two-level tag tree.
			tags.Add( new BaseDocumentTag( tags, 5, 0, TagType.Title, 0, "Product " + number, "PRODUCT " + number, string.Empty ) );
			tags.Add( new BaseDocumentTag( tags, 6, 5, TagType.Exclusive, 1, "Option", "OPTION", "note" ) );
			section.SetTags( tags );
			section.SetMasterSpecContentLibraryFlags( MasterSpecContentLibraryFlags.ASC | MasterSpecContentLibraryFlags.INT );
			section.LicenseStatus = status;
			section.NextTagId = 5;
			section.StyleFlag = BaseDocumentSection.StyleFlagValue_EnableAutoFormatting;
			section.OriginBaseDocumentId = doc.Id;
			section.SectionFormatVersion = 1;
			doc.AddSection( section );
			return section;
		}

		[Fact]
		public void CreatedMasterIsListedAndLookedUp()
		{
			BaseDocument doc = CreateMaster();

			// The cache is cleared before the existence checks and the lookup. The name check
			// passes the upper-cased name, so it expects names to match regardless of case.
			BaseDocuments.ClearBaseDocumentCache();
			Assert.True( BaseDocuments.DoesBaseDocumentExist( doc.Id ) );
			Assert.True( BaseDocuments.DoesBaseDocumentExist( doc.GetName().ToUpperInvariant() ) );
			BaseDocument found = BaseDocuments.GetBaseDocument( doc.Id );
			Assert.Equal( doc.GetName(), found.GetName() );
			Assert.Equal( MasterFormat.MF04, found.GetFormat() );
			Assert.Equal( "Q1 2024", found.GetVersion() );
			Assert.Equal( "10.1", found.GetSchema() );
			Assert.True( found.IsAccessible() );
			Assert.Equal( BaseDocumentType.Custom, found.Type );
			Assert.Equal( new[] { 1, 2, 3, 9 }, found.GetDivisions().Select( d => d.Id ) );

			// The task's collection is read right after Start, so the test relies on Start having
			// finished loading.
			var task = new LoadBaseDocumentsTask();
			task.Start();
			Assert.True( task.BaseDocuments.ContainsBaseDocument( doc.Id ) );
		}

		[Fact]
		public void CreateRefusesTakenNamesAndIds()
		{
			BaseDocument doc = CreateMaster();
			string invalid = null;
			// ValidateInput reports why it failed through the ref string. A name held by an
			// existing master must fail with text containing "already exists".
			var panel = new NewMasterStepPanel { Text = doc.GetName() };
			Assert.False( panel.ValidateInput( ref invalid ) );
			Assert.Contains( "already exists", invalid );
			// A name starting with a hyphen is refused as well; its message is not checked.
			panel.Text = "-bad name";
			Assert.False( panel.ValidateInput( ref invalid ) );
			panel.Text = "Fresh " + Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
			Assert.True( panel.ValidateInput( ref invalid ) );

			// Create itself throws ArgumentException, once for a taken name with a fresh second
			// argument and once for a taken id with a fresh name. Each call therefore tests a
			// single clash.
			Assert.Throws<ArgumentException>( () => BaseDocuments.Create( doc.GetName(), "x" + Guid.NewGuid().ToString( "N" ), MasterFormat.MF04, "Q1 2024", BaseDocuments.GetNextCustomBaseDocumentId() ) );
			Assert.Throws<ArgumentException>( () => BaseDocuments.Create( panel.Text, "x" + Guid.NewGuid().ToString( "N" ), MasterFormat.MF04, "Q1 2024", doc.Id ) );
			Assert.True( BaseDocuments.GetNextCustomBaseDocumentId() > doc.Id );
			// Ufgs ids are expected in 800 to 899, and id 799, just below that range, must raise
			// BaseDocumentNotFoundException.
			int ufgs = BaseDocuments.GetNextUfgsBaseDocumentId();
			Assert.InRange( ufgs, 800, 899 );
			Assert.Throws<BaseDocumentNotFoundException>( () => BaseDocuments.GetBaseDocument( 799 ) );
		}

		[Fact]
		public void DefaultDivisionsAreReplacedAndAddedPerFormat()
		{
			// The MF95 defaults are saved and put back in finally. Other tests sharing the server
			// would otherwise see the changed list.
			DivisionCollection saved = BaseDocuments.GetDefaultDivisions( MasterFormat.MF95 );
			try
			{
				var divisions = new DivisionCollection();
				divisions.Add( new Division( 1, "General Requirements", MasterFormat.MF95 ) );
				// Division 2 is built as MF04 but set into the MF95 list. The read-back expects
				// every entry to report MF95, so the target format wins.
				divisions.Add( new Division( 2, "Site Construction", MasterFormat.MF04 ) );
				BaseDocuments.SetDefaultDivisions( divisions, MasterFormat.MF95 );
				// AddDefaultDivision takes no format argument, and division 3 is expected to land
				// in the MF95 list it was built for.
				BaseDocuments.AddDefaultDivision( new Division( 3, "Concrete", MasterFormat.MF95 ) );

				DivisionCollection read = BaseDocuments.GetDefaultDivisions( MasterFormat.MF95 );
				Assert.Equal( new[] { 1, 2, 3 }, read.Select( d => d.Id ) );
				Assert.All( read, d => Assert.Equal( MasterFormat.MF95, d.MasterFormat ) );
				Assert.Throws<ArgumentException>( () => BaseDocuments.GetDefaultDivisions( MasterFormat.Unknown ) );
			}
			finally
			{
				BaseDocuments.SetDefaultDivisions( saved, MasterFormat.MF95 );
			}
		}

		[Fact]
		public void MasterSettingsAreStored()
		{
			BaseDocument doc = CreateMaster();
			// Each change is followed by its own Store call. The master is then fetched again
			// after ReCacheBaseDocuments to compare the stored values.
			doc.Name = doc.GetName() + " Renamed";
			doc.StoreName();
			doc.Rank = 7;
			doc.StoreRank();
			doc.Version = "Q2 2024 R1";
			doc.StoreVersion();
			StyleSheet sheet = StyleSheet.GetStyleSheets().First( s => s.Name == StyleSheet.DefaultStyleSheetName );
			doc.StyleSheet = sheet;
			doc.StoreStyleSheetID();
			var tagDefs = new ProjectLevelTagDefinitionCollection();
			var def = new ProjectLevelTagDefinition( "Building" );
			def.TagValues.Add( "SCHOOL" );
			def.TagValues.Add( "HOSPITAL" );
			tagDefs.Add( def );
			doc.ProjectLevelTagDefinitions = tagDefs;
			doc.StoreProjectLevelTagDefinitions();

			BaseDocuments.ReCacheBaseDocuments();
			BaseDocument read = BaseDocuments.GetBaseDocument( doc.Id );
			Assert.Equal( doc.Name, read.GetName() );
			Assert.Equal( 7, read.GetRank() );
			Assert.Equal( "Q2 2024 R1", read.GetVersion() );
			Assert.Equal( sheet.Id, read.GetStyleSheet().Id );
			ProjectLevelTagDefinition readDef = read.GetProjectLevelTagDefinitions()["Building"];
			// The values were added SCHOOL then HOSPITAL but are expected back sorted as HOSPITAL,
			// SCHOOL.
			Assert.Equal( new[] { "HOSPITAL", "SCHOOL" }, readDef.TagValues.Cast<string>() );
		}

		[Fact]
		public void VersionsCompareByQuarterYearAndRevision()
		{
			// Versions order by year, then quarter, then revision. Q1 2006 outranks Q4 2005, R12
			// outranks R2 (revisions compare as numbers, not text), and a version without a
			// revision ranks below R1 of the same quarter.
			Assert.True( BaseDocument.CompareVersions( "Q1 2005", "Q2 2005" ) < 0 );
			Assert.True( BaseDocument.CompareVersions( "Q1 2006", "Q4 2005" ) > 0 );
			Assert.True( BaseDocument.CompareVersions( "Q1 2005 R2", "Q1 2005 R1" ) > 0 );
			Assert.True( BaseDocument.CompareVersions( "Q1 2005 R12", "Q1 2005 R2" ) > 0 );
			Assert.True( BaseDocument.CompareVersions( "Q1 2005", "Q1 2005 R1" ) < 0 );
			Assert.Equal( 0, BaseDocument.CompareVersions( "Q3 2011", "Q3 2011" ) );
			// Q3 maps to 1 July, the quarter's first day, and the trailing "(R2) draft" is
			// ignored.
			Assert.Equal( new DateTime( 2011, 7, 1 ), BaseDocument.GetDateFromVersion( "Q3 2011 (R2) draft" ) );
			Assert.False( BaseDocument.IsValidBaseDocumentName( "Trailing " ) );
			// The type follows the id range: 850 lies in the 800 to 899 Ufgs range checked above.
			Assert.Equal( BaseDocumentType.Ufgs, BaseDocument.GetBaseDocumentTypeFromId( 850 ) );
			Assert.Equal( BaseDocumentType.MasterSpec, BaseDocument.GetBaseDocumentTypeFromId( 7 ) );
			Assert.True( BaseDocument.IsBpmBaseDocumentId( 500 ) );
		}
	}
}
