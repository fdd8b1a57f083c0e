/*
 * Drives the submission classes against the spec server: each test builds a fresh project with
 * SubmissionData, changes a submission through its own methods and then reads it back from
 * storage. Reading back always takes two steps: RefreshSubmissionData reloads the volumes, and
 * SubmissionData.LoadEntries loads their subgroups, divisions and entries in order. The
 * "SpecServer" collection shares the server fixture, so these tests run one at a time.
 */
using System;
using System.Linq;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.VersionControl;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// Submissions of a project, through the library's classes as the host joins them.
	/// </summary>
	[Collection( "SpecServer" )]
	public class SubmissionTests
	{
		[Fact]
		public void SubmissionIsCreatedSavedCopiedAndRemoved()
		{
			Project project = SubmissionData.CreateProject();
			// bIncludeVolumes and bIncludeLegend are set before AddSubmission, and bIncludeDates
			// after it, so the copy shows that both the first store and UpdateSubmissionParameters
			// are persisted.
			var submission = new Submission( -1, "Bid Set", project.GetId(), new DateTime( 2024, 3, 1 ), "jdoe", "Arial" ) { bIncludeVolumes = true, bIncludeLegend = true };
			submission.AddSubmission();
			SubmissionData.AddVolume( submission, project );

			submission.Name = "Bid Set A";
			submission.bIncludeDates = true;
			submission.UpdateSubmissionParameters();
			submission.LegendRTF = @"{\rtf1 Legend text\par}";
			submission.SetLegend();

			// CopySubmission returns the new submission's id; the copy takes the author given here
			// ("asmith") and not the original's.
			int copyId = submission.CopySubmission( "Bid Set B", new DateTime( 2024, 4, 1 ), "asmith" );
			var submissions = new SubmissionCollection();
			submissions.Load( project.GetId(), "Arial" );
			Assert.Equal( new[] { "Bid Set A", "Bid Set B" }, submissions.Submissions.Select( s => s.Name ).OrderBy( n => n ) );
			Submission copy = submissions.Submissions.Single( s => s.ID == copyId );
			// bIncludeAuthors is never set, so the copy has it false while the two flags that were
			// set come through as true.
			Assert.True( copy.bIncludeDates && copy.bIncludeVolumes && !copy.bIncludeAuthors );
			Assert.Equal( "asmith", copy.Author );
			Assert.Contains( "Legend text", copy.LegendRTF );
			// A Submission built only from copyId, with no legend in memory, still reads the
			// legend through GetLegend, so the copied legend was stored.
			Assert.Contains( "Legend text", new Submission( copyId, "Bid Set B", project.GetId(), DateTime.Today, "asmith", "Arial" ).GetLegend() );
			copy.RefreshSubmissionData();
			SubmissionEntry[] entries = SubmissionData.LoadEntries( copy );
			Assert.Equal( new[] { "SECTION 011000 - SUMMARY", "Site plan" }, entries.Select( e => e.Name ) );
			// An empty intersection of entry IDs means the copy stored new entry rows instead of
			// sharing the original's.
			Assert.Empty( entries.Select( e => e.ID ).Intersect( SubmissionData.LoadEntries( submission ).Select( e => e.ID ) ) );

			// Removing the original leaves the copy as the project's only submission.
			submission.RemoveSubmission();
			submissions.Load( project.GetId(), "Arial" );
			Assert.Equal( copyId, submissions.Submissions.Single().ID );
		}

		[Fact]
		public void ModifiedSubmissionIsRebuiltInOrderAndSectionEntriesTakePublishedText()
		{
			Project project = SubmissionData.CreateProject();
			Submission submission = SubmissionData.CreateSubmission( project );
			SubmissionVolume volume = submission.Volumes.SubmissionVolumes[0];
			SubmissionDivision division = volume.Subgroups.SubmissionSubgroups[0].SubmissionDivisions.SubmissionDivisions[0];
			// Reversing the in-memory list and setting Modified makes UpdateSubmission rewrite the
			// entries in list order; the entry given only a name reloads as SE_EMPTY.
			division.entries.SubmissionEntries.Reverse();
			var empty = new SubmissionEntry( division ) { Name = "Reserved " + Guid.NewGuid().ToString( "N" ) };
			division.entries.SubmissionEntries.Add( empty );
			submission.Modified = true;
			submission.UpdateSubmission();

			submission.RefreshSubmissionData();
			SubmissionEntry[] entries = SubmissionData.LoadEntries( submission );
			Assert.Equal( new[] { "Site plan", "SECTION 011000 - SUMMARY", empty.Name }, entries.Select( e => e.Name ) );
			Assert.Equal( new[] { SubmissionEntryTypes.SE_PROJECTFILE, SubmissionEntryTypes.SE_SECTION, SubmissionEntryTypes.SE_EMPTY }, entries.Select( e => e.Type ).ToArray() );
			// The project file's bytes { 1, 2, 3 } are read back unchanged.
			Assert.Equal( new byte[] { 1, 2, 3 }, entries[0].Data );

			// BuildEntryData fills the section entry's RTF from the text that CreateProject
			// published for section 11000.
			entries[1].RefreshSubmissionEntryData();
			submission.RefreshSubmissionData();
			SubmissionEntry section = SubmissionData.LoadEntries( submission )[1];
			section.BuildEntryData();
			Assert.Contains( "Summary text", section.RTF );
		}

		[Fact]
		public void ModifiedDivisionIsSavedAloneAndRemovedEntriesLeaveTheList()
		{
			Project project = SubmissionData.CreateProject();
			Submission submission = SubmissionData.CreateSubmission( project );
			submission.RefreshSubmissionData();
			SubmissionEntry[] entries = SubmissionData.LoadEntries( submission );
			SubmissionDivision division = entries[0].Division;
			division.entries.SubmissionEntries.Add( new SubmissionEntry( division ) { Name = "SECTION 012000 - PRICE", Type = SubmissionEntryTypes.SE_SECTION, Order = 3 } );
			// Only the division is marked Modified; the new entry with Order 3 is reloaded after
			// the two existing ones.
			division.Modified = true;
			submission.UpdateSubmission();

			submission.RefreshSubmissionData();
			entries = SubmissionData.LoadEntries( submission );
			Assert.Equal( new[] { "SECTION 011000 - SUMMARY", "Site plan", "SECTION 012000 - PRICE" }, entries.Select( e => e.Name ) );

			// RemoveSubmissionEntry takes effect in storage without a further UpdateSubmission.
			entries[1].RemoveSubmissionEntry();
			submission.RefreshSubmissionData();
			Assert.Equal( new[] { "SECTION 011000 - SUMMARY", "SECTION 012000 - PRICE" }, SubmissionData.LoadEntries( submission ).Select( e => e.Name ) );
		}

		[Fact]
		public void VolumeCoverFallsBackToTheProjectCover()
		{
			Project project = SubmissionData.CreateProject();
			Submission submission = SubmissionData.CreateSubmission( project );
			SubmissionVolume volume = submission.Volumes.SubmissionVolumes[0];

			// With no volume cover stored, GetCover returns the project cover that CreateProject
			// published as section 0.
			Assert.Contains( "Project cover", volume.GetCover() );
			volume.UpdateCover( @"{\rtf1 Volume cover\par}" );
			// CoverRTF is cleared in memory, so the "Volume cover" text that is found must come
			// from what UpdateCover stored.
			volume.CoverRTF = string.Empty;
			Assert.Contains( "Volume cover", volume.GetCover() );
		}

		[Fact]
		public void OutputSettingsHaveDefaultsAndAreStoredPerProject()
		{
			Project project = SubmissionData.CreateProject();
			SubmissionOutputSettings settings = SubmissionOutputSettings.Retrieve( project.GetId() );
			// A project with no stored settings gets these defaults: individual RTF files in a
			// single folder.
			Assert.True( settings.ProduceIndividualFiles && settings.CreateSingleFolder );
			Assert.False( settings.CreateMultipleFolders || settings.IncludeSectionName || settings.ProduceCombinedFile );
			Assert.Equal( MultiExportFormats.Rtf, settings.FileFormats );

			settings.CreateSingleFolder = false;
			settings.CreateMultipleFolders = true;
			settings.FileFormats = MultiExportFormats.Pdf;
			settings.Store();
			settings = SubmissionOutputSettings.Retrieve( project.GetId() );
			Assert.True( settings.CreateMultipleFolders && !settings.CreateSingleFolder );
			Assert.Equal( MultiExportFormats.Pdf, settings.FileFormats );
		}

		[Fact]
		public void ParagraphStylesAreCreatedWithDefaultsAndStored()
		{
			Project project = SubmissionData.CreateProject();
			var submission = new Submission( -1, "Styles", project.GetId(), DateTime.Today, "jdoe", "Arial" );
			submission.AddSubmission();

			var entryStyle = new SubmissionParagraphTCE( submission.ID, "Arial" );
			entryStyle.LoadStyleSettings();
			// A new style's first three tabs default to 6840, 8006 and 8640, and its font style
			// defaults to FS_FIRSTLETTERCAP.
			Assert.Equal( new[] { 6840, 8006, 8640 }, entryStyle.Tabs.Take( 3 ) );
			Assert.Equal( TOCFontStyle.FS_FIRSTLETTERCAP, entryStyle.FontStyle );

			entryStyle.FontSize = 11;
			entryStyle.Bold = true;
			entryStyle.FontColor = System.Drawing.Color.Navy;
			entryStyle.Tabs[3] = 9000;
			entryStyle.TabAlignments[3] = 1;
			entryStyle.UpdateStyleSettings();

			// This instance is built with a different font, and ClearTabs drops its tabs, so the
			// font, tabs and ID that are checked all come from the stored row.
			var reloaded = new SubmissionParagraphTCE( submission.ID, "Times New Roman" );
			reloaded.ClearTabs();
			reloaded.LoadStyleSettings();
			Assert.Equal( entryStyle.ID, reloaded.ID );
			Assert.Equal( "Arial", reloaded.StyleFont );
			Assert.True( reloaded.FontSize == 11 && reloaded.Bold );
			Assert.Equal( "Navy", reloaded.FontColor.Name );
			Assert.Equal( new[] { 6840, 8006, 8640, 9000 }, reloaded.Tabs.Take( 4 ) );
			Assert.Equal( 1, reloaded.TabAlignments[3] );
		}

		[Theory]
		[InlineData( TOCFontStyle.FS_NORMAL, "SECTION 01 10 00 - SUMMARY\t12", "Section 01 10 00 - summary\t12" )]
		[InlineData( TOCFontStyle.FS_NORMAL, "", "" )]
		[InlineData( TOCFontStyle.FS_NORMAL, "\tAuthor\t12", "\tAuthor\t12" )]
		[InlineData( TOCFontStyle.FS_ALLCAP, "Section title\tpc", "SECTION TITLE\tpc" )]
		[InlineData( TOCFontStyle.FS_FIRSTLETTERCAP, "SITE PLAN", "Site Plan" )]
		public void FontStyleChangesOnlyTheTextBeforeTheFirstTab( TOCFontStyle fontStyle, string line, string expected )
		{
			var style = new SubmissionParagraphStyle( -1 ) { FontStyle = fontStyle };
			Assert.Equal( expected, style.GetFontStyledText( line ) );
		}
	}
}
