/*
 * Stores style sheets and merge fields through the library and reads them back from the shared
 * database. The stored rows outlast each test, so names carry a random suffix and every lookup
 * filters by the name its test created.
 */
using System;
using System.Drawing;
using System.Linq;
using Belmebex.Especs;
using Belmebex.Especs.Dalc;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// Style sheets and the system merge-field list.
	/// </summary>
	[Collection( "SpecServer" )]
	public class StyleSheetTests
	{
		/// <summary>
		/// Builds a sheet with a single outline level. The font size goes into both the default
		/// font and the level's style, so two sheets from this method differ only in name and size.
		/// </summary>
		private static StyleSheet NewSheet( string name, int fontSize )
		{
			var level = new StyleSheetListLevelStyle
			{
				ListLevel = 1,
				Name = "PART",
				ListFormat = new StyleSheetListFormat { Name = "Part", NumberStyle = 1, DisplayFormat = "PART %1", WhiteSpace = 0 },
				Style = new StyleSheetStyle
				{
					Name = "Part",
					FontFormat = new StyleSheetFontFormat { Name = "Arial", Size = fontSize },
					ParagraphFormat = new StyleSheetParagraphFormat { Alignment = 1, LeadingSpace = 240 }
				}
			};
			var outline = new StyleSheetOutlineFormat { ListLevelStyles = new System.Collections.Generic.List<StyleSheetListLevelStyle> { level } };
			return new StyleSheet
			{
				Name = name,
				LastModified = new DateTime( 2024, 1, 2 ),
				DefaultFontFormat = new StyleSheetFontFormat { Name = "Arial", Size = fontSize },
				PageFormat = new StyleSheetPageFormat { LeftMargin = 1440, RightMargin = 1080, TopMargin = 720, BottomMargin = 720 },
				OutlineFormat = outline
			};
		}

		[Fact]
		public void StoredStyleSheetIsListedAndReplacedByName()
		{
			string name = "Guide " + Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
			NewSheet( name, 10 ).Store();

			StyleSheet read = StyleSheet.GetStyleSheets().Single( s => s.Name == name );
			Assert.Contains( name, StyleSheet.GetStyleSheetNames() );
			Assert.Equal( 10, read.DefaultFontFormat.Size );
			Assert.Equal( 1080, read.PageFormat.RightMargin );
			StyleSheetListLevelStyle level = read.OutlineFormat.ListLevelStyles.Single();
			Assert.Equal( "PART", level.Name );
			Assert.Equal( "PART %1", level.ListFormat.DisplayFormat );
			Assert.Equal( 240, level.Style.ParagraphFormat.LeadingSpace );

			// Storing a second sheet under an existing name updates the stored sheet: it takes the
			// first sheet's Id, and the reread shows size 12.
			StyleSheet changed = NewSheet( name, 12 );
			changed.Store();
			Assert.Equal( read.Id, changed.Id );
			StyleSheet again = StyleSheet.GetStyleSheets().Single( s => s.Name == name );
			Assert.Equal( 12, again.DefaultFontFormat.Size );
			Assert.Equal( "Arial", again.OutlineFormat.ListLevelStyles.Single().Style.FontFormat.Name );

			var combo = new StyleSheetComboBox();
			// Populate lists the stored sheets, and selecting one of them hands back a sheet with
			// the same Id.
			combo.Populate();
			combo.SelectedStyleSheet = combo.Items.Cast<StyleSheet>().Single( s => s.Name == name );
			Assert.Equal( read.Id, combo.SelectedStyleSheet.Id );
		}

		[Fact]
		public void MasterWithoutStyleSheetUsesTheDefaultGuide()
		{
			BaseDocument doc = BaseDocumentTests.CreateMaster();
			// A new sheet is stored first to show that a master with no sheet still gets the
			// default, chosen by name, and not the newest stored sheet.
			NewSheet( "Guide " + Guid.NewGuid().ToString( "N" ).Substring( 0, 8 ), 10 ).Store();
			StyleSheet sheet = doc.GetStyleSheet();
			Assert.Equal( StyleSheet.DefaultStyleSheetName, sheet.Name );
			Assert.Equal( "Times New Roman", sheet.DefaultFontFormat.Name );
			// The default's outline has no levels, and a sheet created later does not lend it one.
			Assert.Empty( sheet.OutlineFormat.ListLevelStyles );
		}

		[Fact]
		public void MergeFieldsAreAddedAndListedByType()
		{
			string name = "Field" + Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
			MergeFieldDalc.AddMergeField( new MergeField( 0, name + "P", MergFieldTypes.MFT_PROJECTBASED ) );
			// Only the custom field gets a colour, so its round trip can be checked by ARGB value.
			MergeFieldDalc.AddMergeField( new MergeField( 0, name + "S", MergFieldTypes.MFT_CUSTOM ) { Color = Color.Red } );

			var all = MergeFieldDalc.GetMergeFields();
			MergeField custom = all.Single( f => f.Name == name + "S" );
			// Custom fields count as static and show "Static" as their type, which is why
			// GetNonStaticMergeFields leaves this one out.
			Assert.True( custom.IsStatic );
			Assert.Equal( "Static", custom.TypeAsString );
			Assert.Equal( Color.Red.ToArgb(), custom.Color.ToArgb() );
			Assert.Equal( MergFieldTypes.MFT_PROJECTBASED, all.Single( f => f.Name == name + "P" ).FieldType );
			// GetMergeFields lists the custom field before the project-based one that was added
			// first, so the list is not in insertion order.
			Assert.True( all.IndexOf( custom ) < all.FindIndex( f => f.Name == name + "P" ) );

			var nonStatic = MergeFieldDalc.GetNonStaticMergeFields();
			Assert.Contains( nonStatic, f => f.Name == name + "P" );
			Assert.DoesNotContain( nonStatic, f => f.Name == name + "S" );
		}
	}
}
