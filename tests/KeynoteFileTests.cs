using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.Integration.Keynotes;
using Xunit;
using static Belmebex.Tests.KeynoteTests;

namespace Belmebex.Tests
{
	/// <summary>
	/// Keynote jobs that read or write files (export, import, the CAD keynote text file) and the
	/// section-wide jobs (regenerate, copy and replace), with the checkout rule they rest on; settings and find.
	/// </summary>
	[Collection( "SpecServer" )]
	public class KeynoteFileTests : IDisposable
	{
		private readonly string folder = Path.Combine( Path.GetTempPath(), "keynotes-" + Guid.NewGuid().ToString( "N" ) );

		public KeynoteFileTests()
		{
			Directory.CreateDirectory( folder );
			EspecsApplicationSettings.AuthorName = "author-one";
		}

		public void Dispose()
		{
			Directory.Delete( folder, true );
		}

		/// <summary>
		/// What the window's Export does after its file dialog: once the window's own loads are done, all
		/// nodes of the tree view are loaded in the background, then the exporter gets the view's tree,
		/// checked as the view checks it.
		/// </summary>
		private static string Export( BaseDocument doc, string path, KeynoteExportOptions options = null, Action<KeynotesTreeView> then = null )
		{
			options = options ?? new KeynoteExportOptions { IncludeSectionInValue = false };
			options.ExportFilePath = path;
			using ( var window = new Form() )
			{
				// Set up as the keynotes window sets up its tree view.
				var view = new KeynotesTreeView { CheckBoxes = true, EnforceHierarchy = true, CascadeKeys = Keys.Shift,
					Filter = new KeynoteTreeNodeFilter { ShowAllSections = true, ShowMasterKeynotes = true, ShowUncheckedKeynotes = true } };
				window.Controls.Add( view );
				window.Show();
				view.SetMaster( doc );
				PumpUntil( () => !view.KeynoteTree.AreChildrenLoading );
				bool done = false;
				view.AfterLoadChildren += ( s, e ) =>
				{
					new KeynoteExporter( view.KeynoteTree, options ).Export();
					done = true;
				};
				view.KeynoteTree.LoadAllNodesAsync();
				PumpUntil( () => done );
				then?.Invoke( view );
			}
			return File.ReadAllText( path );
		}

		private static void PumpUntil( Func<bool> condition )
		{
			for ( int i = 0; i < 1000 && !condition(); i++ )
			{
				Application.DoEvents();
				Thread.Sleep( 20 );
			}
			Assert.True( condition() );
		}

		/// <summary>
		/// Imports as the window does once its dialog is closed; the import runs in the background.
		/// </summary>
		private static void Import( KeynoteSet target, KeynoteSet source, ImportMode mode )
		{
			bool done = false;
			KeynoteSet.ImportKeynotesCompletedEventHandler handler = ( s, e ) => done = true;
			target.AfterImportKeynotes += handler;
			target.Import( source, mode );
			PumpUntil( () => done );
			target.AfterImportKeynotes -= handler;
		}

