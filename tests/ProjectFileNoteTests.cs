/*
 * Covers project data stored outside of sections: attached files with their assembly associations,
 * renaming and removal; threaded notes with update and delete; and importing a section from an RTF
 * file or creating a new one. Each test starts from a fresh project from ProjectTestData and reads
 * back through the project after each change. This is how each test shows that the change was
 * stored, not only held in memory.
 */
using System.IO;
using System.Linq;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>Project files, notes and section import.</summary>
	[Collection( "SpecServer" )]
	public class ProjectFileNoteTests
	{
		[Fact]
		public void ProjectFileIsStoredLinkedRenamedAndRemoved()
		{
			Project project = ProjectTestData.NewProject();
			// Spaces in the unique name become underscores, giving a plain temp file name.
			string path = Path.Combine( Path.GetTempPath(), ProjectTestData.Unique( "spec" ).Replace( ' ', '_' ) + ".txt" );
			File.WriteAllText( path, "door schedule" );
			var file = new ProjectFile( project, path, Path.GetFileName( path ), "", "Doors", new FileInfo( path ).Length );
			// As an attachment host does: the stored name comes from the attachment properties.
			file.GetProperties();
			project.StoreProjectFile( file );
			// The source is gone from here on, so the content read back below can only come from
			// the stored copy.
			File.Delete( path );

			ProjectFile stored = project.GetProjectFiles().Projectfiles.Single();
			Assert.Equal( Path.GetFileName( path ), stored.Name );
			Assert.Equal( "Doors", stored.Description );
			// GetFileStream returns the stored bytes, checked here against the text written before
			// deletion.
			Assert.Equal( "door schedule", new StreamReader( stored.GetFileStream() ).ReadToEnd() );

			stored.AssemblyList.Add( "Interior Doors" );
			stored.AssemblyList.Add( "Exterior Doors" );
			// Update stores the two new associations, and GetFileAssociations reads them back into
			// AssemblyList.
			stored.Update();
			project.GetFileAssociations( stored );
			// Sorted before comparing, since the order in which the associations come back is not
			// part of the check.
			Assert.Equal( new[] { "Exterior Doors", "Interior Doors" }, stored.AssemblyList.OrderBy( a => a ) );

			// The rename is stored at once; a fresh read of the project's files shows it.
			stored.ChangeFileName( "doors.txt" );
			Assert.Equal( "doors.txt", project.GetProjectFiles().Projectfiles.Single().Name );
			// Storing it again from a temp copy that is gone fails and keeps the stored file.
			Assert.ThrowsAny<IOException>( () => project.StoreProjectFile( stored ) );
			Assert.Equal( "doors.txt", project.GetProjectFiles().Projectfiles.Single().Name );

			// Removing the file also drops its associations: reading them back gives an empty
			// list.
			project.RemoveProjectFile( stored );
			Assert.Empty( project.GetProjectFiles().Projectfiles );
			project.GetFileAssociations( stored );
			Assert.Empty( stored.AssemblyList );
		}

		[Fact]
		public void NotesAreThreadedUpdatedAndRemoved()
		{
			Project project = ProjectTestData.NewProject();
			// ID -1 marks a note that is not yet stored, and a parent of 0 makes it a top-level
			// note. SetDate gives it the date the reply copies.
			var note = new ProjectNote( project, -1, 0, "099123", "alice", "Paint", "Check colours", 0 );
			note.SetDate();
			project.AddProjectNote( note );
			// AddProjectNote replaces the -1 with the stored id, which the reply then uses as its
			// parent.
			Assert.NotEqual( -1, note.ID );
			var reply = new ProjectNote( project, -1, note.ID, "099123", "bob", "Re: Paint", "Done", note.Date );
			project.AddProjectNote( reply );

			// Only the body changes. Update stores it, and a fresh read must show the new text.
			note.MessageBody = "Check all colours";
			note.Update();
			ProjectNoteCollection notes = project.GetProjectNotes();
			Assert.Equal( "Check all colours", notes.ProjectNotes.Single( n => n.ID == note.ID ).MessageBody );
			Assert.Equal( note.ID, notes.ProjectNotes.Single( n => n.ID == reply.ID ).ParentID );
			// Two notes from two different authors give a count of 2.
			Assert.Equal( 2, notes.GetNotesByAuthor().Count );

			// Deleting the reply leaves the parent note in place as the only note.
			project.DeleteProjectNote( reply.ID );
			Assert.Equal( note.ID, project.GetProjectNotes().ProjectNotes.Single().ID );
		}

		[Fact]
		public void SectionFileIsImportedIntoTheProject()
		{
			Project project = ProjectTestData.NewProject();
			// The master section is inserted first, so that the import below replaces it rather
			// than adding a section.
			project.InsertSectionFromBaseDocument( ProjectTestData.SectionId, ProjectTestData.Master );
			string dir = Path.Combine( Path.GetTempPath(), ProjectTestData.Unique( "import" ).Replace( ' ', '_' ) );
			Directory.CreateDirectory( dir );
			// The file name starts with the section number, which matches
			// ProjectTestData.SectionId; the import lands on that section.
			string path = Path.Combine( dir, "09 91 23 - Interior Painting.rtf" );
			File.WriteAllText( path, @"{\rtf1 imported painting}" );

			var section = new FileSection( path );
			new ProjectSectionImporter( project ).ImportSection( section );
			// The import directory is removed before checking, so the content read back comes from
			// the project.
			Directory.Delete( dir, true );

			ProjectSection imported = project.GetSection( ProjectTestData.SectionId );
			Assert.True( imported.IsSaved() );
			Assert.Equal( @"{\rtf1 imported painting}", imported.GetContent() );
			// Still one section: the import replaced the inserted section.
			Assert.Equal( 1, project.GetSectionCount() );

			// The number "09 91 26" becomes id 99126: the digits are joined and, as an integer,
			// lose the leading zero.
			var created = (ProjectSection) new ProjectSectionFactory( project ).CreateSection( "09 91 26", "Special Coatings", "", "" );
			Assert.Equal( 99126, created.Id );
			Assert.Equal( MasterFormat.MF04, created.GetFormat() );
			created.SetContent( @"{\rtf1 special coatings}" );
			// The new section is stored in the project first and then its content.
			created.StoreInProject();
			created.StoreContent();
			ProjectSection stored = project.GetSection( 99126 );
			// Compared in upper case, since the stored title's casing is not part of the check.
			Assert.Contains( "SPECIAL COATINGS", stored.GetTitle().ToUpperInvariant() );
			Assert.Equal( @"{\rtf1 special coatings}", stored.GetContent() );
			Assert.Equal( 2, project.GetSectionCount() );
		}
	}
}
