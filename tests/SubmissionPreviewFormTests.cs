/*
 * Drives SubmissionPreviewForm through the modes chosen by flags set before Show. bLoadSubmission
 * lays out a submission's table of contents and bLoadTemplate shows placeholder lines for style
 * editing. bPreviewTOC adds a question on close and has the RTF written and converted, and
 * bLoadManual builds one document per volume. Submissions are built by SubmissionData and reloaded
 * the way the host loads them. Dialogs are answered by Answer, and results are read either from
 * the Tern control's lines and paragraph styles or from the RTF text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Belmebex.Especs.Projects;
using Belmebex.PropertiesEditor.PropertyEditorControls;
using Belmebex.Utilities;
using Belmebex.VersionControl;
using Belmebex.VersionControl.Forms;
using SubSystems.TE;
using SubSystems.TE.tc;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// SubmissionPreviewForm on the Tern stand-in, set up as the host sets it up; the
	/// user's clicks and answers to message boxes are made by the test.
	/// </summary>
	[Collection( "SpecServer" )]
	public class SubmissionPreviewFormTests
	{
		[Fact]
		public void PreviewListsTheSubmissionsTableOfContents()
		{
			Submission submission = LoadSubmission();
			using ( var form = new SubmissionPreviewForm { Submission = submission, bLoadSubmission = true, bIncludeVolumes = true, bIncludeSubgroups = true, bIncludeAuthors = true, bIncludePageCounts = true } )
			{
				form.Show();
				Tern tern = form.Controls.OfType<Tern>().Single();
				Assert.True( form.success );
				// Names are reformatted for the list. The "SECTION" prefix goes, "SUMMARY" becomes
				// "Summary", and the division name is lower-cased after its number. Entries get
				// the author and page count after tabs.
				Assert.Equal( new[] { "TABLE OF CONTENTS", "Volume 1", "Specifications", "Division 01 - general requirements", "011000 - Summary\t\tjdoe\t3", "Site Plan\t\tjdoe\t1" }, Lines( tern ) );
				Assert.Equal( tern.TerGetStyleId( "TCE" ), StyleOfLine( tern, 4 ) );
				Assert.Equal( tern.TerGetStyleId( "TCD" ), StyleOfLine( tern, 3 ) );
				form.Close();
			}
		}

		[Fact]
		public void SubmissionWithoutEntriesIsReportedAndNotShown()
		{
			Project project = SubmissionData.CreateProject();
			var submission = new Submission( -1, "Empty", project.GetId(), DateTime.Today, "jdoe", "Arial" );
			submission.AddSubmission();
			using ( var form = new SubmissionPreviewForm { Submission = submission, bLoadSubmission = true } )
			{
				// A submission with no volumes raises one message box and leaves success false.
				List<string> answered = Answer( DialogResult.OK, () => form.Show() );
				Assert.Equal( new[] { "e-SPECS Submissions" }, answered );
				Assert.False( form.success );
				form.Close();
			}
		}

		[Fact]
		public void TemplateStyleIsModifiedAndTabsAreSavedIntoTheStyles()
		{
			Project project = SubmissionData.CreateProject();
			var submission = new Submission( -1, "Template", project.GetId(), DateTime.Today, "jdoe", "Arial" );
			submission.AddSubmission();
			using ( var form = new SubmissionPreviewForm { Submission = submission, bLoadTemplate = true } )
			{
				form.Show();
				Tern tern = form.Controls.OfType<Tern>().Single();
				Assert.Equal( new[] { "TABLE OF CONTENTS", "Volume", "Subgroup", "Division" }, Lines( tern ).Take( 4 ) );

				// The user clicks the entry line, presses Modify, sets the size to 12 points and types 7.149
				// points of space before (shown 7.15, 143 twips); the indent he leaves alone stays as it was.
				submission.EntryStyle.Indent = 143;
				// The cursor is put on the entry line, and the protected OnClick is invoked by
				// reflection so the form handles a click there before Edit Style.
				tern.SetTerCursorPos( 4, 0, false );
				typeof( Control ).GetMethod( "OnClick", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( tern, new object[] { EventArgs.Empty } );
				Answer( DialogResult.OK, () => ToolStripButton( form, "Edit Style" ).PerformClick() );
				// 7.149 points is 142.98 twips at 20 twips per point, kept as 143. A 12-point size
				// is 24 half-points in RTF, hence \fs24 on the TCE style.
				Assert.Equal( 12, submission.EntryStyle.FontSize );
				Assert.Equal( 143, submission.EntryStyle.Indent );
				Assert.Equal( 143, submission.EntryStyle.Spacebefore );
				Assert.Contains( @"\fs24 TCE;", tern.Data );

				// ... then sets a right tab on the volume line and saves.
				tern.SetTerCursorPos( 1, 0, false );
				// Sets a right tab 5040 twips from the left margin. After Save, the volume style
				// holds it with alignment 1.
				tern.TerSetTab( (int)TerTabStop.TB_MARGIN_LEFT, 5040, (int)TerTabAlign.TB_RIGHT_TAB, false );
				ToolStripButton( form, "Save Changes" ).PerformClick();
				Assert.Equal( DialogResult.Yes, form.DialogResult );
				Assert.Equal( new[] { 5040, 1 }, new[] { submission.VolumeStyle.Tabs[0], submission.VolumeStyle.TabAlignments[0] } );
				Assert.Equal( new[] { 6840, 8006, 8640, 0 }, submission.EntryStyle.Tabs.Take( 4 ) );
			}

			// UpdateStyleSettings writes the volume style to the database, and a new TCV object
			// loaded by submission id reads the tab back.
			submission.VolumeStyle.UpdateStyleSettings();
			var stored = new SubmissionParagraphTCV( submission.ID, "Arial" );
			stored.LoadStyleSettings();
			Assert.Equal( 5040, stored.Tabs[0] );
		}

		[Fact]
		public void AcceptedTableOfContentsIsWrittenAsRtfAndConverted()
		{
			Submission submission = LoadSubmission();
			string folder = NewFolder();
			string rtfPath = Path.Combine( folder, "toc.rtf" );
			var converter = new CopyingConverter();
			using ( var form = new SubmissionPreviewForm { Submission = submission, bLoadSubmission = true, bPreviewTOC = true, RTFOutputPath = rtfPath, bCreatePDF = true, RtfToPdfConverter = converter } )
			{
				form.Show();
				// Answering Yes to the close question accepts the table. The form then returns OK
				// and the RTF is written and converted.
				List<string> answered = Answer( DialogResult.Yes, () => form.Close() );
				Assert.Equal( new[] { "e-SPECS TOC Preview" }, answered );
				Assert.Equal( DialogResult.OK, form.DialogResult );
			}

			// Without bRetainRTF, the RTF file is gone afterwards. Its text survives in the
			// converter, keyed by the same path ending in .pdf.
			Assert.False( File.Exists( rtfPath ) );
			string rtf = converter.Converted[Path.ChangeExtension( rtfPath, ".pdf" )];
			Assert.Contains( "TABLE OF CONTENTS", rtf );
			Assert.Contains( "011000 - Summary", rtf );
			// The volume style TCV is centred and bold, with \fs28, which is 14 points.
			Assert.Matches( @"\{\\s\d+\\qc[^}]*\\b[^}]*\\fs28 TCV;\}", rtf );
			AssertParagraphStyle( rtf, "TABLE OF CONTENTS", "TCH" );
			AssertParagraphStyle( rtf, "Division 01 - general requirements", "TCD" );
			AssertParagraphStyle( rtf, "011000 - Summary", "TCE" );
		}

		[Fact]
		public void ManualIsBuiltPerVolumeWithCoverTocSectionsAndFiles()
		{
			Submission submission = LoadSubmission();
			string folder = NewFolder();
			using ( var form = new SubmissionPreviewForm { Submission = submission, bLoadManual = true, itemCount = 2, RTFOutputPath = Path.Combine( folder, "manual.rtf" ), bRetainRTF = true } )
			{
				form.labelProgress = new Label();
				form.progressBar = new ProgressBar();
				form.ShowDialog();
			}

			string rtf = File.ReadAllText( Path.Combine( folder, "Bid Set - Volume 1.rtf" ) );
			string[] order = { "Project cover", "TABLE OF CONTENTS", "Summary text", "PLACEHOLDER FOR: Site plan" };
			Assert.All( order, text => Assert.Contains( text, rtf ) );
			// Sorting the texts by their position leaves the array unchanged only if the cover,
			// the table of contents, the section text and the file placeholder appear in that
			// order.
			Assert.Equal( order, order.OrderBy( text => rtf.IndexOf( text ) ) );
			AssertParagraphStyle( rtf, "TABLE OF CONTENTS", "TCH" );
			AssertParagraphStyle( rtf, "Site Plan", "TCE" );
			Assert.Equal( new byte[] { 1, 2, 3 }, File.ReadAllBytes( Path.Combine( folder, "Site plan.pdf" ) ) );
		}

		/// <summary>
		/// A submission of a new project, loaded as the host loads one before showing the form.
		/// </summary>
		private static Submission LoadSubmission()
		{
			Project project = SubmissionData.CreateProject();
			SubmissionData.CreateSubmission( project );
			// Reading the submission back through SubmissionCollection gives its stored state.
			// RefreshSubmissionData and LoadEntries then fill in the volumes, subgroups, divisions
			// and entries.
			var submissions = new SubmissionCollection();
			submissions.Load( project.GetId(), "Arial" );
			Submission submission = submissions.Submissions.Single();
			submission.RefreshSubmissionData();
			SubmissionData.LoadEntries( submission );
			return submission;
		}

		private static string[] Lines( Tern tern )
		{
			// Walks line indexes up to the count TerGetParam returns for GET_BODY_PARAM and drops
			// empty lines, so the positions in the result are not line indexes.
			return Enumerable.Range( 0, tern.TerGetParam( (int)GET_PARAM_VALUES.GET_BODY_PARAM ) ).Select( line =>
			{
				string text;
				int[] styles;
				tern.TerGetLine( line, out text, out styles );
				return text;
			} ).Where( text => text.Length > 0 ).ToArray();
		}

		private static int StyleOfLine( Tern tern, int line )
		{
			int justify, first, before, after, style, right, left, spacing, borders, shading, flags, tabs;
			tern.TerGetParaInfo( line, out justify, out first, out before, out after, out style, out right, out left, out spacing, out borders, out shading, out flags, out tabs );
			return style;
		}

		/// <summary>
		/// The paragraph holding the text starts with the style's number from the document's style sheet.
		/// </summary>
		private static void AssertParagraphStyle( string rtf, string text, string style )
		{
			// The style sheet entry "{\sN ... STYLE;}" gives N. The last \pard before the text's
			// first occurrence must then start with "\pard\sN\"; with TCE as {\s12 ... TCE;}, that
			// is \pard\s12\.
			string id = Regex.Match( rtf, @"\{\\s(\d+)[^{}]* " + style + ";}" ).Groups[1].Value;
			string before = rtf.Substring( 0, rtf.IndexOf( text ) );
			Assert.StartsWith( @"\pard\s" + id + @"\", before.Substring( before.LastIndexOf( @"\pard" ) ) );
		}

		private static ToolStripItem ToolStripButton( Form form, string toolTip )
		{
			return form.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single( item => item.ToolTipText == toolTip );
		}

		/// <summary>
		/// Runs the action and answers each dialog it opens (a message box or the style dialog) as the
		/// user would; returns the captions answered. The style dialog gets a font size of 12 and 7.149 points of space before.
		/// </summary>
		private static List<string> Answer( DialogResult result, Action action )
		{
			var answered = new List<string>();
			// Forms already open are remembered, so only dialogs opened by the action are
			// answered, each of them once.
			var forms = new HashSet<Form>( Application.OpenForms.Cast<Form>() );
			using ( var timer = new Timer { Interval = 100 } )
			{
				// A Windows Forms timer ticks on the UI thread through the message loop, so it
				// also fires while a modal dialog's own loop runs.
				timer.Tick += ( sender, e ) =>
				{
					foreach ( Form dialog in Application.OpenForms.Cast<Form>().Where( f => f.Modal && !forms.Contains( f ) ).ToList() )
					{
						forms.Add( dialog );
						answered.Add( dialog.Text );
						if ( dialog is StyleSettingForm )
						{
							// The first NumericUpDown is taken as the font size, and the
							// space-before box is found by its name.
							dialog.Controls.OfType<NumericUpDown>().First().Value = 12;
							FormDriver.Get<NumericUpDown>( dialog, "numericUpDownSpaceBefore" ).Value = 7.149m;
							dialog.AcceptButton.PerformClick();
						}
						else
						{
							dialog.DialogResult = result;
						}
					}
				};
				timer.Start();
				action();
			}

			return answered;
		}

		private static string NewFolder()
		{
			string folder = Path.Combine( Path.GetTempPath(), "submission-" + Guid.NewGuid().ToString( "N" ) );
			Directory.CreateDirectory( folder );
			return folder;
		}

		/// <summary>
		/// The host's converter: here it keeps the text of each file it is given, by output path.
		/// </summary>
		private class CopyingConverter : IDocumentConverter
		{
			public readonly Dictionary<string, string> Converted = new Dictionary<string, string>();

			public void Convert( string inFile, string outFile )
			{
				// The input text is read at conversion time, so it can still be checked after the
				// form deletes the RTF.
				Converted[outFile] = File.ReadAllText( inFile );
			}

			public string ConvertToTempFile( string inFile )
			{
				string outFile = Path.GetTempFileName();
				Convert( inFile, outFile );
				return outFile;
			}
		}
	}
}
