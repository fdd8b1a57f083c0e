using System;
using System.Collections.Generic;
using System.Linq;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.VersionControl;

namespace Belmebex.Tests
{
	/// <summary>
	/// Sets up what a submission rests on through the library's own classes: a base document, a client
	/// and a project with published sections (the project cover "00000" and section 01 10 00), then a
	/// submission with one volume, subgroup and division holding a section entry and a project file.
	/// </summary>
	internal static class SubmissionData
	{
		private static readonly Lazy<BaseDocument> baseDocument = new Lazy<BaseDocument>( () =>
		{
			string suffix = Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
			return BaseDocuments.Create( "Submission master " + suffix, "subm_" + suffix, MasterFormat.MF04, "1", BaseDocuments.GetNextCustomBaseDocumentId() );
		} );

		public static Project CreateProject()
		{
			string suffix = Guid.NewGuid().ToString( "N" );
			string clientName = "Client " + suffix;
			Clients.CreateClient( clientName, new ClientParameters() );
			Project project = Projects.CreateProject( "Project " + suffix, "P-" + suffix.Substring( 0, 6 ), clientName, baseDocument.Value.Id, new ProjectParameters() );
			Publish( project, 0, "SECTION 000000 - COVER", @"{\rtf1\ansi Project cover\par}" );
			Publish( project, 11000, "SECTION 011000 - SUMMARY", @"{\rtf1\ansi Summary text\par}" );
			return project;
		}

		public static Submission CreateSubmission( Project project )
		{
			var submission = new Submission( -1, "Bid Set", project.GetId(), new DateTime( 2024, 3, 1 ), "jdoe", "Arial" );
			submission.AddSubmission();
			AddVolume( submission, project );
			return submission;
		}

		/// <summary>
		/// Adds "Volume 1" / "Specifications" / Division 01 with a section entry and a project file.
		/// </summary>
		public static void AddVolume( Submission submission, Project project )
		{
			var volume = new SubmissionVolume( submission ) { Name = "Volume 1" };
			volume.AddVolumeLabel();
			var subgroup = new SubmissionSubgroup( volume ) { Name = "Specifications" };
			subgroup.AddSubgroupLabel();
			var division = new SubmissionDivision( subgroup ) { Name = "DIVISION 01 - GENERAL REQUIREMENTS", Number = 1 };
			division.AddDivisionLabel();

			var section = new SubmissionEntry( division ) { Name = "SECTION 011000 - SUMMARY", Type = SubmissionEntryTypes.SE_SECTION, Author = "jdoe", PageCount = "3", Order = 1 };
			var file = new SubmissionEntry( division ) { Name = "Site plan", Type = SubmissionEntryTypes.SE_PROJECTFILE, Author = "jdoe", PageCount = "1", Order = 2, Data = new byte[] { 1, 2, 3 }, FileType = ".pdf" };
			foreach ( SubmissionEntry entry in new[] { section, file } )
			{
				entry.AddSubmissionEntry();
				division.entries.SubmissionEntries.Add( entry );
			}

			file.UpdateSubmissionEntry();
			subgroup.SubmissionDivisions.SubmissionDivisions.Add( division );
			volume.Subgroups.SubmissionSubgroups.Add( subgroup );
			submission.Volumes.SubmissionVolumes.Add( volume );
		}

		/// <summary>
		/// Loads the subgroups, divisions and entries of the submission's volumes, as the host does
		/// after RefreshSubmissionData, and returns the entries in order.
		/// </summary>
		public static SubmissionEntry[] LoadEntries( Submission submission )
		{
			var entries = new List<SubmissionEntry>();
			foreach ( SubmissionVolume volume in submission.Volumes.SubmissionVolumes )
			{
				volume.RefreshSubgroups();
				foreach ( SubmissionSubgroup subgroup in volume.Subgroups.SubmissionSubgroups )
				{
					subgroup.RefreshDivisions();
					entries.AddRange( subgroup.SubmissionDivisions.SubmissionDivisions.SelectMany( d => d.entries.SubmissionEntries ) );
				}
			}

			return entries.ToArray();
		}

		private static void Publish( Project project, long sectionId, string title, string rtf )
		{
			var section = new ProjectSection( project, sectionId, title, baseDocument.Value.Id );
			section.SetContent( rtf );
			section.StoreInProject();
			section.StoreContent( true );
		}
	}
}
