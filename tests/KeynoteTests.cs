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
	/// Keynote jobs: a master's keynotes and a project's keynotes on data that the tests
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
		public void MasterKeynotesAreBuiltFromTagsAndEachEditIsWrittenAtOnce()
		{
			BaseDocument doc = CreateMaster();
			MasterKeynoteSet set = doc.GetKeynotes();

			// Only licensed sections; the title and the PART 2 tags become selected keynotes, stored.
			Assert.Equal( new[] { Drywall, Painting }, set.GetSections().Select( s => s.Id ).OrderBy( id => id ) );
			Assert.Equal( new[] { "092900.A00 GYPSUM BOARD", "092900.A01 TYPE X GYPSUM BOARD", "092900.B01 ACCESSORY" },
				set.GetKeynotesBySection( Drywall ).Select( k => k.Key + " " + k.Value ) );
			Assert.True( set.GetKeynotesBySection( Drywall ).All( k => k.Selected ) );

			// Add (next modifier), edit, swap, remove, renumber.
			Keynote bead = set.AddNewKeynote( Drywall, "B", -1, "CORNER BEAD", true, -1, set.NewKeynoteOrigin );
			Keynote trim = set.AddNewKeynote( Drywall, "B", 5, "TRIM", true, -1, set.NewKeynoteOrigin );
			Assert.Equal( 2, bead.SuffixModifier );
			Keynote typeX = set.GetKeynote( Drywall, "A", 1 );
			set.ModifyKeynote( Drywall, typeX.Id, "A", 1, "TYPE X PANELS", false, typeX.TagId, typeX.Origin );
			set.SwapKeynotes( set.GetKeynote( Drywall, "B", 1 ), bead );
			set.RemoveKeynote( Drywall, set.GetKeynote( Drywall, "B", 2 ).Id );
			set.NormalizeSuffixModifiers( Drywall, "B" );

			var stored = new MasterKeynoteSet( doc ).GetKeynotesBySection( Drywall ).ToDictionary( k => k.Key, k => k.Value + ( k.Selected ? "" : " (unchecked)" ) );
			Assert.Equal( new[] { "092900.A00", "092900.A01", "092900.B01", "092900.B02" }, stored.Keys.OrderBy( k => k ) );
			Assert.Equal( "TYPE X PANELS (unchecked)", stored["092900.A01"] );
			Assert.Equal( "CORNER BEAD", stored["092900.B01"] );
			Assert.Equal( "TRIM", stored["092900.B02"] );
			Assert.Equal( new[] { Drywall }, set.GetSectionsHavingSelectedKeynotes() );
		}

		[Fact]
		public void CopyAndEditDialogsWriteMasterKeynotesAtOnce()
		{
			BaseDocument doc = CreateMaster();
			using ( var window = new System.Windows.Forms.Form() )
			{
				var view = new KeynotesTreeView { CheckBoxes = true, EnforceHierarchy = true };
				window.Controls.Add( view );
				window.Show();
				view.SetMaster( doc );
				// The copy dialog comes filled in with the keynote's suffix, the next modifier and its value.
				SectionPickerTests.WithDialog<KeynoteNewForm>( () => view.CopyKeynote( view.Keynotes.GetKeynote( Drywall, "A", 1 ) ), form =>
				{
					FormDriver.Get<System.Windows.Forms.CheckBox>( form, "checkBoxKeepOpen" ).Checked = false;
					FormDriver.Get<System.Windows.Forms.Button>( form, "buttonAdd" ).PerformClick();
				} );
				// In the edit dialog a master keynote's key can move to a free one.
				SectionPickerTests.WithDialog<KeynoteEditForm>( () => view.EditKeynote( view.Keynotes.GetKeynote( Drywall, "A", 2 ) ), form =>
				{
					FormDriver.Get<KeynoteEditControl>( form, "keynoteEditControl" ).SuffixModifier = 5;
					FormDriver.Get<System.Windows.Forms.Button>( form, "buttonOK" ).PerformClick();
				} );
			}
			Assert.Equal( "TYPE X GYPSUM BOARD", new MasterKeynoteSet( doc ).GetKeynote( Drywall, "A", 5 ).Value );
			Assert.Null( new MasterKeynoteSet( doc ).GetKeynote( Drywall, "A", 2 ) );
		}

		[Fact]
		public void KeynotesFormShowsAMasterAfterAProjectAndAddsFromATagOnlyWithCreatePermission()
		{
			BaseDocument doc = CreateMaster();
			using ( var host = new System.Windows.Forms.Form() )
			using ( var form = new KeynotesForm( CreateProject( doc ), host.Handle ) )
			{
				form.Show();
				form.SetMaster( doc );
				Assert.Same( doc, FormDriver.Get<KeynotesTreeView>( form, "keynotesTreeView" ).GetMaster() );

				bool enabled = Belmebex.UserPermissions.Permission.PermissionsEnabled;
				int user = Belmebex.UserPermissions.Permission.UserID;
				try
				{
					// A user with no permission rows is refused before the new keynote dialog opens.
					Belmebex.UserPermissions.Permission.PermissionsEnabled = true;
					Belmebex.UserPermissions.Permission.UserID = -1;
					Assert.StartsWith( "You do not have permission to Create Keynotes.",
						Assert.Single( FormDriver.Answer( () => FormDriver.Call( form, "toolStripButtonAddFromTag_Click" ) ) ) );
				}
				finally
				{
					Belmebex.UserPermissions.Permission.PermissionsEnabled = enabled;
					Belmebex.UserPermissions.Permission.UserID = user;
				}
			}
		}

		[Fact]
		public void ProjectKeynotesComeFromTheMasterAndAreStoredAtCheckIn()
		{
			EspecsApplicationSettings.AuthorName = "author-one";
			BaseDocument doc = CreateMaster();
			doc.GetKeynotes().GetKeynotesBySection( Drywall );
			doc.GetKeynotes().GetAnnotations();
			doc.GetKeynotes().AddNewKeynote( Keynote.AnnotationSectionID, "A", -1, "NEW WORK", true, -1, KeynoteOrigin.Master );
			Project project = CreateProject( doc );

			// Loading checks the section out and copies the master's selected keynotes;
			// the selection follows the checklist (ACCESSORIES is not chosen in the project).
			ProjectKeynoteSet set = project.GetKeynotes();
			Assert.Equal( new[] { "A00+", "A01+", "B01-" }, set.GetKeynotesBySection( Drywall ).Select( k => k.Suffix + k.SuffixModifier.ToString( "D2" ) + ( k.Selected ? "+" : "-" ) ) );
			Assert.Equal( "author-one", project.GetSection( Drywall ).GetCheckoutAuthor( SectionCheckoutType.Keynotes ) );
			Assert.Equal( SectionKeynoteStatus.GeneratedUpToDate, project.GetSection( Drywall ).GetKeynoteStatus() );
			Assert.Equal( new[] { "A01 NEW WORK" }, set.GetAnnotations().Select( k => k.Key + " " + k.Value ) );

			// Adds and edits on a project are queued and written at check-in, which also releases the lock.
			// A keynote added and then edited before check-in is still inserted.
			Keynote shaft = set.AddNewKeynote( Drywall, "B", -1, "SHAFT WALL", true, -1, set.NewKeynoteOrigin );
			set.ModifyKeynote( Drywall, shaft.Id, "B", 2, "SHAFT WALL LINER", true, -1, shaft.Origin );
			Keynote accessory = set.GetKeynote( Drywall, "B", 1 );
			set.ModifyKeynote( Drywall, accessory.Id, "B", 1, accessory.Value, true, accessory.TagId, accessory.Origin );
			Assert.DoesNotContain( new ConsoleKeynoteSet( project ).GetKeynotesBySection( Drywall ), k => k.Value == "SHAFT WALL LINER" );
			set.CheckInAllSections();
			Assert.True( string.IsNullOrEmpty( project.GetSection( Drywall ).GetCheckoutAuthor( SectionCheckoutType.Keynotes ) ) );

			// The console view shows the stored selected keynotes, takes no lock and allows no edit.
			ConsoleKeynoteSet console = Projects.GetProject( project.GetId() ).GetConsoleKeynotes();
			Assert.Equal( new[] { "GYPSUM BOARD", "TYPE X GYPSUM BOARD", "ACCESSORY", "SHAFT WALL LINER" }, console.GetKeynotesBySection( Drywall ).Select( k => k.Value ) );
			Assert.Equal( KeynoteOrigin.Project, console.GetKeynote( Drywall, "B", 2 ).Origin );
			Assert.False( console.CanModifyKeynotes( Drywall ) );
			Assert.True( string.IsNullOrEmpty( project.GetSection( Drywall ).GetCheckoutAuthor( SectionCheckoutType.Keynotes ) ) );
		}

		[Fact]
		public void ExpandingTheAnnotationsNodeCopiesTheMastersAnnotationsIntoTheProject()
		{
			EspecsApplicationSettings.AuthorName = "author-one";
			BaseDocument doc = CreateMaster();
			doc.GetKeynotes().GetAnnotations();
			doc.GetKeynotes().AddNewKeynote( Keynote.AnnotationSectionID, "A", -1, "NEW WORK", true, -1, KeynoteOrigin.Master );
			Project project = CreateProject( doc );

			// The ANNOTATIONS node loads as a section does; the project stores the master's annotations.
			var tree = new KeynoteTree( project.GetKeynotes() );
			tree.LoadChildren( tree.GetAnnotationsNode(), true );
			Assert.Equal( new[] { "A", "A01 - NEW WORK" }, tree.GetAnnotationsNode().Children.GetDepthFirstEnumerator().Select( n => n.Text ) );
			( (ProjectKeynoteSet) tree.Keynotes ).CheckInAllSections();
			Assert.Equal( new[] { "NEW WORK" }, new ConsoleKeynoteSet( project ).GetAnnotations().Select( k => k.Value ) );
		}
	}
}
