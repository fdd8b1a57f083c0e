using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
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
		public string Suffix = Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );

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
			AddSection( 1000, "Walls " + Suffix, "WALL", "BRICK" );
			AddSection( 2000, "Doors " + Suffix, "DOOR" );

			if ( client != null )
				Clients.CreateClient( client, new ClientParameters() );
			var parameters = new ProjectParameters { UsesProjectGroupBindings = clientBindings };
			Project = Projects.CreateProject( "BX Project " + Suffix, "P" + Suffix, client ?? "", BaseDoc.Id, parameters );
			Project.InsertSectionFromBaseDocument( 1000, BaseDoc );
			Project.InsertSectionFromBaseDocument( 2000, BaseDoc );
		}

		private void AddSection( long id, string title, params string[] tagTexts )
		{
			var section = new BaseDocumentSection( 1, id, title, "1", "0", BaseDoc );
			var tags = new TagCollection( section );
			for ( int i = 0; i < tagTexts.Length; i++ )
				tags.Add( new BaseDocumentTag( tags, 5 + i, i == 0 ? 4 : 5, TagType.None, i, tagTexts[i], tagTexts[i], string.Empty ) );
			section.SetTags( tags );
			section.SetContent( @"{\rtf1 " + title + "}" );
			section.LicenseStatus = SectionLicenseStatus.Custom;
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
			using ( IDbConnection conn = ActiveServer.GetConnection() )
			{
				IDbCommand command = conn.CreateCommand();
				command.CommandText = sql;
				for ( int i = 0; i < nameValues.Length; i += 2 )
					Connection.AddParameter( command, (string) nameValues[i], nameValues[i + 1] );
				Connection.FormatParameters( command );
				return command.ExecuteScalar();
			}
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
		[Fact]
		public void Explore()
		{
			var world = new BindingWorld();
			Assert.Equal( 2, world.Project.GetSections().Count );
			Assert.Equal( 2, world.BaseDoc.GetSections().Count );
		}
	}
}
