/*
 * Tests that create project groups and projects through the static `Clients` and `Projects` calls,
 * then read them back through fresh lookups to check what was stored. Each test makes its own
 * uniquely named group and project with `ProjectTestData`, so tests don't collide on names. They
 * share the shared base document that `ProjectTestData.Master` builds on first use. The
 * "SpecServer" collection makes xUnit run these tests one at a time with the other classes in that
 * collection, which the global section count check in the move-and-delete test depends on.
 */
using System.Linq;
using Belmebex.Base;
using Belmebex.Connectivity;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>Project groups and projects.</summary>
	[Collection( "SpecServer" )]
	public class ProjectTests
	{
		[Fact]
		public void ProjectGroupIsCreatedRenamedAndDeletedWithItsProjects()
		{
			// The city set here is read back after `Refresh` to show that creating the group
			// stored its parameters.
			var parameters = new ClientParameters { ClientName = "Acme Architects", ClientCity = "Springfield" };
			string name = ProjectTestData.Unique( "Group" );
			Client client = Clients.CreateClient( name, parameters );
			Assert.True( client.GetId() > 0 );
			Assert.Contains( Clients.GetClients().Cast<Client>(), c => c.Name == name );
			// Group names are unique: creating a second group with the same name must throw
			// instead of returning a second group.
			Assert.Throws<EntityAlreadyExistsException>( () => Clients.CreateClient( name, parameters ) );

			client.Refresh();
			Assert.Equal( "Springfield", client.Parameters.ClientCity );
			// This change is stored now but checked only after the rename, which shows that
			// renaming keeps the stored parameters.
			client.Parameters.ClientCity = "Shelbyville";
			client.StoreParameters();

			// A project in the group lets the rename and the delete be seen to reach the group's
			// projects.
			Project project = ProjectTestData.NewProject( name );
			string newName = ProjectTestData.Unique( "Renamed group" );
			client.Rename( newName );
			// A fresh lookup of the project by name shows the new group name, so renaming the
			// group also changes the group name its projects report.
			Assert.Equal( newName, Projects.GetProject( project.Name ).GetClientName() );
			// `Single` fails if the rename left zero or two groups with the new name.
			var renamed = Clients.GetClients().Cast<Client>().Single( c => c.Name == newName );
			renamed.Refresh();
			Assert.Equal( "Shelbyville", renamed.Parameters.ClientCity );
			Assert.Equal( 1, renamed.GetProjects().Count );

			// Deleting the group by its name removes its projects too, so the project lookup below
			// gives null.
			Clients.DeleteClient( newName );
			Assert.DoesNotContain( Clients.GetClients().Cast<Client>(), c => c.Name == newName );
			Assert.Null( Projects.GetProject( project.Name ) );
		}

		[Fact]
		public void ProjectIsCreatedWithItsDataAndLookedUpByNameAndId()
		{
			Client client = ProjectTestData.NewClient();
			var parameters = new ProjectParameters { ProjectCity = "Springfield", BuildingType = BuildingType.ConventionCenter, StyleGuideId = 1 };
			string name = ProjectTestData.Unique( "Project" );
			// `Master.Id` builds the shared base document the first time any test asks for it.
			Project created = Projects.CreateProject( name, "2024-07", client.Name, ProjectTestData.Master.Id, parameters );

			int id = created.GetId();
			Project byId = Projects.GetProject( id );
			Assert.Equal( name, byId.Name );
			Assert.Equal( "2024-07", byId.Number );
			Assert.Equal( client.Name, byId.GetClientName() );
			Assert.Equal( ProjectTestData.Master.Id, byId.GetBaseDocument().Id );
			Assert.Equal( "Springfield", byId.ProjectParameters.ProjectCity );
			Assert.Equal( BuildingType.ConventionCenter, byId.ProjectParameters.BuildingType );
			// The `StyleGuideId` of 1 set at create is read back through `GetStyleSheetID`.
			Assert.Equal( 1, byId.GetStyleSheetID() );
			// A unique id is given on create, and the lookups by id and by name agree on it.
			Assert.NotEqual( System.Guid.Empty, byId.ProjectParameters.UniqueId );
			Assert.Equal( byId.ProjectParameters.UniqueId, Projects.GetProject( name ).ProjectParameters.UniqueId );
			Assert.Contains( Projects.GetProjects().Cast<Project>(), p => p.Name == name );
			// The group is new, so exactly one project is listed under it.
			Assert.Equal( 1, Projects.GetProjects( client.Name ).Count );
			Assert.Equal( 0, byId.GetSectionCount() );
			// Lookups by an unknown name or by a negative id give null rather than throwing.
			Assert.Null( Projects.GetProject( ProjectTestData.Unique( "No such project" ) ) );
			Assert.Null( Projects.GetProject( -5 ) );
		}

		[Fact]
		public void ProjectIsRenamedMovedAndDeleted()
		{
			Project project = ProjectTestData.NewProject();
			// The second project names the first one as both its reference and its template.
			// `StoreParameters` stores that before the rename, so the rename has stored names to
			// rewrite.
			Project referrer = ProjectTestData.NewProject( project.GetClientName() );
			referrer.ProjectParameters.ReferencedProjectName = project.Name;
			referrer.ProjectParameters.TemplateProjectName = project.Name;
			referrer.StoreParameters();

			string newName = ProjectTestData.Unique( "Renamed" );
			// Renaming must also rewrite the names held in other projects' parameters; the
			// reloaded referrer shows both rewritten.
			project.Rename( newName );
			Assert.Equal( newName, Projects.GetProject( project.GetId() ).Name );
			Project reloaded = Projects.GetProject( referrer.GetId() );
			Assert.Equal( newName, reloaded.ProjectParameters.ReferencedProjectName );
			Assert.Equal( newName, reloaded.ProjectParameters.TemplateProjectName );
			// An empty name is rejected with `ArgumentNullException`, though the argument is not
			// null.
			Assert.Throws<System.ArgumentNullException>( () => project.Rename( "" ) );

			Client other = ProjectTestData.NewClient();
			// After `ChangeClient`, a lookup by the project's new name reports the other group.
			project.ChangeClient( other.Name );
			Assert.Equal( other.Name, Projects.GetProject( newName ).GetClientName() );

			// Its sections go with it.
			project.InsertSectionFromBaseDocument( ProjectTestData.SectionId, ProjectTestData.Master );
			// The count over all projects is taken after the insert. Deleting the project must
			// drop it by exactly the one section it held.
			int sections = Projects.GetAllProjectSectionCount();
			Projects.DeleteProject( project.GetId() );
			Assert.Null( Projects.GetProject( newName ) );
			Assert.Equal( sections - 1, Projects.GetAllProjectSectionCount() );
		}

		[Fact]
		public void ProjectSettingsAreStoredAndReadBack()
		{
			Project project = ProjectTestData.NewProject();
			ProjectParameters p = project.ProjectParameters;
			// A new project starts with required values missing; after the values below are
			// stored, the reloaded project reports none missing.
			Assert.True( project.AreAnyRequiredValuesMissing );
			p.ProjectAddress = "1 Main Street";
			// Country is left empty and the state is lowercase. `NormalizeCountryAndState`, given
			// a list with one country holding California, returns true. The reload then shows "ca"
			// stored as "California" and the empty country as "United States".
			p.ProjectCountry = "";
			p.ProjectState = "ca";
			p.ProjectUnits = ProjectUnits.Metric;
			p.SectionNumberFormat = SectionNumberSpacing.SpaceAfterSecondDigit;
			p.BuildingType = BuildingType.ConventionCenter;
			p.LeedLevel = LeedLevel.Gold;
			p.ConstructionBudget = ConstructionBudget.ZeroToOneMillion;
			p.KeynoteFileName = @"C:\keynotes.txt";
			p.IsKeynoteFileSyncEnabled = true;
			p.IsTemplate = true;
			var countries = new CountryCollection();
			var us = new Country( "United States", "US" );
			us.GetStates().Add( new State( "California", "CA", "US" ) );
			countries.Add( us );
			Assert.True( p.NormalizeCountryAndState( countries ) );
			project.StoreParameters();

			Project reloaded = Projects.GetProject( project.GetId() );
			ProjectParameters r = reloaded.ProjectParameters;
			Assert.Equal( "1 Main Street", r.ProjectAddress );
			Assert.Equal( "United States", r.ProjectCountry );
			Assert.Equal( "California", r.ProjectState );
			Assert.Equal( ProjectUnits.Metric, r.ProjectUnits );
			// The number format set through `SectionNumberFormat` is read back through
			// `GetSectionNumberSpacing`.
			Assert.Equal( SectionNumberSpacing.SpaceAfterSecondDigit, reloaded.GetSectionNumberSpacing() );
			Assert.Equal( LeedLevel.Gold, r.LeedLevel );
			Assert.Equal( @"C:\keynotes.txt", r.KeynoteFileName );
			Assert.True( r.IsKeynoteFileSyncEnabled );
			Assert.False( reloaded.AreAnyRequiredValuesMissing );

			// A template project is offered to the other projects of its MasterFormat.
			Project other = ProjectTestData.NewProject();
			// Because `IsTemplate` is set, the project is offered as a template to the other
			// project under MF04 but not under MF95. The other project, not a template, is not
			// offered. Reference lists offer other projects of the format, never the named project
			// itself.
			Assert.Contains( project.Name, Projects.GetTemplateProjectsCompatibleWith( other.Name, MasterFormat.MF04 ) );
			Assert.DoesNotContain( other.Name, Projects.GetTemplateProjectsCompatibleWith( project.Name, MasterFormat.MF04 ) );
			Assert.Contains( other.Name, Projects.GetReferenceProjectsCompatibleWith( project.Name, MasterFormat.MF04 ) );
			Assert.DoesNotContain( project.Name, Projects.GetReferenceProjectsCompatibleWith( project.Name, MasterFormat.MF04 ) );
			Assert.DoesNotContain( project.Name, Projects.GetTemplateProjectsCompatibleWith( other.Name, MasterFormat.MF95 ) );

			// Properties are set as strings. "42" reads back as the int 42 and as true. An unset
			// name reads as -1 and as false.
			Projects.SetProjectProperty( project.GetId(), "Answer", "42" );
			Assert.Equal( 42, Projects.GetProjectIntProperty( project.GetId(), "Answer" ) );
			Assert.Equal( -1, Projects.GetProjectIntProperty( project.GetId(), "Unset" ) );
			Assert.True( Projects.GetProjectBoolProperty( project.GetId(), "Answer" ) );
			Assert.False( Projects.GetProjectBoolProperty( project.GetId(), "Unset" ) );
			project.SetAssociatedSpecsIntactJob( "JOB1" );
			Assert.Equal( "JOB1", project.GetAssociatedSpecsIntactJob() );
		}

		[Fact]
		public void ProjectIsCopiedWithTheChosenParts()
		{
			Project project = ProjectTestData.NewProject();
			project.InsertSectionFromBaseDocument( ProjectTestData.SectionId, ProjectTestData.Master );
			var note = new ProjectNote( project, -1, 0, "099123", "alice", "Paint", "Check colours", 0 );
			// The date is set before storing so the reply below can reuse it. The reply's parent
			// is `note.ID` as read after `AddProjectNote`.
			note.SetDate();
			project.AddProjectNote( note );
			project.AddProjectNote( new ProjectNote( project, -1, note.ID, "099123", "bob", "Re: Paint", "Done", note.Date ) );

			string path = System.IO.Path.GetTempFileName();
			System.IO.File.WriteAllText( path, "door schedule" );
			// The file is written to a temp path and read by `GetProperties` before it is stored.
			// The temp file is deleted before copying, so the copy checks run while the file is no
			// longer on disk.
			var file = new ProjectFile( project, path, "doors.txt", "", "Doors", 13 );
			file.GetProperties();
			project.StoreProjectFile( file );
			// The association is added after the file is stored and is stored by `Update`; the
			// copy must carry it.
			file.AssemblyList.Add( "Interior Doors" );
			file.Update();
			System.IO.File.Delete( path );

			string full = ProjectTestData.Unique( "Copy" );
			// With the first, fourth and fifth flags true and the second and third false, the copy
			// gets the section, both notes and the file.
			Projects.CopyProject( project.GetId(), full, "C-1", true, false, false, true, true );
			Project copy = Projects.GetProject( full );
			Assert.Equal( "C-1", copy.Number );
			Assert.Equal( project.GetClientName(), copy.GetClientName() );
			Assert.Equal( 1, copy.GetSectionCount() );
			ProjectNoteCollection notes = copy.GetProjectNotes();
			Assert.Equal( 2, notes.ProjectNotes.Count );
			ProjectNote copiedNote = notes.ProjectNotes.Single( n => n.Summary == "Paint" );
			// The copied reply points at the copied note's ID, so parent links are kept in the
			// copy.
			Assert.Equal( copiedNote.ID, notes.ProjectNotes.Single( n => n.Summary == "Re: Paint" ).ParentID );
			ProjectFile copiedFile = copy.GetProjectFiles().Projectfiles.Single();
			// The copied file gets an ID of its own.
			Assert.NotEqual( file.ID, copiedFile.ID );
			// `GetFileAssociations` fills the association list of the file object passed in, which
			// is then compared.
			copy.GetFileAssociations( copiedFile );
			Assert.Equal( new[] { "Interior Doors" }, copiedFile.AssemblyList );

			string bare = ProjectTestData.Unique( "Bare copy" );
			// With every flag false, the copy has no sections, notes or files.
			Projects.CopyProject( project.GetId(), bare, "C-2", false, false, false, false, false );
			Assert.Equal( 0, Projects.GetProject( bare ).GetSectionCount() );
			Assert.Empty( Projects.GetProject( bare ).GetProjectNotes().ProjectNotes );
			Assert.Empty( Projects.GetProject( bare ).GetProjectFiles().Projectfiles );
		}
	}
}
