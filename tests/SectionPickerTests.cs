/*
 * Drives the base-document dialogs, section pickers, grid and tag trees against masters built by
 * the `BaseDocumentTests` helpers. `MasterWithUnlicensedSection` gives each test a fresh master
 * with one unlicensed, one licensed and one trial section. The tests expect the pickers to list
 * only the licensed and trial sections. Modal dialogs are driven by `WithDialog`, which finds the
 * shown form from a timer and works its named controls through `FormDriver` as the user would.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Belmebex.Base.Collections;
using Belmebex.Especs;
using Belmebex.Especs.Forms;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// The base-document and section dialogs and the section pickers: each shows what the jobs before it stored, and only
	/// licensed sections of a master.
	/// </summary>
	[Collection( "SpecServer" )]
	public class SectionPickerTests
	{
		/// <summary>
		/// Sections are added with statuses unlicensed, licensed and trial. The tests address them
		/// by ids 24100, 33000 and 99123, and expect only 33000 and 99123 to be offered.
		/// </summary>
		private static BaseDocument MasterWithUnlicensedSection()
		{
			BaseDocument doc = BaseDocumentTests.CreateMaster( "Picker" );
			BaseDocumentTests.AddSection( doc, "02 41 00", "Demolition", SectionLicenseStatus.Unlicensed );
			BaseDocumentTests.AddSection( doc, "03 30 00", "Cast-in-Place Concrete", SectionLicenseStatus.Licensed );
			BaseDocumentTests.AddSection( doc, "09 91 23", "Interior Painting", SectionLicenseStatus.Trial );
			return doc;
		}

		/// <summary>
		/// Wraps one master for controls that take a collection of masters.
		/// </summary>
		private static BaseDocumentCollection Only( BaseDocument doc )
		{
			var docs = new BaseDocumentCollection();
			docs.Add( doc );
			return docs;
		}

		/// <summary>
		/// Runs a call that shows a dialog modally; once a T is up, act works on it as the user does.
		/// </summary>
		internal static void WithDialog<T>( Action show, Action<T> act ) where T : Form
		{
			// The timer is a Windows Forms timer, so its `Tick` runs on the UI thread through the
			// nested message loop that keeps running while the modal dialog blocks `show`. It
			// polls every 50 ms.
			using ( var timer = new Timer { Interval = 50 } )
			{
				timer.Tick += ( sender, e ) =>
				{
					// Until a visible `T` is open, the tick returns and polling continues.
					T form = Application.OpenForms.OfType<T>().FirstOrDefault( f => f.Visible );
					if ( form == null )
						return;
					// The timer is stopped before `act` so that `act` runs once, even if the
					// dialog stays up or `act` pumps messages.
					timer.Stop();
					act( form );
				};
				timer.Start();
				// `show` blocks until the dialog closes, so `act` must close it or the test never
				// gets past this line.
				show();
			}
		}

		[Fact]
		public void ChooseBaseDocumentGivesThePickedMasterAndNoneOnCancel()
		{
			BaseDocument doc = MasterWithUnlicensedSection();
			BaseDocument chosen = null;
			bool okBeforePick = true;
			// OK starts disabled until a master is picked. Picking a master and clicking OK
			// returns it; clicking Cancel after a pick returns null.
			WithDialog<BaseDocumentSelectionForm>( () => chosen = BaseDocuments.ChooseBaseDocument(), form =>
			{
				okBeforePick = FormDriver.Get<Button>( form, "buttonOK" ).Enabled;
				FormDriver.Get<BaseDocumentListBox>( form, "listBoxBaseDocuments" ).SelectedBaseDocument = BaseDocuments.GetBaseDocument( doc.Id );
				FormDriver.Get<Button>( form, "buttonOK" ).PerformClick();
			} );
			Assert.False( okBeforePick );
			Assert.Equal( doc.Id, chosen.Id );

			WithDialog<BaseDocumentSelectionForm>( () => chosen = BaseDocuments.ChooseBaseDocument(), form =>
			{
				FormDriver.Get<BaseDocumentListBox>( form, "listBoxBaseDocuments" ).SelectedBaseDocument = BaseDocuments.GetBaseDocument( doc.Id );
				FormDriver.Get<Button>( form, "buttonCancel" ).PerformClick();
			} );
			Assert.Null( chosen );
		}

		[Fact]
		public void SectionPropertiesDialogStoresReleaseAndRevisionOnOkOnly()
		{
			BaseDocument doc = MasterWithUnlicensedSection();
			bool stored = false;
			string shown = null;
			// `ShowProperties` returns true on OK. The form shows the section as "099123" with its
			// name. Release and revision are then read from a freshly loaded master, which proves
			// they were stored.
			WithDialog<SectionPropertiesForm>( () => stored = doc.GetSection( 99123 ).ShowProperties(), form =>
			{
				shown = FormDriver.Get<TextBox>( form, "textBoxNumber" ).Text + " " + FormDriver.Get<TextBox>( form, "textBoxName" ).Text;
				FormDriver.Get<TextBox>( form, "textBoxRelease" ).Text = "12";
				FormDriver.Get<TextBox>( form, "textBoxRevision" ).Text = "05";
				FormDriver.Get<Button>( form, "buttonOK" ).PerformClick();
			} );
			Assert.True( stored );
			Assert.Equal( "099123 Interior Painting", shown );
			Section read = BaseDocuments.GetBaseDocument( doc.Id ).GetSection( 99123 );
			Assert.Equal( "12", read.GetMajorVersion() );
			Assert.Equal( "05", read.GetMinorVersion() );

			// Cancel stores nothing.
			WithDialog<SectionPropertiesForm>( () => stored = doc.GetSection( 99123 ).ShowProperties(), form =>
			{
				FormDriver.Get<TextBox>( form, "textBoxRelease" ).Text = "13";
				FormDriver.Get<Button>( form, "buttonCancel" ).PerformClick();
			} );
			// Cancel gives false and leaves the stored release at "12".
			Assert.False( stored );
			Assert.Equal( "12", BaseDocuments.GetBaseDocument( doc.Id ).GetSection( 99123 ).GetMajorVersion() );
		}

		[Fact]
		public void SectionSelectorOffersLicensedSectionsOnly()
		{
			BaseDocument doc = MasterWithUnlicensedSection();
			var selector = new BaseDocumentSectionSelector { BaseDocument = doc };

			// The unlicensed 24100 is not offered. Asking to select it leaves nothing selected,
			// while a listed section is selected.
			Assert.Equal( new long[] { 33000, 99123 }, selector.Sections.Cast<Section>().Select( s => s.Id ).OrderBy( i => i ) );
			selector.SelectMatchingSection( doc.GetSection( 33000 ) );
			Assert.Equal( 33000, selector.SelectedSection.Id );
			selector.SelectMatchingSection( doc.GetSection( 24100 ) );
			Assert.Null( selector.SelectedSection );
		}

		[Fact]
		public void FileSelectorListsSectionDocumentsUnderTheRoot()
		{
			// The temp root holds a section file in a subfolder, a section document at the top and
			// a plain text file. `finally` removes the whole tree even when an assert fails.
			string root = Path.Combine( Path.GetTempPath(), "sections-" + Guid.NewGuid().ToString( "N" ) );
			Directory.CreateDirectory( Path.Combine( root, "Division 09" ) );
			File.WriteAllText( Path.Combine( root, "Division 09", "09 91 23 Interior Painting.rtf" ), @"{\rtf1 paint}" );
			File.WriteAllText( Path.Combine( root, "03 30 00 Concrete.docx" ), "x" );
			File.WriteAllText( Path.Combine( root, "notes.txt" ), "x" );
			try
			{
				var selector = new MultiSourceSectionSelector { SectionSource = SectionSource.File, RootDirectory = root };
				// A folder's files are listed once it is opened (here by selecting a file in it).
				Assert.Equal( new long[] { 33000 }, selector.Sections.Cast<Section>().Select( s => s.Id ) );
				// `SelectedPath` is relative to the root. Selecting the subfolder's file opens
				// that folder, so its section joins the list and its content is read from the
				// file.
				selector.SelectedPath = Path.Combine( "Division 09", "09 91 23 Interior Painting.rtf" );
				Assert.Equal( "09 91 23", selector.SelectedSectionNumber );
				Assert.Equal( new long[] { 33000, 99123 }, selector.Sections.Cast<Section>().Select( s => s.Id ).OrderBy( i => i ) );
				Section painting = selector.SelectedSection;
				Assert.Equal( @"{\rtf1 paint}", painting.GetContent() );
			}
			finally
			{
				Directory.Delete( root, true );
			}
		}

		[Fact]
		public void GridCountsLicensedSectionsOfEachAccessibleMaster()
		{
			BaseDocument doc = MasterWithUnlicensedSection();
			// This second master points at a database that does not exist. Only one row is shown,
			// so a master that can't be opened is left out of the grid.
			var gone = new BaseDocument( doc.Id + 100000, "Gone " + Guid.NewGuid().ToString( "N" ), "NoSuchDatabase_" + Guid.NewGuid().ToString( "N" ), MasterFormat.MF04 );
			var docs = Only( doc );
			docs.Add( gone );
			using ( var form = new Form() )
			{
				var grid = new BaseDocumentSelectionGridView();
				form.Controls.Add( grid );
				// Creates the window handles for the form and grid before the grid is filled.
				form.CreateControl();
				grid.SetBaseDocuments( docs );

				Assert.Equal( 1, grid.Rows.Count );
				// The count is "checked of listed", and 2 excludes the unlicensed section.
				// Checking the master's row checks both listed sections.
				Assert.Equal( "0 of 2", grid["Sections", 0].Value );
				grid.CheckRow( 0, true );
				Assert.Equal( "2 of 2", grid["Sections", 0].Value );
				Assert.Equal( doc.Id, grid.GetCheckedBaseDocuments().Cast<BaseDocument>().Single().Id );
				Assert.False( grid.AreAnyMasterSpecBaseDocumentsChecked );
			}
		}

		[Fact]
		public void MultiMasterTreesLoadLicensedSectionsAndTheirTags()
		{
			BaseDocument doc = MasterWithUnlicensedSection();
			var tree = new MultiBaseDocTagTree( Only( doc ) );
			tree.LoadAllNodes();

			Assert.NotNull( tree.GetBaseDocumentNode( doc.Id ) );
			DataTreeNode painting = tree.GetSectionNode( doc.Id, 99123 );
			// The painting node's tags are walked depth first and have the ids "5" and "6". No
			// node in the whole tree holds the unlicensed section.
			Assert.Equal( new[] { "5", "6" }, painting.Children.GetDepthFirstEnumerator().Select( n => n.Data ).OfType<Tag>().Select( t => t.GetID() ) );
			var sectionIds = tree.Roots.GetDepthFirstEnumerator().Select( n => n.Data ).OfType<Section>().Select( s => s.Id );
			Assert.DoesNotContain( 24100L, sectionIds );
		}

		[Fact]
		public void OnlyOneTitleTagOfASectionIsCheckedByCascade()
		{
			BaseDocument doc = BaseDocumentTests.CreateMaster( "Titles" );
			BaseDocumentSection section = BaseDocumentTests.AddSection( doc, "09 91 23", "Interior Painting", SectionLicenseStatus.Licensed );
			var tags = new TagCollection( section );
			// Two title tags are set on the same section and stored, so the tree loads both under
			// that section.
			tags.Add( new BaseDocumentTag( tags, 5, 0, TagType.Title, 0, "Latex", "LATEX", string.Empty ) );
			tags.Add( new BaseDocumentTag( tags, 6, 0, TagType.Title, 1, "Alkyd", "ALKYD", string.Empty ) );
			section.SetTags( tags );
			section.StoreTags();

			var tree = new MultiBaseDocTagTree( Only( doc ) );
			tree.LoadAllNodes();
			DataTreeNode[] titles = tree.GetSectionNode( doc.Id, 99123 ).Children.Cast<DataTreeNode>().ToArray();
			// With neither title checked, the second can be checked with the flags `(false,
			// true)`. Once the first is checked, the same call is refused, while `(true, false)`
			// is still allowed.
			Assert.True( tree.CanCheckNode( titles[1], false, true ) );
			titles[0].Checked = true;
			Assert.False( tree.CanCheckNode( titles[1], false, true ) );
			Assert.True( tree.CanCheckNode( titles[1], true, false ) );
		}

		[Fact]
		public void SectionTagTreeShowsTheTagValuesUnderTheSection()
		{
			BaseDocument doc = MasterWithUnlicensedSection();
			// The section is read back by id, so the tree shows the title and option tags as
			// stored for it.
			var tree = new BaseDocumentSectionTagTree( BaseDocuments.GetSection( 99123, doc.Id ) );
			tree.LoadAllNodes();
			DataTreeNode root = tree.Roots.Cast<DataTreeNode>().Single();
			DataTreeNode title = root.Children.Cast<DataTreeNode>().Single();
			Assert.Equal( "PRODUCT 09 91 23", title.Text );
			Assert.Equal( "OPTION", title.Children.Cast<DataTreeNode>().Single().Text );
		}
	}
}
