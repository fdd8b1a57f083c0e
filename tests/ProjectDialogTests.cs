/*
 * Drives the project dialogs through their own controls: project selection, creating and choosing
 * a client group, linking files to assembly codes, removing notes, and project-level tag
 * selection. Forms are either built and shown directly or opened through
 * SectionPickerTests.WithDialog, which runs the call that opens a dialog and hands the open form
 * to a callback. FormDriver.Get finds a control on the form by its name, so renaming a control in
 * a designer breaks these tests. Every test builds its own project from ProjectTestData, and the
 * SpecServer collection keeps these tests from running in parallel with the other test classes in
 * that collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>The rules inside the project dialogs, driven through their own controls.</summary>
	[Collection( "SpecServer" )]
	public class ProjectDialogTests
	{
		/// <summary>
		/// Flattens a tree depth first, each node followed by all of its descendants. For a root A
		/// with children B and C, where B has child D, it yields A, B, D, C.
		/// </summary>
		private static IEnumerable<TreeNode> All( TreeNodeCollection nodes )
		{
			// The recursion goes as deep as the tree does, and an empty collection yields an empty
			// sequence.
			return nodes.Cast<TreeNode>().SelectMany( n => new[] { n }.Concat( All( n.Nodes ) ) );
		}

		/// <summary>
		/// The form is built from the client name and project name, not an id, and must still
		/// resolve to the same project.
		/// </summary>
		[Fact]
		public void ProjectSelectionStartsOnTheGivenProjectAndCancelGivesNone()
		{
			Project project = ProjectTestData.NewProject();
			using ( var form = new ProjectSelectionForm( project.GetClientName(), project.Name ) )
			{
				Assert.Equal( project.GetId(), form.SelectedProject.GetId() );
				// Setting DialogResult to Cancel alone, without a button click, is enough to make
				// SelectedProject null.
				form.DialogResult = DialogResult.Cancel;
				Assert.Null( form.SelectedProject );
			}
		}

		[Fact]
		public void ProjectGroupDialogCreatesTheTypedGroupAndChoosesIt()
		{
			string name = ProjectTestData.Unique( "Dialog Group" );
			Client chosen = null;
			bool createBeforeTyping = true;
			// ChooseClient opens the dialog and returns its choice. The callback reads the Create
			// button's state before typing, adds the new name, and then confirms with OK.
			SectionPickerTests.WithDialog<ClientSelectionForm>( () => chosen = Clients.ChooseClient(), form =>
			{
				// Create starts disabled while the new-name box is empty.
				createBeforeTyping = FormDriver.Get<Button>( form, "buttonCreate" ).Enabled;
				FormDriver.Get<TextBox>( form, "textBoxNewClient" ).Text = name;
				FormDriver.Get<Button>( form, "buttonCreate" ).PerformClick();
				FormDriver.Get<Button>( form, "buttonOK" ).PerformClick();
			} );
			Assert.False( createBeforeTyping );
			Assert.Equal( name, chosen.Name );
			// The group must also be in the stored client list, not just returned by the dialog.
			Assert.Contains( Clients.GetClients().Cast<Client>(), c => c.Name == name );
		}

		[Fact]
		public void FilesDialogLinksACheckedFileToTheSelectedAssemblyCode()
		{
			// Loads the assembly codes, so that C1020 exists in the assembly tree below.
			AssemblyTests.LoadCodes();
			Project project = ProjectTestData.NewProject();
			// Spaces become underscores, so the unique name yields a plain temp file name.
			string path = System.IO.Path.Combine( System.IO.Path.GetTempPath(), ProjectTestData.Unique( "doors" ).Replace( ' ', '_' ) + ".txt" );
			System.IO.File.WriteAllText( path, "door schedule" );
			var file = new ProjectFile( project, path, System.IO.Path.GetFileName( path ), "", "Doors", new System.IO.FileInfo( path ).Length );
			// Reads the attachment properties before storing, as an attachment host does.
			file.GetProperties();
			project.StoreProjectFile( file );
			// The temp source is deleted once stored, so later steps can rely only on the stored
			// copy.
			System.IO.File.Delete( path );

			// The file list shows the project's files; OK with none checked opens none.
			string[] listed = null;
			// DisplayProjectFileList opens the list dialog. Its items are ProjectFile objects, and
			// the names are read before OK.
			SectionPickerTests.WithDialog<ProjectFileListForm>( project.DisplayProjectFileList, form =>
			{
				listed = FormDriver.Get<CheckedListBox>( form, "checkedListBoxFiles" ).Items.Cast<ProjectFile>().Select( f => f.Name ).ToArray();
				FormDriver.Get<Button>( form, "buttonOK" ).PerformClick();
			} );
			Assert.Equal( new[] { file.Name }, listed );

			// With C1020 selected, checking the file and saving on OK links it to Interior Doors.
			using ( var form = new ProjectFilesForm { ProjectName = project.Name, SelectAssembly = "C1020" } )
			{
				form.Show();
				// SelectAssembly preselects the tree node, whose text is the code and the name
				// joined by " - ".
				Assert.Equal( "C1020 - Interior Doors", FormDriver.Get<TreeView>( form, "treeViewAssemblies" ).SelectedNode.Text );
				FormDriver.Get<CheckedListBox>( form, "checkedListBoxFiles" ).SetItemChecked( 0, true );
				// OK is clicked while the prompt it raises is answered with Yes. The prompt texts
				// seen are returned for the check below.
				List<string> asked = FormDriver.Answer( FormDriver.Get<Button>( form, "buttonOK" ).PerformClick, DialogResult.Yes );
				Assert.Equal( new[] { "Save changes to File Associations" }, asked );
			}
			ProjectFile stored = project.GetProjectFiles().Projectfiles.Single();
			// Reloads the associations from storage into the file's AssemblyList, so the check
			// below sees what the dialog saved.
			project.GetFileAssociations( stored );
			Assert.Equal( new[] { "Interior Doors" }, stored.AssemblyList );

			// By assembly: the linked file is listed; OK with none checked opens (copies out) none.
			string copy = System.IO.Path.Combine( System.Environment.GetFolderPath( System.Environment.SpecialFolder.Personal ), file.Name );
			// Clears any earlier copy, so that the check at the end shows that this run copied
			// nothing out.
			System.IO.File.Delete( copy );
			int listedByAssembly = 0;
			// Lists the files by assembly, using the same code and name that the link was saved
			// with.
			SectionPickerTests.WithDialog<ProjectFileListForm>( () => project.DisplayProjectFiles( new Belmebex.Integration.Assemblies.Assembly( "C1020", "Interior Doors" ) ), form =>
			{
				listedByAssembly = FormDriver.Get<CheckedListBox>( form, "checkedListBoxFiles" ).Items.Count;
				FormDriver.Get<Button>( form, "buttonOK" ).PerformClick();
			} );
			Assert.Equal( 1, listedByAssembly );
			Assert.False( System.IO.File.Exists( copy ) );
		}

		[Fact]
		public void NotesDialogRemovesOnlyTheAuthorsOwnNotesWithoutReplies()
		{
			Project project = ProjectTestData.NewProject();
			var note = new ProjectNote( project, -1, 0, "099123", "alice", "Paint", "Check colours", 0 );
			note.SetDate();
			project.AddProjectNote( note );
			project.AddProjectNote( new ProjectNote( project, -1, note.ID, "099123", "bob", "Re: Paint", "Done", note.Date ) );
			project.AddProjectNote( new ProjectNote( project, -1, 0, "099123", "alice", "Primer", "Which one?", note.Date ) );

			// The fields are set before Show, and sorting is by section. CurrentAuthor decides
			// which notes may be removed.
			using ( var form = new ProjectNotesForm { project = project, projectnotes = project.GetProjectNotes(), sorttype = "NOTES BY SECTION", CurrentAuthor = "alice" } )
			{
				form.Show();
				var tree = FormDriver.Get<TreeView>( form, "treeView_Notes" );
				var remove = FormDriver.Get<Button>( form, "btn_remove" );
				// Finds the one node whose tag is a note with the given summary. Single throws if
				// there are none or several.
				TreeNode Node( string summary ) => All( tree.Nodes ).Single( n => n.Tag is ProjectNote && ( (ProjectNote) n.Tag ).Summary == summary );

				// Paint belongs to the current author but has a reply, so Remove stays disabled.
				tree.SelectedNode = Node( "Paint" );
				Assert.False( remove.Enabled );
				// The reply belongs to another author, so Remove stays disabled.
				tree.SelectedNode = Node( "Re: Paint" );
				Assert.False( remove.Enabled );
				// Primer belongs to the current author and has no reply, so Remove is enabled.
				tree.SelectedNode = Node( "Primer" );
				Assert.True( remove.Enabled );
				remove.PerformClick();
				// The removed note is kept in the form's removedprojectnotes, and its node is gone
				// from the tree.
				Assert.Equal( "Primer", form.removedprojectnotes.ProjectNotes.Single().Summary );
				Assert.DoesNotContain( All( tree.Nodes ), n => n.Tag is ProjectNote && ( (ProjectNote) n.Tag ).Summary == "Primer" );
			}
		}

		[Fact]
		public void TailoringDialogSelectAllStoresAndAppliesTheTags()
		{
			Project project = ProjectTestData.NewProject();
			// Inserts a section first, so that the project has tags for the dialog to list and
			// apply.
			project.InsertSectionFromBaseDocument( ProjectTestData.SectionId, ProjectTestData.Master );
			using ( var form = new ProjectLevelTagSelectionForm( project.GetId() ) )
			{
				// When the form is built from a project id, its title is "Project Tags - "
				// followed by the project name.
				Assert.Equal( "Project Tags - " + project.Name, form.Text );
				form.Show();
				FormDriver.Get<Button>( form, "buttonSelectAll" ).PerformClick();
				FormDriver.Get<Button>( form, "buttonOK" ).PerformClick();
				Assert.Equal( DialogResult.OK, form.DialogResult );
			}
			// The project is read again from storage, so the selections must have been stored, not
			// only set on the form.
			Assert.All( Projects.GetProject( project.GetId() ).GetProjectLevelTags(), t => Assert.True( t.Selected ) );

			// A project on a UFGS base document (ids 800 to 899) calls them tailoring options.
			string suffix = System.Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
			BaseDocument ufgs = BaseDocuments.Create( "PR UFGS " + suffix, "PRUfgs_" + suffix, MasterFormat.MF04, "1", BaseDocuments.GetNextUfgsBaseDocumentId() );
			Project tailored = Projects.CreateProject( ProjectTestData.Unique( "Project" ), "U-1", project.GetClientName(), ufgs.Id, new ProjectParameters() );
			// This form is built from the project object instead of an id.
			using ( var form = new ProjectLevelTagSelectionForm( tailored ) )
				Assert.Equal( "Project Tailoring Options - " + tailored.Name, form.Text );
			// After the dialog's OK, every tag of the section except id 13 must be selected.
			Assert.All( ( (IEnumerable<Tag>) project.GetSection( ProjectTestData.SectionId ).GetTags() ).Where( t => t.Id != 13 ), t => Assert.True( t.Selected ) );
		}
	}
}
