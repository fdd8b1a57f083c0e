using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Belmebex.Base.Controls;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.Integration.SectionRefresh;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// The section refresh dialog on a project whose exported model is bound to master sections.
	/// </summary>
	[Collection( "SpecServer" )]
	public class SectionRefreshTests
	{
		/// <summary>
		/// The binding world's project (sections 1000 and 2000 inserted by hand) with section 3000 "Roofs"
		/// (tag 5 ROOF) in its master, the SYSTEM bindings of "Exterior Walls" to 1000 tag 6 and to 3000
		/// tag 5, and an exported model holding the exterior wall.
		/// </summary>
		private static BindingWorld BoundWorld()
		{
			var world = new BindingWorld();
			world.AddSection( 3000, "Roofs " + world.Suffix, SectionLicenseStatus.Custom, "ROOF" );
			world.Bind( "SYSTEM", "Exterior Walls", 1000, 6 );
			world.Bind( "SYSTEM", "Exterior Walls", 3000, 5 );
			var model = new ModelAssemblySource();
			model.SetEspecsProject( world.Project );
			model.Model.Add( AssemblyTests.Wall() );
			model.ExportAssemblies();
			return world;
		}

		[Fact]
		public void RefreshAddsCalledOffSectionsAndUpdatesChecklists()
		{
			BindingWorld world = BoundWorld();
			RefreshSectionsForm form = Open( world.Project );

			// Section 2000 is no longer called for, but was inserted by hand: it is not checked for removal.
			Assert.Equal( new[] { "1000 Update Checklist Selection Manual Insert True", "2000 Remove Section Manual Insert False",
				"3000 Add Section Bindings True" }, Rows( form ) );
			Apply( form );

			Assert.Equal( DialogResult.OK, form.DialogResult );
			Assert.Equal( new long[] { 3000 }, form.GetSections().AddedSections.Cast<Section>().Select( s => s.Id ) );
			Assert.Equal( new long[] { 1000 }, form.GetSections().UpdatedSections.Cast<Section>().Select( s => s.Id ) );
			Assert.Equal( "5:Bindings", BindingTests.Selected( world.Project.GetSection( 3000 ) ) );
			Assert.Equal( "6:Bindings", BindingTests.Selected( world.Project.GetSection( 1000 ) ) );
			Assert.Equal( SectionOrigin.AddedByBindings, world.Project.GetSection( 3000 ).GetOrigin() );
			Assert.Equal( new long[] { 1000, 2000, 3000 }, world.Project.GetSections().Cast<Section>().Select( s => s.Id ).OrderBy( id => id ) );

			// Refreshed again, only the section inserted by hand is left.
			form = Open( world.Project );
			Assert.Equal( new[] { "2000 Remove Section Manual Insert False" }, Rows( form ) );
			form.Close();
		}

		[Fact]
		public void CheckoutsSavedSectionsAndNumberClashesKeepRowsUnchecked()
		{
			BindingWorld world = BoundWorld();
			world.Project.TryCheckoutSection( 1000, SectionCheckoutType.Content, "Another Author" );
			// The same number from another master is called for too.
			var other = new BindingWorld();
			other.Bind( "SYSTEM", "Exterior Walls", 2000, 5 );
			BindingWorld.Execute( "UPDATE BindingData SET DocType = @doc WHERE DocType = @other", "@doc", world.BaseDoc.Id, "@other", other.BaseDoc.Id );

			// Section 4000 comes in by bindings as well; 3000 will be saved, 4000 not.
			world.AddSection( 4000, "Floors " + world.Suffix, SectionLicenseStatus.Custom, "FLOOR" );
			world.Bind( "SYSTEM", "Exterior Walls", 4000, 5 );

			RefreshSectionsForm form = Open( world.Project );
			Assert.Equal( new[] { "1000 Update Checklist Selection Manual Insert False", "2000 Remove Section Manual Insert False",
				"2000 Add Section Bindings False", "3000 Add Section Bindings True", "4000 Add Section Bindings True" }, Rows( form ) );
			Apply( form );
			Assert.Equal( "", BindingTests.Selected( world.Project.GetSection( 1000 ) ) );

			// Sections added by bindings and no longer called for are removed, unless they were saved.
			ProjectSection roofs = world.Project.GetSection( 3000 );
			roofs.SetContent( @"{\rtf1 Roofs edited\par}" );
			roofs.StoreContent();
			BindingWorld.Execute( "DELETE FROM BindingData WHERE DocType = @doc AND SectionNumber IN (3000, 4000)", "@doc", world.BaseDoc.Id );
			form = Open( world.Project );
			Assert.Equal( new[] { "3000 Remove Section Bindings False", "4000 Remove Section Bindings True" }, Rows( form ).Where( r => r.StartsWith( "3000" ) || r.StartsWith( "4000" ) ) );
			Apply( form );
			Assert.Equal( new long[] { 4000 }, form.GetSections().RemovedSections.Cast<Section>().Select( s => s.Id ) );
			Assert.Equal( new long[] { 1000, 2000, 3000 }, world.Project.GetSections().Cast<Section>().Select( s => s.Id ).OrderBy( id => id ) );
		}

		/// <summary>
		/// Shows the dialog as the host does and waits for its background load.
		/// </summary>
		private static RefreshSectionsForm Open( Project project )
		{
			var form = new RefreshSectionsForm( project.GetId(), true );
			Assert.Empty( FormDriver.Answer( () =>
			{
				form.Show();
				Pump( () => Grid( form ).DataSource != null );
			} ) );
			return form;
		}

		/// <summary>
		/// Clicks OK and waits for the dialog to close.
		/// </summary>
		private static void Apply( RefreshSectionsForm form )
		{
			Assert.Empty( FormDriver.Answer( () =>
			{
				Controls( form ).OfType<Button>().Single( b => b.Text == "OK" ).PerformClick();
				Pump( () => !form.Visible );
			} ) );
		}

		private static IEnumerable<string> Rows( Form form )
		{
			return Grid( form ).Rows.Cast<DataGridViewRow>().Select( r => string.Join( " ", r.Cells["Section ID"].Value,
				r.Cells["Refresh Action"].Value, r.Cells["Origin"].Value, r.Cells["Checked"].Value ) ).ToList();
		}

		private static CheckableReportGridView Grid( Form form )
		{
			return Controls( form ).OfType<CheckableReportGridView>().Single();
		}

		private static IEnumerable<Control> Controls( Control parent )
		{
			return parent.Controls.Cast<Control>().SelectMany( c => new[] { c }.Concat( Controls( c ) ) );
		}

		private static void Pump( Func<bool> done )
		{
			for ( int i = 0; i < 3000 && !done(); i++ )
			{
				Application.DoEvents();
				Thread.Sleep( 10 );
			}
			Assert.True( done() );
		}
	}
}