		[Fact]
		public void CheckedKeynotesExportToTextAndKeynoteFilesThatImportBack()
		{
			BaseDocument doc = CreateMaster();
			MasterKeynoteSet master = doc.GetKeynotes();
			master.GetKeynotesBySection( Drywall );
			master.ModifyKeynote( Drywall, master.GetKeynote( Drywall, "B", 1 ).Id, "B", 1, "ACCESSORY", false, 13, KeynoteOrigin.Master );

			// Only checked keynotes, text columns key/value/parent; XML keeps the tag ids.
			string text = Export( doc, Path.Combine( folder, "master.txt" ) );
			Assert.Equal( "09\tFINISHES\n092900\tSECTION 092900 - GYPSUM BOARD\t09\n092900.A00\tGYPSUM BOARD\t092900\n092900.A01\tTYPE X GYPSUM BOARD\t092900\n" +
				"099100\tSECTION 099100 - PAINTING\t09\n099100.A00\tPAINTING\t099100\n", text.Replace( "\r", "" ) );
			string ekn = Path.Combine( folder, "master.ekn" );
			Assert.Contains( "<Keynote Key=\"092900.A01\" Value=\"TYPE X GYPSUM BOARD\" TagID=\"12\" />", Export( doc, ekn ) );

			// A keynote file read back, then imported into a project: Replace keeps the keys, Append
			// adds after the last modifier; values already present are skipped either way.
			FileKeynoteSet file = FileKeynoteSet.LoadFromFile( ekn );
			Assert.Equal( new[] { Drywall, Painting }, file.GetSectionsHavingSelectedKeynotes() );
			Project project = CreateProject( doc );
			ProjectKeynoteSet set = project.GetKeynotes();
			set.RemoveKeynotes( Drywall );
			set.AddNewKeynote( Drywall, "A", -1, "PAINTED GYPSUM BOARD", true, -1, KeynoteOrigin.Project );
			Import( set, file, ImportMode.Add );
			Assert.Equal( new[] { "A01 PAINTED GYPSUM BOARD", "A02 GYPSUM BOARD", "A03 TYPE X GYPSUM BOARD" },
				set.GetKeynotesBySection( Drywall ).Select( k => k.Suffix + k.SuffixModifier.ToString( "D2" ) + " " + k.Value ) );
			Import( set, FileKeynoteSet.LoadFromFile( Path.Combine( folder, "master.txt" ) ), ImportMode.Replace );
			Assert.Equal( new[] { "A00 GYPSUM BOARD", "A01 TYPE X GYPSUM BOARD" },
				set.GetKeynotesBySection( Drywall ).Select( k => k.Suffix + k.SuffixModifier.ToString( "D2" ) + " " + k.Value ) );
			set.CheckInAllSections();
			Assert.Equal( 2, new ConsoleKeynoteSet( project ).GetKeynotesBySection( Drywall ).Count() );
		}

		[Fact]
		public void AnotherAuthorsCheckoutMakesASectionReadOnlyAndImportSkipsIt()
		{
			BaseDocument doc = CreateMaster();
			Project project = CreateProject( doc );
			Assert.True( project.TryCheckoutSection( Drywall, SectionCheckoutType.Keynotes, "author-two" ).Success );
			Assert.True( project.TryCheckoutSection( Painting, SectionCheckoutType.Content, "author-two" ).Success );

			ProjectKeynoteSet set = project.GetKeynotes();
			Assert.NotEmpty( set.GetKeynotesBySection( Drywall ) );
			string message;
			Assert.False( set.CanModifyKeynotes( Drywall, out message ) );
			Assert.Equal( "Cannot modify keynotes for 09 29 00 - GYPSUM BOARD. The section is already checked out to author [author-two].", message );
			Assert.True( set.CanModifyKeynotes( Painting ) );

			var source = FileKeynoteSet.LoadFromFile( WriteText( "import.txt", "09\tFINISHES", "092900\tGYPSUM BOARD\t09", "092900.C01\tSOUND SEALANT\t092900",
				"099100\tPAINTING\t09", "099100.B01\tPRIMER\t099100" ) );
			Import( set, source, ImportMode.Add );
			Assert.DoesNotContain( set.GetKeynotesBySection( Drywall ), k => k.Value == "SOUND SEALANT" );
			Assert.Contains( set.GetKeynotesBySection( Painting ), k => k.Key == "099100.B01" && k.Value == "PRIMER" );

			// Check-in leaves the other author's lock alone.
			set.CheckInAllSections();
			Assert.Equal( "author-two", project.GetSection( Drywall ).GetCheckoutAuthor( SectionCheckoutType.Keynotes ) );
		}

		private string WriteText( string name, params string[] lines )
		{
			string path = Path.Combine( folder, name );
			File.WriteAllLines( path, lines );
			return path;
		}

