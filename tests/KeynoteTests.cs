using System;
using System.IO;
using System.Linq;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.Integration.Keynotes;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// Keynote jobs (area 6): a master's keynotes and a project's keynotes on data that the tests
	/// create through the library's own classes.
	/// </summary>
	[Collection( "SpecServer" )]
	public class KeynoteTests
	{
		internal const long Drywall = 92900, Painting = 99100, Unlicensed = 99200;

		/// <summary>
		/// A master with division 09 and three sections: 09 29 00 with a PART 2 tag tree, 09 91 00 without
		/// tags (both licensed) and 09 92 00 (unlicensed).
		/// </summary>
		internal static BaseDocument CreateMaster()
		{
			string suffix = Guid.NewGuid().ToString( "N" ).Substring( 0, 10 );
			BaseDocument doc = BaseDocuments.Create( "Keynote Master " + suffix, "kn_" + suffix, MasterFormat.MF04, "Q1 2026",
				BaseDocuments.GetNextCustomBaseDocumentId() );
			doc.GetDivisions().Add( new BaseDocumentDivision( 9, "FINISHES", doc ) );
			doc.StoreDivisions();

			var drywall = NewSection( doc, Drywall, "09 29 00 - GYPSUM BOARD", MasterSpecContentLibraryFlags.ASC );
			var tags = new TagCollection( drywall );
			tags.Add( new BaseDocumentTag( tags, 10, 0, TagType.Title, 1, "PART 2 - PRODUCTS", "", "" ) );
			tags.Add( new BaseDocumentTag( tags, 11, 10, TagType.Title, 1, "GYPSUM BOARD", "", "" ) );
			tags.Add( new BaseDocumentTag( tags, 12, 11, TagType.None, 1, "Type X Gypsum Board", "", "" ) );
			tags.Add( new BaseDocumentTag( tags, 13, 10, TagType.Title, 2, "ACCESSORIES", "", "" ) );
			drywall.SetTags( tags );
			doc.AddSection( drywall );
			doc.AddSection( NewSection( doc, Painting, "09 91 00 - PAINTING", MasterSpecContentLibraryFlags.ASC ) );
			doc.AddSection( NewSection( doc, Unlicensed, "09 92 00 - COATINGS", MasterSpecContentLibraryFlags.ASC_S ) );
			return doc;
		}

		private static BaseDocumentSection NewSection( BaseDocument doc, long id, string title, MasterSpecContentLibraryFlags libs )
		{
			var section = new BaseDocumentSection( 9, id, title, "", "", doc );
			section.SetMasterSpecContentLibraryFlags( libs );
			section.SetLicenseStatus( MasterSpecContentLibraryFlags.ASC );
			section.OriginBaseDocumentId = doc.Id;
			section.SectionFormatVersion = 1;
			return section;
		}

		/// <summary>
		/// A project on the master with its two licensed sections; in 09 29 00 only the tags of the gypsum
		/// board branch are chosen.
		/// </summary>
		internal static Project CreateProject( BaseDocument doc )
		{
			string name = "Keynote Project " + Guid.NewGuid().ToString( "N" ).Substring( 0, 10 );
			Project project = Projects.CreateProject( name, "K-1", "Keynote Client", doc.Id, new ProjectParameters() );
			project.InsertSectionFromBaseDocument( Drywall, doc, null, new[] { 10, 11, 12 } );
			project.InsertSectionFromBaseDocument( Painting, doc );
			return project;
		}

		[Fact]
		public void MasterKeynotesAreBuiltFromTagsStoredAndEdited()
		{
			BaseDocument doc = CreateMaster();
			MasterKeynoteSet set = doc.GetKeynotes();

			// K1: only licensed sections; keynotes are built from the tags and stored.
			Assert.Equal( new[] { Drywall, Painting }, set.GetSections().Select( s => s.Id ).OrderBy( id => id ) );
			var built = set.GetKeynotesBySection( Drywall ).ToList();
			Assert.Equal( new[] { "092900A00", "092900A01", "092900A02", "092900B01" }, built.Select( k => k.Key ) );
			Assert.True( built.All( k => k.Selected ) );

			// K2, K4: add and edit are written at once.
			Keynote added = set.AddNewKeynote( Drywall, "B", -1, "CORNER BEAD", true, -1, set.NewKeynoteOrigin );
			Assert.Equal( 2, added.SuffixModifier );
			Keynote first = set.GetKeynote( Drywall, "A", 1 );
			set.ModifyKeynote( Drywall, first.Id, "A", 1, "GYPSUM BOARD PANELS", false, first.TagId, first.Origin );

			var reloaded = new MasterKeynoteSet( doc );
			var keys = reloaded.GetKeynotesBySection( Drywall ).ToDictionary( k => k.Key );
			Assert.Equal( "CORNER BEAD", keys["092900B02"].Value );
			Assert.Equal( "GYPSUM BOARD PANELS", keys["092900A01"].Value );
			Assert.False( keys["092900A01"].Selected );
			Assert.Contains( Drywall, reloaded.GetSectionsHavingSelectedKeynotes() );
		}

		[Fact]
		public void ProjectKeynotesComeFromTheMasterAndAreStoredAtCheckIn()
		{
			EspecsApplicationSettings.AuthorName = "author-one";
			BaseDocument doc = CreateMaster();
			Project project = CreateProject( doc );

			ProjectKeynoteSet set = project.GetKeynotes();
			var keynotes = set.GetKeynotesBySection( Drywall ).ToList();
			Assert.NotEmpty( keynotes );
			Assert.Equal( "author-one", project.GetSection( Drywall ).GetCheckoutAuthor( SectionCheckoutType.Keynotes ) );

			set.AddNewKeynote( Drywall, "B", -1, "SHAFT WALL", true, -1, set.NewKeynoteOrigin );
			set.CheckInAllSections();
			Assert.Equal( string.Empty, project.GetSection( Drywall ).GetCheckoutAuthor( SectionCheckoutType.Keynotes ) ?? string.Empty );

			var again = Projects.GetProject( project.GetId() ).GetKeynotes();
			Assert.Contains( again.GetKeynotesBySection( Drywall ), k => k.Value == "SHAFT WALL" && k.Origin == KeynoteOrigin.Project );
			again.CheckInAllSections();
		}
	}
}
