/*
 * Checks how bindings reach sections and tags for a project whose group has bindings of its own.
 * GroupWorld loads the assembly codes, then builds a BindingWorld that binds group keys to tags of
 * sections 1000 and 2000 and a SYSTEM key to section 2000. Most facts start from it and add
 * bindings of their own. Section titles carry the world's Suffix, so expected strings are built
 * with it. One internal Project step and the grid's validation handler are called through
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belmebex.Base.Collections;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.Integration.Assemblies;
using Belmebex.Integration.Bindings;
using Belmebex.Integration.Keynotes;
using Belmebex.Integration.SectionRefresh;
using Belmebex.Reporting;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// Bindings: binding sets, call-offs, the keynote binding dialogs, the imported-binding
	/// grid, the binding tree and the bindings report, on a project of a project group that uses
	/// its own bindings.
	/// </summary>
	[Collection( "SpecServer" )]
	public class BindingTests
	{
		/// <summary>
		/// A parameter-value key in the form code::PARAMETER::name::value. It is expected to sort
		/// before "EXTERIOR ENCLOSURE" in both the key list and the report.
		/// </summary>
		private const string FireRating = "B2010::PARAMETER::FIRE RATING::2 HR";

		/// <summary>
		/// Group bindings: "EXTERIOR ENCLOSURE" (B20) to section 1000 tags 5 and 6, the wall's fire
		/// rating to section 2000 tag 5; the SYSTEM set binds "EXTERIOR WALLS" to section 2000.
		/// </summary>
		private static BindingWorld GroupWorld( out string group )
		{
			AssemblyTests.LoadCodes();
			group = "BX Group " + Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
			// The facts then find the project's binding set under this group's name, as the first
			// fact checks through ClientName.
			var world = new BindingWorld( group, true );
			world.Bind( group, "EXTERIOR ENCLOSURE", 1000, 5 );
			world.Bind( group, "EXTERIOR ENCLOSURE", 1000, 6 );
			world.Bind( group, FireRating, 2000, 5 );
			// SYSTEM is a separate binding set on the same base document, and its key must stay
			// out of the group's set.
			world.Bind( "SYSTEM", "EXTERIOR WALLS", 2000, 5 );
			return world;
		}

		/// <summary>
		/// Joins the section's selected project tags as id:origin, such as "5:Bindings,6:Bindings".
		/// OfType skips tags that are not ProjectTag.
		/// </summary>
		internal static string Selected( Section section )
		{
			return string.Join( ",", section.GetTags().Cast<Tag>().OfType<ProjectTag>()
				.Where( t => t.Selected ).Select( t => t.Id + ":" + t.SelectionOrigin ) );
		}

		[Fact]
		public void ModelAssembliesFindTheirBoundSectionsAndTags()
		{
			string group;
			BindingWorld world = GroupWorld( out group );
			BindingSet set = world.Project.GetBindingSet();
			Assert.Equal( group, set.ClientName );
			Assert.Equal( world.BaseDoc.Id, set.BaseDocumentId );
			Assert.Equal( new[] { FireRating, "EXTERIOR ENCLOSURE" }, set.GetBindingKeys().Cast<BindingKey>().Select( k => k.Key ) );
			Assert.Equal( new[] { "EXTERIOR WALLS" },
				BindingSets.GetBindingSet( world.BaseDoc.Id, "SYSTEM" ).GetBindingKeys().Cast<BindingKey>().Select( k => k.Key ) );

			// A code without a key of its own inherits its parent code's key, one level up only.
			BindingKey key;
			Assert.True( set.TryGetBindingKey( "Exterior Walls", out key ) );
			Assert.Equal( "EXTERIOR ENCLOSURE", key.Key );
			// Passing false turns the parent fallback off, so the same lookup fails. Interior
			// Doors finds no key either way.
			Assert.False( set.TryGetBindingKey( "Exterior Walls", out key, false ) );
			Assert.False( set.TryGetBindingKey( "Interior Doors", out key ) );

			// The two bindings to section 1000 come back as one bound section holding both tags;
			// Single throws if there were two.
			BoundSection bound = (BoundSection) set.GetBindingKeys()["EXTERIOR ENCLOSURE"].GetBoundSections().Cast<Section>().Single();
			Assert.Equal( "1000 Walls " + world.Suffix, bound.Id + " " + bound.GetTitle() );
			// Each tag renders as id, value and parent id. Tag 5 has an empty parent, hence "5
			// WALL ", and tag 6 has parent 5.
			Assert.Equal( new[] { "5 WALL ", "6 BRICK 5" },
				bound.GetBoundTags().Cast<Tag>().Select( t => t.Id + " " + t.GetValue() + " " + t.GetParentID() ) );

			var model = new AssemblyCollection();
			model.Add( AssemblyTests.Wall() );
			model.Add( new Assembly( "C1020", "Interior Doors", "36x84", "Single Flush", "Doors", 2 ) );
			// From this model, sections 1000 (tags 5 and 6) and 2000 (tag 5, the FireRating tag)
			// are expected, each selection with origin Bindings. The Interior Doors assembly adds
			// no section.
			SectionCollection sections = set.GetProjectSections( model, world.Project );
			Assert.Equal( new[] { "1000 5:Bindings,6:Bindings", "2000 5:Bindings" },
				sections.Cast<Section>().OrderBy( s => s.Id ).Select( s => s.Id + " " + Selected( s ) ) );
		}

		[Fact]
		public void CalloffsFollowTheBindingsOfExportedAssemblies()
		{
			string group;
			BindingWorld world = GroupWorld( out group );
			Project project = world.Project;
			// Before any export, the doors section is not called for.
			Assert.False( project.GetSection( 2000 ).IsCalledFor() );

			var source = new ModelAssemblySource();
			source.SetEspecsProject( project );
			source.Model.Add( AssemblyTests.Wall() );
			source.ExportAssemblies();

			// Without assemblies only the parameter values call sections off.
			project.SetCalloffsFromBindings( false );
			Assert.Equal( new long[] { 2000 }, project.GetCalloffSections().Cast<Section>().Select( s => s.Id ) );
			// The wall itself is bound through its parent code only, which the server does not follow.
			project.SetCalloffsFromBindings( true );
			Assert.Equal( new long[] { 2000 }, project.GetCalloffSections().Cast<Section>().Select( s => s.Id ) );
			// Binding EXTERIOR WALLS directly gives the wall a key of its own, and section 1000
			// joins the call-offs below.
			world.Bind( group, "EXTERIOR WALLS", 1000, 6 );
			// A called-off section that is not licensed in its base document is not listed.
			world.AddSection( 3000, "Unlicensed " + world.Suffix, SectionLicenseStatus.Unlicensed, "PIPE" );
			world.Bind( group, "EXTERIOR WALLS", 3000, 5 );
			project.SetCalloffsFromBindings( true );
			CalloffSectionCollection calloffs = project.GetCalloffSections();
			// The ids are sorted before comparing, so the collection's own order is not part of
			// the check.
			Assert.Equal( new long[] { 1000, 2000 }, calloffs.Cast<Section>().Select( s => s.Id ).OrderBy( id => id ) );
			// ContainsSection takes the section id together with the base document id.
			Assert.True( calloffs.ContainsSection( 1000, world.BaseDoc.Id ) );

			ProjectSection walls = project.GetSection( 1000 );
			Assert.True( walls.IsCalledFor() );
			// After the update only tag 6 is selected, the tag EXTERIOR WALLS binds directly. Tag
			// 5, reached only through the parent code's key, stays unselected.
			walls.UpdateChecklistFromBindings();
			Assert.Equal( "6:Bindings", Selected( project.GetSection( 1000 ) ) );
		}

		[Fact]
		public void UnboundExportedAssemblyTakesItsBoundParentsCode()
		{
			string group;
			BindingWorld world = GroupWorld( out group );
			world.Bind( group, "EXTERIOR WALLS", 1000, 6 );
			var source = new ModelAssemblySource();
			source.SetEspecsProject( world.Project );
			// B2010100 has no key of its own, and its 1 HR fire rating differs from the bound 2 HR
			// value.
			var veneer = new Assembly( "B2010100", "Brick Veneer Walls", "Brick 90", "Basic Wall", "Walls", 1 );
			veneer.Parameters.Add( "Fire Rating", "1 HR" );
			source.Model.Add( veneer );
			source.ExportAssemblies();

			// Section refresh (RefreshSectionsForm) calls this internal step first.
			typeof( Project ).GetMethod( "AdjustExportedAssemblies", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ).Invoke( world.Project, null );

			// The adjusted assembly is expected to carry code B2010 and description Exterior
			// Walls, while its own Fire Rating stays 1 HR.
			Assembly adjusted = world.Project.GetAssemblies().Cast<Assembly>().Single();
			Assert.Equal( "B2010 Exterior Walls 1 HR", adjusted.Code + " " + adjusted.Description + " " + adjusted.Parameters["Fire Rating"] );
		}

		[Fact]
		public void BindingsReportListsEachBindingWithItsSectionAndTag()
		{
			string group;
			BindingWorld world = GroupWorld( out group );
			// Section 9000, tag 7 yields a row whose title and tag text are empty, yet it still
			// lists the key, section number and tag id.
			world.Bind( group, "EXTERIOR ENCLOSURE", 9000, 7 );
			var report = new BindingsReport( world.BaseDoc.GetDbName(), world.BaseDoc.Id, group );
			DataTable data = report.GetReportData();

			Assert.Equal( new[] { "Binding Value", "Section Number", "Section Title", "Tag ID", "Tag" },
				data.Columns.Cast<DataColumn>().Select( c => c.ColumnName ) );
			// The rows are expected ordered by binding value, then section, then tag id, each row
			// joined with "|".
			Assert.Equal( new[]
			{
				FireRating + "|2000|Doors " + world.Suffix + "|5|DOOR",
				"EXTERIOR ENCLOSURE|1000|Walls " + world.Suffix + "|5|WALL",
				"EXTERIOR ENCLOSURE|1000|Walls " + world.Suffix + "|6|BRICK",
				"EXTERIOR ENCLOSURE|9000||7|",
			}, data.Rows.Cast<DataRow>().Select( r => string.Join( "|", r.ItemArray ) ) );
			Assert.True( report.WorkSheetName.Length <= ReportConstants.WorksheetMaxCharacters );
			Assert.Equal( "e-SPECS Bindings Report", report.Title );
		}

		[Fact]
		public void KeynoteBindingDialogsOfferOnlySelectedUnboundKeynotes()
		{
			var world = new BindingWorld();
			MasterKeynoteSet keynotes = world.BaseDoc.GetKeynotes();
			// The true argument marks each new keynote selected; ModifyKeynote below passes false
			// in the same place to clear it.
			keynotes.AddNewKeynote( 1000, "B", 1, "WALL TIES", true, -1, keynotes.NewKeynoteOrigin );
			keynotes.AddNewKeynote( 1000, "B", 2, "WEEP VENTS", true, -1, keynotes.NewKeynoteOrigin );
			string[] walls = keynotes.GetKeynotesBySection( 1000 ).Cast<Keynote>().Select( k => k.Key ).OrderBy( k => k ).ToArray();
			Assert.True( walls.Length >= 2 );
			Keynote door = keynotes.GetKeynotesBySection( 2000 ).Cast<Keynote>().Single();
			// The doors keynote is rewritten with every field kept except that flag.
			keynotes.ModifyKeynote( 2000, door.Id, door.Suffix, door.SuffixModifier, door.Value, false, door.TagId, door.Origin );
			// The doors section has no selected keynote, so only the walls section is offered.
			var sections = new List<BaseDocumentSection> { world.BaseDoc.GetSection( 2000 ), world.BaseDoc.GetSection( 1000 ) };

			// The creation mode is saved as a setting before each dialog is built, and the
			// dialog's state is read right after construction. In this mode every selected walls
			// keynote except walls[0], passed as already taken, is offered.
			new KeynoteBindingFormSettings { BindingCreationMode = KeynoteBindingCreationMode.CreateBindingsForAllKeynotesInSection }.Save();
			using ( var add = new KeynoteBindingAddForm( sections, new List<string> { walls[0] } ) )
				Assert.Equal( walls.Skip( 1 ), add.SelectedKeynotes.Select( k => k.Key ).OrderBy( k => k ) );
			// In specific-keynote mode exactly one keynote is offered, and it is one of the walls
			// keynotes.
			new KeynoteBindingFormSettings { BindingCreationMode = KeynoteBindingCreationMode.CreateBindingsForSpecificKeynote }.Save();
			using ( var add = new KeynoteBindingAddForm( sections ) )
				Assert.Contains( add.SelectedKeynotes.Single().Key, walls );

			// The change-key dialog picks the one walls keynote left out of the passed list, the
			// last in sort order. For doors, with no selected keynote, it picks none.
			using ( var change = new KeynoteBindingChangeKeyForm( world.BaseDoc.GetSection( 1000 ), walls.Take( walls.Length - 1 ).ToList() ) )
				Assert.Equal( walls.Last(), change.SelectedKeynote.Key );
			using ( var change = new KeynoteBindingChangeKeyForm( world.BaseDoc.GetSection( 2000 ), new List<string>() ) )
				Assert.Null( change.SelectedKeynote );
		}

		[Fact]
		public void ImportedBindingDocumentsMapToLocalDocuments()
		{
			var world = new BindingWorld();
			using ( var grid = new ImportedBindingBaseDocSelectorGridView() )
			{
				// Id 999999 matches no local master, so its row shows "(None)" and maps to -1; the
				// world's id maps to itself.
				grid.SetBaseDocumentIDs( MasterFormat.MF04, new[] { world.BaseDoc.Id, 999999 } );
				Assert.Equal( world.BaseDoc.GetName(), grid.Rows[0].Cells[1].Value );
				Assert.Equal( "(None)", grid.Rows[1].Cells[1].Value );
				Dictionary<int, int> map = grid.GetBaseDocumentAssociations();
				Assert.Equal( world.BaseDoc.Id, map[world.BaseDoc.Id] );
				Assert.Equal( -1, map[999999] );

				// A target another row has already is refused; several rows may stay at "(None)".
				var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
				// choose validates cell (1, 1) with a given value. It builds the event args
				// through their non-public constructor, invokes OnCellValidating, and returns true
				// when the edit is not cancelled.
				Func<string, bool> choose = target =>
				{
					var e = (System.Windows.Forms.DataGridViewCellValidatingEventArgs) Activator.CreateInstance( typeof( System.Windows.Forms.DataGridViewCellValidatingEventArgs ), flags, null, new object[] { 1, 1, target }, null );
					typeof( ImportedBindingBaseDocSelectorGridView ).GetMethod( "OnCellValidating", flags ).Invoke( grid, new object[] { e } );
					return !e.Cancel;
				};
				// Picking the master row 0 already holds is cancelled, and Answer returns exactly
				// one entry; picking "(None)" passes and Answer returns none.
				Assert.Single( FormDriver.Answer( () => Assert.False( choose( world.BaseDoc.GetName() ) ) ) );
				Assert.Empty( FormDriver.Answer( () => Assert.True( choose( "(None)" ) ) ) );
			}
		}

		[Fact]
		public void BindingTreeListsTheShownSectionsWithTheirTags()
		{
			var world = new BindingWorld();
			world.AddSection( 3000, "Unlicensed " + world.Suffix, SectionLicenseStatus.Unlicensed, "PIPE" );

			var docs = new BaseDocumentCollection();
			docs.Add( world.BaseDoc );
			var tree = new BindingTree( docs );
			tree.LoadAllNodes();
			var shown = new List<long>();
			// Only nodes holding a Section are collected, so unlicensed section 3000 is expected
			// to be absent.
			tree.GetBaseDocumentNode( world.BaseDoc.Id ).ForEachDescendant( n => { if ( n.Data is Section ) shown.Add( ( (Section) n.Data ).Id ); } );
			Assert.Equal( new long[] { 1000, 2000 }, shown.OrderBy( id => id ) );
			DataTreeNode walls = tree.GetSectionNode( world.BaseDoc.Id, 1000 );
			Assert.True( walls.UncheckWhenAllChildrenUnchecked );
			var tags = new List<string>();
			// Every descendant of the walls node is read as a Tag, giving WALL then BRICK in tree
			// order.
			walls.ForEachDescendant( n => tags.Add( ( (Tag) n.Data ).GetValue() ) );
			Assert.Equal( new[] { "WALL", "BRICK" }, tags );
		}
	}
}