		[Fact]
		public void SettingsPutTheSectionIntoExportedValuesAndFindSelectsTheMatch()
		{
			BaseDocument doc = CreateMaster();
			// The window hands its Settings to the settings dialog, then to the exporter.
			var options = new KeynoteExportOptions();
			try
			{
				using ( var form = new KeynoteSettingsForm( options, false ) )
				{
					form.Show();
					FormDriver.Get<CheckBox>( form, "checkBoxIncludeSectionNumber" ).Checked = true;
					FormDriver.Get<Button>( form, "buttonOK" ).PerformClick();
				}
				string text = Export( doc, Path.Combine( folder, "settings.txt" ), options, view =>
				{
					// Find selects the next node holding the text (any case), wrapping around.
					Assert.Contains( "TYPE X GYPSUM BOARD", view.Find( "type x", Belmebex.Base.Controls.FindOccurrence.Next ).Text );
					Assert.Same( view.SelectedNode, view.Find( "type x", Belmebex.Base.Controls.FindOccurrence.Previous ) );
					Assert.Null( view.Find( "no such keynote", Belmebex.Base.Controls.FindOccurrence.Next ) );
				} );
				Assert.Contains( "092900.A01\t092900 - TYPE X GYPSUM BOARD\t092900\n", text.Replace( "\r", "" ) );
			}
			finally
			{
				options.IncludeSectionInValue = false;
				options.Save();
			}
		}

		[Fact]
		public void CheckInRewritesTheSectionInTheKeynoteTextFile()
		{
			BaseDocument doc = CreateMaster();
			Project project = CreateProject( doc );
			string path = WriteText( "project.txt", "05\tMETALS", "055000\tSECTION 055000 - METAL FABRICATIONS\t05", "055000.A01\tSTEEL LINTEL\t055000" );

			// With the project's keynote file set to sync on check-in, only the changed section is rewritten.
			ProjectKeynoteSet set = project.GetKeynotes();
			set.KeynoteFileName = path;
			set.UpdateKeynoteFileOnCheckIn = true;
			set.KeynoteFileSyncError += ( s, e ) => { throw new Exception( "keynote file", e.Exception ); };
			set.GetKeynotesBySection( Drywall );
			set.AddNewKeynote( Drywall, "A", -1, "ACOUSTIC INSULATION", true, -1, KeynoteOrigin.Project );
			set.GetKeynotesBySection( Painting );
			set.CheckInAllSections();
			Assert.Equal( new[] { "05\tMETALS", "055000\tSECTION 055000 - METAL FABRICATIONS\t05", "055000.A01\tSTEEL LINTEL\t055000",
				"09\tFINISHES", "092900\tSECTION 092900 - GYPSUM BOARD\t09", "092900.A00\tGYPSUM BOARD\t092900",
				"092900.A01\tTYPE X GYPSUM BOARD\t092900", "092900.A02\tACOUSTIC INSULATION\t092900" }, File.ReadAllLines( path ) );

			// Writing the whole set replaces the file's contents with every section's selected keynotes.
			using ( KeynoteTextFile file = KeynoteTextFile.Open( path, true, SectionNumberSpacing.None ) )
			{
				file.SetKeynotes( Projects.GetProject( project.GetId() ).GetConsoleKeynotes() );
			}
			Assert.Equal( new[] { "09\tFINISHES", "092900\tSECTION 092900 - GYPSUM BOARD\t09", "092900.A00\tGYPSUM BOARD\t092900",
				"092900.A01\tTYPE X GYPSUM BOARD\t092900", "092900.A02\tACOUSTIC INSULATION\t092900",
				"099100\tSECTION 099100 - PAINTING\t09", "099100.A00\tPAINTING\t099100" }, File.ReadAllLines( path ) );
		}

