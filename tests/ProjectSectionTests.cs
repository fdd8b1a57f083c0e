/*
 * Covers the life of a project section and the data attached to it. This includes insertion from
 * the master, content, published and legacy content, copies, removal, and refusal of an unlicensed
 * section. It also covers checkouts for each checkout type, checklist tag selections, the
 * section-reference tag, project-level tags, current and archived markups, and custom merge
 * fields. Most tests start from NewSection, which makes a fresh project with the master's painting
 * section inserted. They then read back through project.GetSection or Projects.GetProject, so each
 * check sees stored values, not objects held in memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belmebex.Especs;
using Belmebex.Especs.Dalc;
using Belmebex.Especs.Projects;
using Belmebex.Integration.Keynotes;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>Project sections, checkouts, content, tags, project-level tags, markups and merge fields.</summary>
	[Collection( "SpecServer" )]
	public class ProjectSectionTests
	{
		/// <summary>
		/// Makes a new project and inserts the master section ProjectTestData.SectionId. The
		/// optional author and tag ids are passed straight to the insertion; in the checklist test,
		/// tag id 11 comes back as a selected LATEX PAINT tag. It returns the section as read back
		/// from the project.
		/// </summary>
		private static ProjectSection NewSection( out Project project, string author = null, ICollection<int> selectedTagIds = null )
		{
			project = ProjectTestData.NewProject();
			project.InsertSectionFromBaseDocument( ProjectTestData.SectionId, ProjectTestData.Master, author, selectedTagIds );
			return project.GetSection( ProjectTestData.SectionId );
		}

		[Fact]
		public void MasterSectionIsInsertedSavedPublishedAndRemoved()
		{
			Project project;
			ProjectSection section = NewSection( out project );
			Assert.True( project.GetSections().ContainsSection( ProjectTestData.SectionId ) );
			Assert.Equal( 1, project.GetSectionCount() );
			Assert.Contains( "INTERIOR PAINTING", section.GetTitle() );
			Assert.Equal( ProjectTestData.Master.Id, section.GetBaseDocumentID() );
			// Just after insertion the section is unsaved and its origin is the master.
			Assert.False( section.IsSaved() );
			Assert.Equal( SectionOrigin.InsertedFromMaster, section.GetOrigin() );
			// Unsaved: the content is the master section's.
			Assert.Equal( ProjectTestData.MasterContent, section.GetContent() );
			// The tag values are sorted, so the check does not depend on the order in which tags
			// are returned.
			Assert.Equal( new[] { ProjectTestData.ReferenceTagValue, "LATEX PAINT", "PRIMER" }, ((IEnumerable<Tag>) section.GetTags()).Select( t => t.Value ).OrderBy( v => v ) );

			section.SetContent( @"{\rtf1 project painting}" );
			// With both flags true, the stored content also becomes the published content, as the
			// reloaded section shows.
			section.StoreContent( true, true );
			ProjectSection reloaded = project.GetSection( ProjectTestData.SectionId );
			Assert.True( reloaded.IsSaved() );
			Assert.Equal( @"{\rtf1 project painting}", reloaded.GetContent() );
			Assert.Equal( @"{\rtf1 project painting}", reloaded.GetPublishedContent() );
			// The last-modified date must fall within the last day, measured in UTC.
			Assert.True( reloaded.GetLastModifiedDate() > DateTime.UtcNow.AddDays( -1 ) );

			string file = Path.GetTempFileName();
			File.WriteAllText( file, @"{\rtf1 printed}" );
			// The published content is taken from the file. PageCount is set before storing, and
			// the Published event must fire from StorePublishedContent.
			reloaded.SetPublishedContentFromFile( file );
			reloaded.PageCount = 3;
			bool published = false;
			reloaded.Published += ( s, e ) => published = true;
			reloaded.StorePublishedContent();
			Assert.True( published );
			Assert.Equal( @"{\rtf1 printed}", project.GetSection( ProjectTestData.SectionId ).GetPublishedContent() );
			// Legacy (binary) content replaces the editable content; the published copy stays.
			File.WriteAllBytes( file, new byte[] { 0xD0, 0xCF, 0x11, 0xE0 } );
			ProjectSection legacy = project.GetSection( ProjectTestData.SectionId );
			legacy.SetLegacyContentFromFile( file );
			legacy.StoreLegacyContent();
			// The bytes written to the file come back unchanged through GetContentasByteArray.
			Assert.Equal( new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, project.GetSection( ProjectTestData.SectionId ).GetContentasByteArray() );
			Assert.Equal( @"{\rtf1 printed}", project.GetSection( ProjectTestData.SectionId ).GetPublishedContent() );
			File.Delete( file );
			// The RTF content is stored again before SaveAs, so that the copy below is made from
			// it.
			reloaded.SetContent( @"{\rtf1 project painting}" );
			reloaded.StoreContent();

			// "09 91 25" becomes id 99125 in the same way the section number gives its id.
			reloaded.SaveAs( "09 91 25", "Painting Copy" );
			ProjectSection copy = project.GetSection( 99125 );
			Assert.Contains( "PAINTING COPY", copy.GetTitle() );
			Assert.Equal( @"{\rtf1 project painting}", copy.GetContent() );

			project.RemoveSection( ProjectTestData.SectionId );
			Assert.False( project.GetSections().ContainsSection( ProjectTestData.SectionId ) );
			// The count stays at 1 because the copy made by SaveAs remains after the original is
			// removed.
			Assert.Equal( 1, project.GetSectionCount() );
		}

		[Fact]
		public void UnlicensedMasterSectionIsNotInserted()
		{
			Project project = ProjectTestData.NewProject();
			// The refusal comes from the database as a DbException whose message says the section
			// is not licensed. No section is added.
			var error = Assert.ThrowsAny<System.Data.Common.DbException>( () =>
				project.InsertSectionFromBaseDocument( ProjectTestData.UnlicensedSectionId, ProjectTestData.Master ) );
			Assert.Contains( "not licensed", error.Message );
			Assert.Equal( 0, project.GetSectionCount() );
		}

		[Fact]
		public void CheckoutIsRefusedWhileAnotherAuthorHoldsTheSection()
		{
			Project project;
			ProjectSection section = NewSection( out project, "alice" );
			// Inserting with an author checks the content out to that author.
			Assert.Equal( "alice", section.GetCheckoutAuthor( SectionCheckoutType.Content ) );

			// A second author is refused, and the result names the author holding the section and
			// when it was checked out.
			SectionCheckoutResult refused = project.TryCheckoutSection( ProjectTestData.SectionId, SectionCheckoutType.Content, "bob" );
			Assert.False( refused.Success );
			Assert.Equal( "alice", refused.AlreadyCheckedOutToAuthor );
			// The checkout time is compared with local time, not UTC, within five minutes.
			Assert.True( Math.Abs( ( refused.AlreadyCheckedOutAtTime - DateTime.Now ).TotalMinutes ) < 5 );
			string holder;
			Assert.True( section.IsCheckedOutByDifferentAuthor( SectionCheckoutType.Content, out holder ) );
			// The author already holding the section can check it out again.
			Assert.True( project.TryCheckoutSection( ProjectTestData.SectionId, SectionCheckoutType.Content, "alice" ).Success );
			// Types are locked separately.
			Assert.True( project.TryCheckoutSection( ProjectTestData.SectionId, SectionCheckoutType.Keynotes, "bob" ).Success );
			// With two checkout types held by different authors, the project reports one of them.
			Assert.Contains( project.GetCheckoutAuthor(), new[] { "alice", "bob" } );

			project.CheckInSection( ProjectTestData.SectionId, SectionCheckoutType.Content );
			// After check-in the author may be null or empty; ?? "" treats both as no holder.
			Assert.Equal( "", section.GetCheckoutAuthor( SectionCheckoutType.Content ) ?? "" );
			Assert.True( project.TryCheckoutSection( ProjectTestData.SectionId, SectionCheckoutType.Content, "bob" ).Success );
			Assert.Equal( "bob", section.GetCheckoutAuthor( SectionCheckoutType.Content ) );
		}

		[Fact]
		public void ChecklistTagSelectionsAreStored()
		{
			Project project;
			// Passing tag id 11 at insertion selects LATEX PAINT with Checklist as its origin.
			ProjectSection section = NewSection( out project, null, new[] { 11 } );
			ProjectTag latex = (ProjectTag) ((IEnumerable<Tag>) section.GetTags()).Single( t => t.Value == "LATEX PAINT" );
			Assert.True( latex.Selected );
			Assert.Equal( SelectionOrigin.Checklist, latex.SelectionOrigin );
			// A section whose tags were just inserted from the master needs no checklist update.
			Assert.False( section.IsChecklistUpdateNeeded() );

			ProjectTag primer = (ProjectTag) ((IEnumerable<Tag>) section.GetTags()).Single( t => t.Value == "PRIMER" );
			primer.SetSelected( true, SelectionOrigin.Checklist );
			latex.SetSelected( false, SelectionOrigin.Checklist );
			// StoreTags stores both changes; a fresh read shows PRIMER selected and LATEX PAINT
			// cleared.
			section.StoreTags();
			TagCollection stored = project.GetSection( ProjectTestData.SectionId ).GetTags();
			Assert.True( ((IEnumerable<Tag>) stored).Single( t => t.Value == "PRIMER" ).Selected );
			Assert.False( ((IEnumerable<Tag>) stored).Single( t => t.Value == "LATEX PAINT" ).Selected );

			// The next paragraph id is kept as a string. The keynote status is stored on its own
			// call, and both are checked on a fresh read.
			section.SetNextParagraphID( "17" );
			section.StoreNextParagraphId();
			section.StoreKeynoteStatus( SectionKeynoteStatus.GeneratedUpdateNeeded );
			ProjectSection reread = project.GetSection( ProjectTestData.SectionId );
			Assert.Equal( "17", reread.GetNextParagraphId() );
			Assert.Equal( SectionKeynoteStatus.GeneratedUpdateNeeded, reread.GetKeynoteStatus() );

			// A tag missing from the project copy means the checklist is out of step with the master.
			section.UpdateTags( new List<int> { 12 } );
			Assert.True( project.GetSection( ProjectTestData.SectionId ).IsChecklistUpdateNeeded() );
		}

		[Fact]
		public void SectionReferenceTagFollowsThePresenceOfTheReferencedSection()
		{
			Project project;
			ProjectSection section = NewSection( out project );
			var updater = new ProjectTagSelectionUpdater();
			TagCollection tags = section.GetTags();
			// With only this section in the project, the reference tag needs no update.
			Assert.False( updater.DoReferencedSectionTagsNeedUpdate( tags, project.GetSections() ) );

			// Inserting the referenced section makes the tag out of step with the project's
			// sections.
			project.InsertSectionFromBaseDocument( ProjectTestData.OtherSectionId, ProjectTestData.Master );
			Assert.True( updater.DoReferencedSectionTagsNeedUpdate( tags, project.GetSections() ) );
			TagCollection updated = updater.UpdateReferencedSectionTags( tags, project.GetSections() );
			// The update returns only the changed tag, id 13.
			Assert.Equal( 13, ( (IEnumerable<Tag>) updated ).Single().Id );
			// Storing the section's tags keeps the reference tag selected with Checklist as its
			// origin, as the read back below shows.
			section.StoreTags();

			TagCollection stored = project.GetSection( ProjectTestData.SectionId ).GetTags();
			var reference = (ProjectTag) ( (IEnumerable<Tag>) stored ).Single( t => t.Id == 13 );
			Assert.True( reference.Selected );
			Assert.Equal( SelectionOrigin.Checklist, reference.SelectionOrigin );
			Assert.False( updater.DoReferencedSectionTagsNeedUpdate( stored, project.GetSections() ) );
		}

		[Fact]
		public void ProjectLevelTagsAreChosenAndAppliedToSections()
		{
			Project project;
			NewSection( out project );
			// The inserted section gives the project its project-level tags; the paint tag starts
			// unselected and holds two values.
			Assert.True( project.HasProjectLevelTags() );
			ProjectLevelTagCollection tags = project.GetProjectLevelTags();
			ProjectLevelTag paint = tags[ProjectTestData.PaintTag];
			Assert.False( paint.Selected );
			Assert.Equal( new[] { "Acrylic paint", "Latex paint" }, paint.TagValues.OrderBy( v => v ) );

			paint.Selected = true;
			// Storing keeps the choice on the project, and applying pushes it into the sections.
			project.StoreProjectLevelTags();
			project.ApplyProjectLevelTags();
			Assert.True( Projects.GetProject( project.GetId() ).GetProjectLevelTags()[ProjectTestData.PaintTag].Selected );
			TagCollection sectionTags = project.GetSection( ProjectTestData.SectionId ).GetTags();
			// Selecting the paint tag selects the matching LATEX PAINT tag in the section and
			// leaves PRIMER unselected.
			Assert.True( ((IEnumerable<Tag>) sectionTags).Single( t => t.Value == "LATEX PAINT" ).Selected );
			Assert.False( ((IEnumerable<Tag>) sectionTags).Single( t => t.Value == "PRIMER" ).Selected );
		}

		[Fact]
		public void MarkupIsStoredAndListed()
		{
			Project project;
			ProjectSection section = NewSection( out project );
			MarkupDocument markup = section.GetMarkup();
			// A newly inserted section has no markup content yet.
			Assert.True( string.IsNullOrEmpty( markup.GetContent() ) );
			markup.SetContent( @"{\rtf1 red ink}" );
			// IsModified is set by hand before Update, as the test does for the stored markup.
			markup.IsModified = true;
			markup.Update();

			Assert.Equal( @"{\rtf1 red ink}", project.GetSection( ProjectTestData.SectionId ).GetMarkup().GetContent() );
			// Once stored, the markup puts the section in the project's markup list.
			Assert.True( project.GetProjectMarkups().ContainsSection( ProjectTestData.SectionId ) );
			// The regular section is still there, with the master content.
			Assert.Equal( ProjectTestData.MasterContent, project.GetSection( ProjectTestData.SectionId ).GetContent() );
			Assert.Equal( @"{\rtf1 red ink}", project.GetSection( ProjectTestData.SectionId ).GetSectionMarkup().GetContent() );

			// An archived markup, zipped as the archiving program stores it, is read by archiver and date.
			var archived = new DateTime( 2026, 3, 4, 5, 6, 7 );
			// The archive is built in memory. leaveOpen is true, so that the MemoryStream is still
			// usable after the archive is disposed. The archive is complete only once it is
			// disposed.
			var zipped = new MemoryStream();
			using ( var zip = new System.IO.Compression.ZipArchive( zipped, System.IO.Compression.ZipArchiveMode.Create, true ) )
			using ( var writer = new StreamWriter( zip.CreateEntry( "markup.rtf" ).Open() ) )
				writer.Write( @"{\rtf1 old ink}" );
			using ( var conn = Belmebex.Connectivity.Servers.ActiveServer.GetConnection() )
			{
				var cmd = conn.CreateCommand();
				// The row is copied from the section with MarkupFlag = 1, so it is inserted only
				// because the markup above was stored. The archive is written directly to the
				// database.
				cmd.CommandText = "INSERT INTO MarkupArchive (MarkupSection, MarkupProject, MarkupDate, MarkupArchiver, MarkupData) " +
					"SELECT id, ProjectID, @date, 'carol', @data FROM Sections WHERE ProjectID = @project AND SectionNumber = @section AND MarkupFlag = 1";
				Belmebex.Connectivity.Connection.AddParameter( cmd, "@date", archived );
				Belmebex.Connectivity.Connection.AddParameter( cmd, "@data", zipped.ToArray() );
				Belmebex.Connectivity.Connection.AddParameter( cmd, "@project", project.GetId() );
				Belmebex.Connectivity.Connection.AddParameter( cmd, "@section", ProjectTestData.SectionId );
				cmd.ExecuteNonQuery();
			}
			Assert.Equal( @"{\rtf1 old ink}", section.GetArchivedMarkup( "carol", archived ).GetContent() );
			// The archived markup is found only by its exact date; one second later gives empty
			// content.
			Assert.Equal( "", section.GetArchivedMarkup( "carol", archived.AddSeconds( 1 ) ).GetContent() );
		}

		[Fact]
		public void CustomMergeFieldsHoldProjectAndSectionValues()
		{
			Project project;
			NewSection( out project );
			string name = ProjectTestData.Unique( "Field" );
			// A custom field is added with id 0 and an ARGB colour, then read back by its unique
			// name to get its stored id.
			MergeFieldDalc.AddMergeField( new MergeField( 0, name, MergFieldTypes.MFT_CUSTOM ) { Color = System.Drawing.Color.FromArgb( 255, 10, 20, 30 ) } );
			MergeField field = MergeFieldDalc.GetMergeFields().Single( f => f.Name == name );
			// The colours are compared as ARGB values, because Color equality also compares how
			// the colour was made, not just its components.
			Assert.Equal( System.Drawing.Color.FromArgb( 255, 10, 20, 30 ).ToArgb(), field.Color.ToArgb() );

			field.FieldValue = "Blue";
			// Adding the same field twice with different values leaves the last value, Green, as
			// the project's value.
			project.AddCustomMergeField( field );
			field.FieldValue = "Green";
			project.AddCustomMergeField( field );
			var read = new MergeField { Name = name };
			project.GetProjectCustomMergeFieldValue( read );
			Assert.Equal( "Green", read.FieldValue );
			Assert.True( project.GetCustomMergeFieldValues().GetFieldByName( name ).IsStatic );

			// Three adds for the same section leave a single row per project and field, checked
			// straight in the database below.
			project.AddProjectCustomMergeFieldValue( ProjectTestData.SectionId, field );
			project.AddProjectCustomMergeFieldValue( ProjectTestData.SectionId, field );
			field.FieldValue = "Red";
			project.AddProjectCustomMergeFieldValue( ProjectTestData.SectionId, field );
			field.FieldValue = "Green";
			Assert.Equal( 1, Convert.ToInt32( SpecServerFixture.Scalar( "ESPECS", "SELECT COUNT(*) FROM ProjectMergeFieldValues WHERE ProjectID = @project AND MergeFieldID = @field",
				"@project", project.GetId(), "@field", field.ID ) ) );
			// The listed field appears once and holds Green.
			Assert.Single( project.GetCustomMergeFields().MergeFields, f => f.Name == name && f.FieldValue == "Green" );
			// Deleting the section value removes the field from the project's list of custom merge
			// fields.
			project.DeleteProjectCustomMergeFieldValue( ProjectTestData.SectionId, field.ID );
			Assert.DoesNotContain( project.GetCustomMergeFields().MergeFields, f => f.Name == name );

			// Deleting the field itself leaves no value for it on the project.
			project.DeleteCustomMergeField( field.ID );
			Assert.Null( project.GetCustomMergeFieldValues().GetFieldByName( name ) );
		}
	}
}
