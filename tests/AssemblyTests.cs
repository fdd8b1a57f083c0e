using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.Integration.Assemblies;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// Data of the assembly and binding tests, made through the library's own classes: a custom
	/// base document with one division and custom (licensed) sections with tags, a project on it
	/// holding those sections, and binding rows as the host's binding editor writes them.
	/// </summary>
	internal sealed class BindingWorld
	{
		public BaseDocument BaseDoc;
		public Project Project;
		/// <summary>
		/// Letters only: digits in a section title would be read as the section's number.
		/// </summary>
		public string Suffix = new string( Guid.NewGuid().ToString( "N" ).Substring( 0, 8 ).Select( c => char.IsDigit( c ) ? (char) ( 'g' + c - '0' ) : c ).ToArray() );

		/// <summary>
		/// Sections 1000 "Walls …" (tags 5 WALL, 6 under 5 BRICK) and 2000 "Doors …" (tag 5 DOOR),
		/// both custom, i.e. shown; the project holds both.
		/// </summary>
		public BindingWorld( string client = null, bool clientBindings = false )
		{
			BaseDoc = BaseDocuments.Create( "BX Bind " + Suffix, "bxbind" + Suffix, MasterFormat.MF04, "Q1 2026",
				BaseDocuments.GetNextCustomBaseDocumentId() );
			BaseDoc.GetDivisions().Add( new BaseDocumentDivision( 1, "General", BaseDoc ) );
			BaseDoc.StoreDivisions();
			AddSection( 1000, "Walls " + Suffix, SectionLicenseStatus.Custom, "WALL", "BRICK" );
			AddSection( 2000, "Doors " + Suffix, SectionLicenseStatus.Custom, "DOOR" );

			if ( client != null )
				Clients.CreateClient( client, new ClientParameters() );
			var parameters = new ProjectParameters { UsesProjectGroupBindings = clientBindings };
			Project = Projects.CreateProject( "BX Project " + Suffix, "P" + Suffix, client ?? "", BaseDoc.Id, parameters );
			Project.InsertSectionFromBaseDocument( 1000, BaseDoc );
			Project.InsertSectionFromBaseDocument( 2000, BaseDoc );
		}

		public void AddSection( long id, string title, SectionLicenseStatus status, params string[] tagTexts )
		{
			var section = new BaseDocumentSection( 1, id, title, "1", "0", BaseDoc );
			var tags = new TagCollection( section );
			for ( int i = 0; i < tagTexts.Length; i++ )
				tags.Add( new BaseDocumentTag( tags, 5 + i, i == 0 ? 4 : 5, TagType.None, i, tagTexts[i], tagTexts[i], string.Empty ) );
			section.SetTags( tags );
			section.SetContent( @"{\rtf1 " + title + "}" );
			section.LicenseStatus = status;
			section.NextTagId = 5 + tagTexts.Length;
			section.StyleFlag = BaseDocumentSection.StyleFlagValue_EnableAutoFormatting;
			section.OriginBaseDocumentId = BaseDoc.Id;
			section.SectionFormatVersion = 1;
			BaseDoc.AddSection( section );
		}

		/// <summary>
		/// One BindingData row, as the binding editor of the host stores it.
		/// </summary>
		public void Bind( string client, string value, long section, int tagId )
		{
			Execute( "INSERT INTO BindingData (DocType, ClientName, BindingValue, SectionNumber, SectionOrigin, TagId) " +
				"VALUES (@docType, @client, @value, @section, @origin, @tag)",
				"@docType", BaseDoc.Id, "@client", client, "@value", value, "@section", section, "@origin", BaseDoc.Id, "@tag", tagId );
		}

		public static object Execute( string sql, params object[] nameValues )
		{
			return SpecServerFixture.Scalar( DatabaseNames.EspecsData, sql, nameValues );
		}
	}

	/// <summary>
	/// A host's assembly source: a model with a fixed list of assemblies, its id kept in memory.
	/// </summary>
	internal sealed class ModelAssemblySource : AssemblySource
	{
		private string id;
		public AssemblyCollection Model = new AssemblyCollection();

		public override AssemblyCollection GetAssemblies() { return Model; }
		public override AssemblyCollection GetMaterialAssemblies() { return new AssemblyCollection(); }
		public override List<string> GetMaterialFromAssembly( Assembly assembly ) { return new List<string>(); }
		public override void ShowAssembly( Assembly assembly ) { }
		public override string GetId() { return id; }
		public override void SetId( string uniqueId ) { id = uniqueId; }
	}

	[Collection( "SpecServer" )]
	public class AssemblyTests
	{
		/// <summary>
		/// The code list of the binding tests: B Shell (0), B20 Exterior Enclosure (1, Walls),
		/// B2010 Exterior Walls and B2020 Exterior Windows (2, Walls), B2010100 Brick Veneer Walls (3, Walls), C10 Interior Construction
		/// (1, Doors), C1020 Interior Doors (2, Doors).
		/// </summary>
		internal static void LoadCodes()
		{
			string xml = Path.GetTempFileName(), codes = Path.GetTempFileName();
			File.WriteAllText( xml, "<ArrayOfAssemblyCategory><AssemblyCategory Id=\"1\" Name=\"Walls\" Discipline=\"Architecture\" />" +
				"<AssemblyCategory Id=\"2\" Name=\"Doors\" Discipline=\"Architecture\" /></ArrayOfAssemblyCategory>" );
			File.WriteAllLines( codes, new[]
			{
				"B\tShell\t0", "B20\tExterior Enclosure\t1\t1", "B2010\tExterior Walls\t2\t1", "B2010\tDuplicate Walls\t2\t1", "B2010100\tBrick Veneer Walls\t3\t1",
				"", "B2020\tExterior Windows\t2\t1", "B2030\tExterior Doors\tx", "B30\tRoofing\t1\tnone",
				"C10\tInterior Construction\t1\t2", "C1020\tInterior Doors\t2\t2",
			} );
			AssemblyCategories.StoreAssemblyCategories( xml );
			AssemblyCodes.SetAssemblyCodes( AssemblyCodes.ReadAssemblyCodesFromFile( codes ) );
			File.Delete( xml );
			File.Delete( codes );
		}

		[Fact]
		public void CodesAndCategoriesLoadedFromFilesAreReadBack()
		{
			LoadCodes();

			Assert.Equal( new[] { "1 Walls Architecture", "2 Doors Architecture" },
				AssemblyCategories.GetAssemblyCategories().Cast<AssemblyCategory>().Select( c => c.Id + " " + c.Name + " " + c.Discipline ) );
			Assert.Equal( 2, Convert.ToInt32( BindingWorld.Execute( "SELECT COUNT(*) FROM AssemblyCategories" ) ) );
			// Categories written to XML load back the same.
			string xml = Path.GetTempFileName();
			using ( var writer = new StreamWriter( xml ) )
				new System.Xml.Serialization.XmlSerializer( typeof( AssemblyCategoryCollection ) ).Serialize( writer, AssemblyCategories.GetAssemblyCategories() );
			AssemblyCategories.StoreAssemblyCategories( xml );
			File.Delete( xml );
			Assert.Equal( "Doors", AssemblyCategories.GetAssemblyCategories().GetCategoriesByDiscipline( "ARCHITECTURE" )[1].Name );
			Assert.Equal( 2, Convert.ToInt32( BindingWorld.Execute( "SELECT COUNT(*) FROM AssemblyCategories" ) ) );
			// The first line of a code wins; a bad level or category drops the line.
			Assert.Equal( new[] { "B Shell 0 ", "B20 Exterior Enclosure 1 Walls", "B2010 Exterior Walls 2 Walls",
				"B2010100 Brick Veneer Walls 3 Walls", "B2020 Exterior Windows 2 Walls", "C10 Interior Construction 1 Doors", "C1020 Interior Doors 2 Doors" },
				AssemblyCodes.GetAssemblyCodes().Select( c => c.Code + " " + c.Description + " " + c.Level + " " + c.CategoryName ) );

			// Storing again replaces the whole list.
			var one = new AssemblyCodeCollection();
			one.Add( new AssemblyCode( "D", "Services", 0 ) );
			AssemblyCodes.SetAssemblyCodes( one );
			AssemblyCode only = AssemblyCodes.GetAssemblyCodes().Single();
			Assert.Equal( "D - Services", only.ToString() );
			Assert.Equal( -1, only.CategoryId );

			// An empty description keeps the level and category in their own fields.
			string file = Path.GetTempFileName();
			File.WriteAllLines( file, new[] { "E\t\t1\t4" } );
			AssemblyCode blank = AssemblyCodes.ReadAssemblyCodesFromFile( file ).Single();
			File.Delete( file );
			Assert.Equal( "E  1 4", blank.Code + " " + blank.Description + " " + blank.Level + " " + blank.CategoryId );
		}

		[Fact]
		public void CodeIsChosenFromTheCategoryTreeButNotAtLevelZero()
		{
			LoadCodes();
			using ( var form = new AssemblyCodeForm( "", "Walls" ) )
			{
				var shown = new List<string>();
				bool levelZeroAccepted = true;
				form.Shown += ( s, e ) =>
				{
					var tree = (TreeView) form.Controls.Find( "treeViewCodes", true ).Single();
					var ok = (Button) form.Controls.Find( "buttonOK", true ).Single();
					Action<TreeNodeCollection> walk = null;
					walk = nodes => { foreach ( TreeNode node in nodes ) { shown.Add( node.Text.Split( ' ' )[0] ); walk( node.Nodes ); } };
					walk( tree.Nodes );
					TreeNode shell = tree.Nodes[0].Nodes[0];
					tree.SelectedNode = shell;
					levelZeroAccepted = ok.Enabled;
					tree.SelectedNode = shell.Nodes[0];
					ok.PerformClick();
				};
				Assert.Equal( DialogResult.OK, form.ShowDialog() );
				// The filter keeps the Walls codes and the level-0 code above them.
				Assert.Equal( new[] { "Assembly", "B", "B20", "B2010", "B2010100", "B2020" }, shown );
				Assert.False( levelZeroAccepted );
				Assert.Equal( "B20 - Exterior Enclosure", form.SelectedCode.ToString() );
				Assert.Equal( "Walls", form.SelectedCategory );
			}
		}

		[Fact]
		public void CustomFieldsAreStoredFromAFileAndReadAsBpmFields()
		{
			string file = Path.GetTempFileName();
			File.WriteAllText( file, "<Fields><Field Name=\"Fire Rating\" /></Fields>" );
			CustomFields.SetCustomFields( "BPMFields", "1", file );
			Assert.Equal( "<Fields><Field Name=\"Fire Rating\" /></Fields>", CustomFields.GetCustomFieldsAsString() );

			File.WriteAllText( file, "<Fields />" );
			CustomFields.SetCustomFields( "BPMFields", "2", file );
			File.WriteAllText( file, "<Other />" );
			CustomFields.SetCustomFields( "Other Fields", "1", file );
			Assert.Equal( "<Fields />", CustomFields.GetCustomFieldsAsString() );
			File.Delete( file );

			Assert.Throws<ArgumentException>( () => CustomFields.SetCustomFields( "BPMFields", "3", file ) );
			Assert.Equal( "<Fields />", CustomFields.GetCustomFieldsAsString() );
		}

		internal static Assembly Wall()
		{
			var wall = new Assembly( "B2010", "Exterior Walls", "Generic 200mm", "Basic Wall", "Walls", 3 );
			wall.Parameters.Add( "Fire Rating", "2 HR" );
			return wall;
		}

		[Fact]
		public void ModelBoundToAProjectExportsItsAssemblies()
		{
			var world = new BindingWorld();
			var source = new ModelAssemblySource();
			Assert.Null( source.GetEspecsProject() );
			Assert.Equal( "e-SPECS project not set.", Assert.Throws<Exception>( () => source.ExportAssemblies() ).Message );

			source.SetEspecsProject( world.Project );
			Assert.False( string.IsNullOrEmpty( source.GetId() ) );
			Assert.Equal( world.Project.GetId(), source.GetEspecsProject().GetId() );

			source.Model.Add( Wall() );
			source.Model.Add( new Assembly( "C1020", "Interior Doors", "36x84", "Single Flush", "Doors", 2 ) );
			source.ExportAssemblies();

			AssemblyCollection stored = world.Project.GetAssemblies();
			Assert.Equal( new[] { "B2010 Exterior Walls Generic 200mm Basic Wall Walls 3", "C1020 Interior Doors 36x84 Single Flush Doors 2" },
				stored.Cast<Assembly>().Select( a => string.Join( " ", a.Code, a.Description, a.TypeName, a.Family, a.Category, a.Count ) ) );
			Assert.Equal( "2 HR", stored[0].Parameters["Fire Rating"] );
			Assert.Equal( 0, stored[1].Parameters.Count );

			// A new export replaces the earlier one; a failing source leaves it in place.
			source.Model.Remove( source.Model[1] );
			source.ExportAssemblies();
			Assert.Equal( new[] { "B2010" }, world.Project.GetAssemblies().Cast<Assembly>().Select( a => a.Code ) );
			AssemblyCollection model = source.Model;
			source.Model = null;
			Assert.Throws<Exception>( () => source.ExportAssemblies() );
			Assert.Equal( 1, world.Project.GetAssemblies().Count );
			// Cancel in the progress window stops the export after the earlier one was cleared.
			source.Model = model;
			using ( var progress = new Belmebex.Base.Forms.WorkerForm() )
			{
				progress.Show();
				source.ProgressForm = progress;
				( (Button) progress.CancelButton ).PerformClick();
				Assert.Throws<OperationCanceledException>( () => source.ExportAssemblies() );
			}
			source.ProgressForm = null;
			Assert.Equal( 0, world.Project.GetAssemblies().Count );
			source.ExportAssemblies();

			// A second model of the same project adds its own assemblies.
			var other = new ModelAssemblySource();
			other.SetEspecsProject( world.Project );
			other.Model.Add( new Assembly( "C1020", "Interior Doors", "36x84", "Single Flush", "Doors", 1 ) );
			other.ExportAssemblies();
			Assert.Equal( 2, world.Project.GetAssemblies().Count );

			source.ClearExportedAssemblies();
			Assert.Equal( new[] { "C1020" }, world.Project.GetAssemblies().Cast<Assembly>().Select( a => a.Code ) );
			Assert.Equal( world.Project.GetId(), source.GetEspecsProject().GetId() );
			source.ClearAllData();
			Assert.Null( source.GetEspecsProject() );
			world.Project.DeleteAssemblies();
			Assert.Equal( 0, world.Project.GetAssemblies().Count );
		}

		[Fact]
		public void AssociationDialogSavesExportsAndImportsSectionLinks()
		{
			LoadCodes();
			var world = new BindingWorld();
			var source = new ModelAssemblySource();
			source.SetEspecsProject( world.Project );
			source.Model.Add( Wall() );
			source.ExportAssemblies();
			string walls = "Walls " + world.Suffix, file = Path.Combine( Path.GetTempPath(), "bx-" + world.Suffix + ".csv" );

			// The user picks the exported assembly, checks the walls section, exports, then saves on Done.
			using ( var form = new AssemblyToSectionAssociationForm { ProjectID = world.Project.GetId() } )
			{
				form.Show();
				var assemblies = FormDriver.Get<CheckedListBox>( form, "CheckedlistBoxAssemblies" );
				var sections = FormDriver.Get<CheckedListBox>( form, "checkedListBoxSections" );
				Assert.Equal( new[] { "B2010 - Exterior Walls" }, assemblies.Items.Cast<object>().Select( i => i.ToString() ) );
				assemblies.SelectedIndex = 0;
				// The walls section is selected, then checked with the space bar.
				sections.SelectedIndex = sections.FindStringExact( walls );
				PressSpace( sections );
				ChooseFile( FormDriver.Get<FileDialog>( form, "saveFileDialog1" ), file, () => FormDriver.Call( form, "buttonExport_Click" ) );
				Assert.Equal( new[] { "Save Section Association changes?" }, FormDriver.Answer( () => FormDriver.Call( form, "buttonClose_Click" ), DialogResult.Yes ) );
			}
			Assert.Equal( new[] { walls }, world.Project.GetAllAssociatedSections()["B2010"] );
			Assert.Equal( new[] { "ES80", "B2010,001000,B2010 - Exterior Walls," + walls }, File.ReadAllLines( file ) );

			// Imported into the project without links, the file's rows are linked again when saved.
			world.Project.RemoveSectionAssociations();
			using ( var form = new AssemblyToSectionAssociationForm { ProjectID = world.Project.GetId() } )
			{
				form.Show();
				ChooseFile( FormDriver.Get<FileDialog>( form, "openFileDialog1" ), file, () => FormDriver.Call( form, "buttonImport_Click" ) );
				FormDriver.Answer( () => FormDriver.Call( form, "buttonClose_Click" ), DialogResult.Yes );
			}
			Assert.Equal( new[] { walls }, world.Project.GetAllAssociatedSections()["B2010"] );
			File.Delete( file );
		}

		/// <summary>
		/// Sends the space bar's key messages to the control, as the message loop hands them on.
		/// </summary>
		private static void PressSpace( Control control )
		{
			foreach ( int message in new[] { 0x100, 0x102, 0x101 } )   // WM_KEYDOWN, WM_CHAR, WM_KEYUP
				typeof( Control ).GetMethod( "WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance )
					.Invoke( control, new object[] { Message.Create( control.Handle, message, (IntPtr) Keys.Space, (IntPtr) 1 ) } );
		}

		/// <summary>
		/// Runs the action, typing the path into the file dialog it opens and pressing its Open/Save button.
		/// </summary>
		private static void ChooseFile( FileDialog dialog, string path, Action action )
		{
			var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
			using ( var timer = new Timer { Interval = 50 } )
			{
				timer.Tick += ( sender, e ) =>
				{
					var name = (ComboBox) typeof( FileDialog ).GetField( "fileNameComboBox", flags ).GetValue( dialog );
					if ( name == null || !name.Visible )
						return;
					timer.Stop();
					name.Text = path;
					( (Button) typeof( FileDialog ).GetField( "openSaveButton", flags ).GetValue( dialog ) ).PerformClick();
				};
				timer.Start();
				action();
			}
		}

		[Fact]
		public void SectionsAssociatedWithAssemblyCodesAreReadAndRemoved()
		{
			LoadCodes();
			var world = new BindingWorld();
			Project project = world.Project;
			project.InsertSectionAssociation( "1000", "B2010" );
			project.InsertSectionAssociation( "2000", "B2010" );
			project.InsertSectionAssociation( "2000", "C1020" );

			Assert.Equal( new[] { "1000 Walls " + world.Suffix + " (By Association)", "2000 Doors " + world.Suffix + " (By Association)" },
				project.GetAssociatedSections( "B2010" ).Cast<Section>().Select( s => s.Id + " " + s.GetTitle() ).OrderBy( t => t ) );
			Dictionary<string, List<string>> all = project.GetAllAssociatedSections();
			Assert.Equal( new[] { "Doors " + world.Suffix, "Walls " + world.Suffix }, all["B2010"].OrderBy( t => t ) );
			Assert.Equal( new[] { "Doors " + world.Suffix }, all["C1020"] );
			var assemblies = new AssemblyCollection();
			project.GetSectionAssociations( ref assemblies );
			Assert.Equal( new[] { "B2010 Exterior Walls Doors", "B2010 Exterior Walls Walls", "C1020 Interior Doors Doors" },
				assemblies.Cast<Assembly>().Select( a => a.Code + " " + a.Description + " " + a.TypeName.Split( ' ' )[0] ).OrderBy( t => t ) );

			project.RemoveSectionAssociations();
			Assert.Empty( project.GetAllAssociatedSections() );
			Assert.Equal( 0, project.GetAssociatedSections( "B2010" ).Count );
		}
	}
}