		[Fact]
		public void RegenerateRebuildsAndCopyAndReplaceOverwritesASection()
		{
			BaseDocument doc = CreateMaster();
			MasterKeynoteSet master = doc.GetKeynotes();
			master.GetKeynotesBySection( Drywall );
			master.AddNewKeynote( Drywall, "C", -1, "FIRE TAPE", true, -1, KeynoteOrigin.Master );
			master.RemoveKeynote( Drywall, master.GetKeynote( Drywall, "B", 1 ).Id );

			// The target's keynotes are replaced by copies of the source's.
			master.CopyAndReplaceKeynotes( Drywall, Painting );
			Assert.Equal( new[] { "A00 GYPSUM BOARD", "A01 TYPE X GYPSUM BOARD", "C01 FIRE TAPE" },
				new MasterKeynoteSet( doc ).GetKeynotesBySection( Painting ).Select( k => k.Suffix + k.SuffixModifier.ToString( "D2" ) + " " + k.Value ) );

			// Regenerate drops the edits and builds the keynotes again from the tags; reload rereads the store.
			master.RegenerateKeynotes( Drywall );
			Assert.Equal( new[] { "A00", "A01", "B01" }, new MasterKeynoteSet( doc ).GetKeynotesBySection( Drywall ).Select( k => k.Suffix + k.SuffixModifier.ToString( "D2" ) ) );

			Project project = CreateProject( doc );
			ProjectKeynoteSet set = project.GetKeynotes();
			set.GetKeynotesBySection( Drywall );
			set.AddNewKeynote( Drywall, "A", -1, "FIRE TAPE", true, -1, KeynoteOrigin.Project );
			set.RegenerateKeynotes( Drywall );
			Assert.DoesNotContain( set.GetKeynotesBySection( Drywall ), k => k.Value == "FIRE TAPE" );
			set.ReloadKeynotes( Drywall );
			Assert.Equal( new[] { "GYPSUM BOARD", "TYPE X GYPSUM BOARD", "ACCESSORY" }, set.GetKeynotesBySection( Drywall ).Select( k => k.Value ) );

			// On a project: check-in stores the copies and releases the target's lock, also of a
			// section dropped from the project meanwhile.
			set.CopyAndReplaceKeynotes( Drywall, Painting );
			set.CheckInAllSections();
			Assert.Equal( new[] { "GYPSUM BOARD", "TYPE X GYPSUM BOARD", "ACCESSORY" }, new ConsoleKeynoteSet( project ).GetKeynotesBySection( Painting ).Select( k => k.Value ) );
			set.GetKeynotesBySection( Painting );
			project.RemoveSection( Painting );
			set.ReloadSections();
			set.CheckInAllSections();
			Assert.Equal( 0L, Convert.ToInt64( SpecServerFixture.Scalar( "ESPECS", "SELECT COUNT(*) FROM Checkouts WHERE ProjectID = @id", "@id", project.GetId() ) ) );
		}

		[Fact]
		public void AnnotationsAndSectionKeynotesOfAKeynoteFileImportIntoAMaster()
		{
			BaseDocument doc = CreateMaster();
			string ekn = WriteText( "import.ekn", "<KeynoteSet MasterFormat=\"MF04\"><Division ID=\"9\" Title=\"FINISHES\"><Section Number=\"099100\" Title=\"PAINTING\">" +
				"<Keynote Key=\"099100.C01\" Value=\"PRIMER\" /></Section></Division><Annotations><Keynote Key=\"A01\" Value=\"NEW WORK\" /></Annotations></KeynoteSet>" );

			// The import dialog, Append chosen, then the window's import.
			MasterKeynoteSet master = doc.GetKeynotes();
			using ( var form = new KeynotesImportForm( FileKeynoteSet.LoadFromFile( ekn ), master ) )
			{
				form.Show();
				FormDriver.Get<Button>( form, "buttonOK" ).PerformClick();
				Import( master, form.Keynotes, form.ImportMode );
			}
			Assert.Contains( new MasterKeynoteSet( doc ).GetKeynotesBySection( Painting ), k => k.Key == "099100.C01" && k.Value == "PRIMER" );
			Assert.Equal( new[] { "NEW WORK" }, new MasterKeynoteSet( doc ).GetAnnotations().Select( k => k.Value ) );
		}
	}
}
