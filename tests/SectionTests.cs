/*
 * Runs master sections end to end against the shared spec server. Each test makes its own master,
 * adds sections through the BaseDocumentTests helpers, stores or bulk-loads their parts, and reads
 * them back through a fresh object or list, so the values come from the database and not from the
 * object that wrote them. Sections are addressed by a numeric id made from the display number's
 * digits, so "09 91 23" becomes 99123. The last test checks Section's static parsing and
 * formatting helpers and does not use the database.
 */
using System;
using System.IO;
using System.Linq;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.ErrorHandling;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// Master sections: add, store their parts, read them back, delete, master notes
	/// and files and the section-number helpers.
	/// </summary>
	[Collection( "SpecServer" )]
	public class SectionTests
	{
		[Fact]
		public void AddedSectionIsReadBackWithItsParts()
		{
			BaseDocument doc = BaseDocumentTests.CreateMaster();
			BaseDocumentTests.AddSection( doc, "09 91 23", "Interior Painting", SectionLicenseStatus.Licensed );

			// GetSection takes the section id, then the master's id. 99123 is "09 91 23" with its
			// spaces and leading zero dropped, the same mapping that GetSectionIdFromDisplayNumber
			// shows in the last test.
			BaseDocumentSection read = BaseDocuments.GetSection( 99123, doc.Id );
			Assert.Equal( "Interior Painting", read.GetTitle() );
			Assert.Equal( 9, read.GetDivision().Id );
			Assert.Equal( @"{\rtf1 Interior Painting}", read.GetContent() );
			Assert.Equal( SectionLicenseStatus.Licensed, read.GetLicenseStatus() );
			Assert.Equal( MasterSpecContentLibraryFlags.ASC | MasterSpecContentLibraryFlags.INT, read.GetMasterSpecContentLibraryFlags() );
			// AddSection stored tags 5 and 6, and the next tag id is expected to be one past the
			// highest of them.
			Assert.Equal( 7, read.GetNextTagId() );
			Assert.Equal( "1", read.GetMajorVersion() );
			TagCollection tags = read.GetTags();
			Assert.Equal( new[] { 5, 6 }, tags.Cast<Tag>().Select( t => t.Id ) );
			Tag option = tags.Cast<Tag>().Single( t => t.Id == 6 );
			Assert.Equal( "OPTION", option.GetValue() );
			Assert.Equal( 5, option.GetParentTagID() );
			Assert.Equal( TagType.Exclusive, option.TagType );

			string path = Path.GetTempFileName();
			read.GetContentToFile( path );
			Assert.Equal( read.GetContent(), File.ReadAllText( path ) );
			File.Delete( path );
		}

		[Fact]
		public void StoredPartsReplaceTheOldOnes()
		{
			BaseDocument doc = BaseDocumentTests.CreateMaster();
			BaseDocumentSection section = BaseDocumentTests.AddSection( doc, "03 30 00", "Cast-in-Place Concrete", SectionLicenseStatus.Licensed );

			section.SetContent( @"{\rtf1 changed}" );
			section.StoreContent();
			// The new collection holds only tag 12. Storing it replaces tags 5 and 6 rather than
			// adding to them, and it moves the next tag id to 13.
			var tags = new TagCollection( section );
			tags.Add( new BaseDocumentTag( tags, 12, 0, TagType.None, 0, "Only", "ONLY", string.Empty ) );
			section.SetTags( tags );
			section.StoreTags();
			section.SetMasterSpecContentLibraryFlags( MasterSpecContentLibraryFlags.ROOF );
			section.StoreMaterSpecContentLibraryFlags();
			section.SetMajorVersion( "2" );
			section.SetMinorVersion( "3" );
			section.StoreVersion();
			section.StyleSheetId = 1;
			section.StoreStyleSheetId();

			BaseDocumentSection read = BaseDocuments.GetBaseDocument( doc.Id ).GetSections( true ).Cast<BaseDocumentSection>().Single();
			Assert.Equal( @"{\rtf1 changed}", read.GetContent() );
			Assert.Equal( new[] { 12 }, read.GetTags().Cast<Tag>().Select( t => t.Id ) );
			Assert.Equal( 13, read.GetNextTagId() );
			Assert.Equal( MasterSpecContentLibraryFlags.ROOF, read.GetMasterSpecContentLibraryFlags() );
			Assert.Equal( "2", read.GetMajorVersion() );
			Assert.Equal( "3", read.GetMinorVersion() );
			Assert.Throws<ArgumentException>( () => section.SetMajorVersion( new string( '1', 17 ) ) );
		}

		[Fact]
		public void TagRowsAreBulkStored()
		{
			BaseDocument doc = BaseDocumentTests.CreateMaster();
			BaseDocumentTests.AddSection( doc, "09 91 23", "Interior Painting", SectionLicenseStatus.Licensed );
			// Each Rows.Add must give its values in the column order of the table that
			// GetEmptyTagTableForBulkCopy builds. The second row ORs TagMappingType.Paragraph into
			// its tag type, and its 7 is what comes back below as the mapping's ParagraphID.
			System.Data.DataTable rows = Belmebex.Especs.Dalc.BaseDocumentSectionDalc.GetEmptyTagTableForBulkCopy();
			rows.Rows.Add( 0, (int) TagType.Title, 20, 0, 99123L, 1, "BULK", "Bulk", "", 0, 0, 0 );
			rows.Rows.Add( 0, (int) TagType.None | (int) TagMappingType.Paragraph, 21, 20, 99123L, 7, "MAPPED", "Mapped", "", 1, 0, 0 );
			Belmebex.Especs.Dalc.BaseDocumentSectionDalc.StoreTags( 99123, doc.Id, rows );

			// The bulk-stored rows 20 and 21 replace the tags AddSection stored. The next tag id
			// stays at 7, so this path does not move it past 21.
			BaseDocumentSection read = new BaseDocumentSection( 99123, doc.Id );
			Assert.Equal( new[] { 20, 21 }, read.GetTags().Cast<Tag>().Select( t => t.Id ) );
			Assert.Equal( 7, read.GetTags().Cast<Tag>().Single( t => t.Id == 21 ).GetMappings().Cast<Mapping>().Single().ParagraphID );
			Assert.Equal( 7, read.GetNextTagId() );
		}

		[Fact]
		public void UnlicensedSectionsStayOutOfTheLists()
		{
			BaseDocument doc = BaseDocumentTests.CreateMaster();
			BaseDocumentTests.AddSection( doc, "01 10 00", "Summary", SectionLicenseStatus.Licensed );
			BaseDocumentTests.AddSection( doc, "02 41 00", "Demolition", SectionLicenseStatus.Unlicensed );
			BaseDocumentTests.AddSection( doc, "03 10 00", "Concrete Forming", SectionLicenseStatus.Trial );
			BaseDocumentSection custom = BaseDocumentTests.AddSection( doc, "09 00 00", "Finishes", SectionLicenseStatus.Custom );

			// GetSections with no argument leaves out the unlicensed Demolition (24100) and keeps
			// the licensed, trial and custom sections. GetSections(true) returns all four.
			Assert.Equal( new long[] { 11000, 31000, 90000 }, doc.GetSections().Cast<Section>().Select( s => s.Id ).OrderBy( i => i ) );
			Assert.Equal( 4, doc.GetSections( true ).Count );
			Assert.Empty( doc.GetStubSections() );
			// No section is a stub at first. Once the custom section's tags are replaced by a
			// single tag, 90000 is the only stub section.
			var one = new TagCollection( custom );
			one.Add( new BaseDocumentTag( one, 5, 0, TagType.None, 0, "Stub", "STUB", string.Empty ) );
			custom.SetTags( one );
			custom.StoreTags();
			Assert.Equal( new long[] { 90000 }, doc.GetStubSections().Cast<Section>().Select( s => s.Id ) );

			// The section tree follows the same licence rule as the list, so it has to be checked
			// while Demolition is still unlicensed.
			TreeDataIds( doc );
			BaseDocumentSection demolition = doc.GetSection( 24100 );
			demolition.LicenseStatus = SectionLicenseStatus.Licensed;
			demolition.StoreLicenseStatus();
			Assert.Equal( 4, doc.GetSections().Count );
		}

		private static void TreeDataIds( BaseDocument doc )
		{
			// Tree node ids are strings: a section appears under its numeric id and a division
			// under a label such as "DIVISION 9".
			var ids = doc.GetSectionTreeData().Cast<Belmebex.Base.Collections.ITreeData>().Select( t => t.GetID() ).ToList();
			Assert.DoesNotContain( "24100", ids );
			Assert.Contains( "DIVISION 9", ids );
		}

		[Fact]
		public void LicenseStatusFollowsTheContentLibraryMask()
		{
			// SetLicenseStatus compares the libraries it is given with the section's own
			// ContentLibraryFlags. No flags at all gives Custom. A shared flag, such as SD in
			// ASC|SD, gives Licensed. No shared flag, as with ROOF, gives Unlicensed.
			var section = new BaseDocumentSection();
			section.ContentLibraryFlags = MasterSpecContentLibraryFlags.None;
			section.SetLicenseStatus( MasterSpecContentLibraryFlags.ASC );
			Assert.Equal( SectionLicenseStatus.Custom, section.LicenseStatus );
			section.ContentLibraryFlags = MasterSpecContentLibraryFlags.ASC | MasterSpecContentLibraryFlags.SD;
			section.SetLicenseStatus( MasterSpecContentLibraryFlags.SD );
			Assert.Equal( SectionLicenseStatus.Licensed, section.LicenseStatus );
			section.SetLicenseStatus( MasterSpecContentLibraryFlags.ROOF );
			Assert.Equal( SectionLicenseStatus.Unlicensed, section.LicenseStatus );
		}

		[Fact]
		public void SectionsAreDeletedAndNotAddedTwice()
		{
			BaseDocument doc = BaseDocumentTests.CreateMaster();
			BaseDocumentTests.AddSection( doc, "02 41 00", "Demolition", SectionLicenseStatus.Unlicensed );
			Assert.Throws<ArgumentException>( () => BaseDocumentTests.AddSection( doc, "02 41 00", "Again", SectionLicenseStatus.Licensed ) );

			Assert.True( doc.DeleteSection( 24100 ) );
			Assert.False( doc.DeleteSection( 24100 ) );
			Assert.Empty( doc.GetSections( true ) );
			// DeleteSection returns true the first time and false once the section is gone.
			// Building an object for the deleted id does not throw; the exception comes on the
			// first read.
			Assert.Throws<BaseDocumentSectionNotFoundException>( () => new BaseDocumentSection( 24100, doc.Id ).GetTitle() );
			// The number can be reused after deletion, and the new section holds only the two tags
			// that AddSection stores.
			BaseDocumentTests.AddSection( doc, "02 41 00", "Demolition", SectionLicenseStatus.Licensed );
			Assert.Equal( 2, doc.GetSection( 24100 ).GetTags().Count );
		}

		[Fact]
		public void CopiedSectionGoesIntoAnotherMaster()
		{
			BaseDocument source = BaseDocumentTests.CreateMaster();
			BaseDocument target = BaseDocumentTests.CreateMaster();
			BaseDocumentTests.AddSection( source, "09 91 23", "Interior Painting", SectionLicenseStatus.Licensed );

			// GetCopy prepares the section for the target master, and target.AddSection stores it.
			// The target then holds the same content and both tags under the same section id, and
			// it records the source master as the origin.
			BaseDocumentSection copy = source.GetSections().Cast<BaseDocumentSection>().Single().GetCopy( target );
			target.AddSection( copy );

			BaseDocumentSection read = new BaseDocumentSection( 99123, target.Id );
			Assert.Equal( @"{\rtf1 Interior Painting}", read.GetContent() );
			Assert.Equal( 2, read.GetTags().Count );
			Assert.Equal( source.Id, read.GetOriginBaseDocumentId() );
		}

		[Fact]
		public void MasterNotesAreAddedAndListed()
		{
			BaseDocument doc = BaseDocumentTests.CreateMaster();
			// The note starts with id -1 and gets a positive id from AddToMaster. Its section
			// number is kept as display text.
			var note = new ProjectNote( null, -1, 0, "09 91 23", "author", "Check paint", "Body", 1700000000 );
			note.AddToMaster( doc.Id );
			Assert.True( note.ID > 0 );

			ProjectNote read = BaseDocuments.GetBaseDocument( doc.Id ).GetMasterNotes().Cast<ProjectNote>().Single();
			Assert.Equal( "Check paint", read.Summary );
			Assert.Equal( "09 91 23", read.SectionNumber );
			Assert.Empty( doc.GetMasterFiles() );
		}

		[Fact]
		public void SectionNumbersAndTitlesAreParsed()
		{
			Assert.Equal( "SECTION 09 91 23 - INTERIOR PAINTING", Section.BuildSectionTitle( "09 91 23", "Interior Painting" ) );
			Assert.Equal( "09 91 23", Section.ExtractSectionNumber( "SECTION 09 91 23 - INTERIOR PAINTING" ) );
			Assert.Equal( "INTERIOR PAINTING", Section.ExtractSectionName( "SECTION 09 91 23 - INTERIOR PAINTING" ) );
			Assert.True( Section.IsSectionTitle( "SECTION 09 91 23 - INTERIOR PAINTING" ) );
			// Spacing works on the bare digits. With spaces after the second and fourth digits,
			// "099123.13" becomes "09 91 23.13"; with a space after the second digit only,
			// "099123" becomes "09 9123".
			Assert.Equal( "09 91 23.13", Section.FormatDisplayNumberSpacing( "099123.13", SectionNumberSpacing.SpaceAfterSecondAndFourthDigits ) );
			Assert.Equal( "09 9123", Section.FormatDisplayNumberSpacing( "099123", SectionNumberSpacing.SpaceAfterSecondDigit ) );
			// The id keeps the digits and drops the spaces, the dot and the leading zero, so "09
			// 91 23.13" becomes 9912313. An underscore is refused.
			Assert.Equal( 9912313L, Section.GetSectionIdFromDisplayNumber( "09 91 23.13" ) );
			Assert.Throws<ArgumentException>( () => Section.GetSectionIdFromDisplayNumber( "09_91" ) );
			Assert.Equal( MasterFormat.MF04, Section.GetMasterFormatFromDisplayNumber( "09 91 23" ) );
			Assert.Equal( MasterFormat.MF95, Section.GetMasterFormatFromDisplayNumber( "09900" ) );
			Assert.True( Section.IsValidSectionNumber( "09 91 23" ) );
			Assert.True( Section.IsValidSectionNumber( "09900", MasterFormat.MF95 ) );
			Assert.False( Section.IsValidSectionName( "  " ) );
		}
	}
}
