using System;
using Belmebex.Especs;
using Belmebex.Especs.Projects;

namespace Belmebex.Tests
{
	/// <summary>
	/// Data the project tests share, made as the product makes it: one base document (library) with
	/// a division and two licensed sections, and a new project group and project per call.
	/// </summary>
	internal static class ProjectTestData
	{
		public const long SectionId = 99123;
		public const long OtherSectionId = 99124;
		public const long UnlicensedSectionId = 99129;
		public const string ReferenceTagValue = "EXTERIOR PAINTING";
		public const string PaintTag = "Paint";
		public const string PrimerTag = "Priming";
		public const string MasterContent = @"{\rtf1 master painting}";

		private static BaseDocument master;

		/// <summary>The shared base document, created on first use.</summary>
		public static BaseDocument Master
		{
			get
			{
				if ( master == null )
				{
					string suffix = Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
					BaseDocument doc = BaseDocuments.Create( "PR Master " + suffix, "PRMaster_" + suffix, MasterFormat.MF04, "1",
						BaseDocuments.GetNextCustomBaseDocumentId() );
					doc.Divisions = new DivisionCollection();
					doc.Divisions.Add( new BaseDocumentDivision( 9, "Finishes", doc ) );
					doc.StoreDivisions();
					doc.RefreshDivisions();
					AddSection( doc, SectionId, "INTERIOR PAINTING", "Latex paint", SectionLicenseStatus.Licensed, ReferenceTagValue );
					AddSection( doc, OtherSectionId, ReferenceTagValue, "Acrylic paint" );
					AddSection( doc, UnlicensedSectionId, "WALL COVERINGS", "Vinyl", SectionLicenseStatus.Unlicensed );
					var paint = new ProjectLevelTagDefinition( PaintTag );
					paint.TagValues.Add( "Latex paint" );
					paint.TagValues.Add( "Acrylic paint" );
					var primer = new ProjectLevelTagDefinition( PrimerTag );
					primer.TagValues.Add( "Primer" );
					doc.ProjectLevelTagDefinitions = new ProjectLevelTagDefinitionCollection { paint, primer };
					doc.StoreProjectLevelTagDefinitions();
					master = doc;
				}
				return master;
			}
		}

		private static void AddSection( BaseDocument doc, long id, string title, string tagValue,
			SectionLicenseStatus licence = SectionLicenseStatus.Licensed, string referencedSection = null )
		{
			var section = new BaseDocumentSection( 9, id, title, "1", "0", doc )
			{
				LicenseStatus = licence,
				NextTagId = 13,
				OriginBaseDocumentId = doc.Id,
				SectionFormatVersion = 1,
				StyleFlag = 0,
			};
			section.SetContent( MasterContent );
			var tags = new TagCollection( section );
			tags.Add( new BaseDocumentTag( tags, 11, Tag.DefaultSectionTagId, TagType.None, 1, tagValue, "", "" ) );
			tags.Add( new BaseDocumentTag( tags, 12, Tag.DefaultSectionTagId, TagType.None, 2, "Primer", "", "" ) );
			if ( referencedSection != null )
			{
				// A section reference tag: named after another section's short title, mapped to a paragraph.
				var reference = new BaseDocumentTag( tags, 13, Tag.DefaultParentTagId, TagType.None, 3, referencedSection, "", "" );
				reference.GetMappings().Add( new Mapping( reference, 2 ) );
				tags.Add( reference );
			}
			section.SetTags( tags );
			doc.AddSection( section );
		}

		public static string Unique( string prefix )
		{
			return prefix + " " + Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
		}

		/// <summary>A new project group.</summary>
		public static Client NewClient()
		{
			return Clients.CreateClient( Unique( "Group" ), new ClientParameters() );
		}

		/// <summary>A new project on the shared base document in a new project group.</summary>
		public static Project NewProject()
		{
			return NewProject( NewClient().Name );
		}

		public static Project NewProject( string clientName )
		{
			return Projects.CreateProject( Unique( "Project" ), "P-1", clientName, Master.Id, new ProjectParameters() );
		}
	}
}
