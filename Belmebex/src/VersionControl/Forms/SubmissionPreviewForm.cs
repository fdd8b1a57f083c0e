/*
 * Renders a submission's table of contents into the editor control and supports several modes,
 * chosen by the public flags. The caller must set these flags and Submission before the form
 * loads. The Load handler clears headers and footers, optionally brings in a default
 * header/footer, and defines the five TOC paragraph styles from the Submission's style objects. It
 * then inserts the title and builds one of three things: the full submission listing, an editable
 * sample template, or a whole manual written out as per-volume files. In template mode, a caret
 * click maps the paragraph's style name to one of those style objects (_curStyle), which the
 * Modify button edits before the template is rebuilt. _dirty records unsaved work and drives the
 * save prompt on closing, while _SaveChanges copies tab stops back into the style objects or
 * updates the submission, then writes RTF, PDF and DOCX output when previewing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Belmebex.Especs;
using Belmebex.Utilities;
using Belmebex.ErrorHandling;
using Belmebex.PropertiesEditor.PropertyEditorControls;
using Belmebex.VersionControl.Dalc;
using SubSystems.TE;
using SubSystems.TE.tc;

namespace Belmebex.VersionControl.Forms
{
    public partial class SubmissionPreviewForm : Form
    {
        /// <summary>
        /// Passed to the editor library's static license call in the constructor, right after the
        /// designer has created the editor control.
        /// </summary>
        private const string TerLicenseKey = "YOUR-TER-LICENSE-KEY";
        /// <summary>
        /// This label and the progress bar below are not created by InitializeComponent. The caller
        /// must assign them before a manual build, because _buildManual sets their Visible, Text,
        /// Maximum and Value directly.
        /// </summary>
        public Label labelProgress;
        public ProgressBar progressBar;
        /// <summary>
        /// Becomes the progress bar maximum and the divisor of the percentage in _buildManual. It
        /// should equal the total number of entries across all volumes, because the counter there
        /// advances once per entry of every type.
        /// </summary>
        public int itemCount = 0;
        public SubmissionDivision submissionDivision { get; set; }
        public SubmissionEntry submissionEntry { get; set; }
        /// <summary>
        /// Read unconditionally throughout the Load handler (hfSettings, the five style objects,
        /// Volumes), so it must be set before the form is shown.
        /// </summary>
        public Submission Submission { get; set; }
        /// <summary>
        /// Gates the volume heading rows in _loadSubmission; bIncludeSubgroups does the same for
        /// subgroup rows. Division headings are written regardless of these flags.
        /// </summary>
        public bool bIncludeVolumes { get; set; }
        public bool bIncludeSubgroups { get; set; }
        /// <summary>
        /// When false, _addEntry strips every "SECTION " occurrence from the assembled row text of
        /// section, project-file and placeholder rows.
        /// </summary>
        public bool bIncludeSectionPrefix { get; set; }
        /// <summary>
        /// This flag and the two below fill the date, author and page-count columns of an entry
        /// row; an omitted column still keeps its tab separator.
        /// </summary>
        public bool bIncludePageCounts { get; set; }
        public bool bIncludeDates { get; set; }
        public bool bIncludeAuthors { get; set; }
        public bool bIncludeLegend { get; set; }
        public bool bIncludeHistory { get; set; }
        /// <summary>
        /// The Load handler tests bLoadSubmission first and only reaches bLoadTemplate in its else
        /// branch, so submission mode wins if both are set. bPreviewTOC and bLoadManual are tested
        /// independently afterwards.
        /// </summary>
        public bool bLoadSubmission { get; set; }
        public bool bPreviewTOC { get; set; }
        public bool bLoadTemplate { get; set; }
        public bool bLoadManual { get; set; }
        /// <summary>
        /// The output flags are read in _SaveChanges for a TOC preview and in _buildManual for each
        /// volume. bRetainRTF false deletes the intermediate RTF after any conversions have run.
        /// </summary>
        public bool bCreateDocx { get; set; }
        public bool bCreatePDF { get; set; }
        public bool bRetainRTF { get; set; }
        /// <summary>
        /// With double siding, an odd page count at the end of the TOC, or at the start of a
        /// manual, adds a page break so the following content begins on a new page.
        /// </summary>
        public bool bDblSiding { get; set; }
        public string previewRTF { get; set; }
        /// <summary>
        /// In TOC preview this is the RTF file that is written and then converted. In a manual
        /// build only its directory is used, both for per-volume files and for copied placeholder
        /// files. Null or empty skips both of those manual writes.
        /// </summary>
        public string RTFOutputPath { get; set; }
        /// <summary>
        /// Starts true in the constructor and becomes false only when a submission load finds no
        /// entries. The caller can read it after the dialog returns.
        /// </summary>
        public bool success = false;
        public string windowTitle;

        /// <summary>
        /// _SaveChanges calls these converters without a null check, whereas _buildManual skips a
        /// null converter and reports conversion exceptions instead of letting them propagate.
        /// </summary>
        public IDocumentConverter RtfToPdfConverter { get; set; }
        public IDocumentConverter RtfToDocxConverter { get; set; }
        /// <summary>
        /// Text placed on the padding page that _loadSubmission adds when a double-sided TOC ends
        /// on an odd page count.
        /// </summary>
        public string emptyPageText = "";
        /// <summary>
        /// Set by tab-stop changes, by TOC preview mode and by a style modification. Cleared at the
        /// start of Load, after a template is rebuilt and after saving. FormClosing offers to save
        /// while it is true.
        /// </summary>
        bool _dirty = false;
        /// <summary>
        /// The style object matching the paragraph under the caret, assigned by setComboStyleValue.
        /// The Modify button does nothing while it is still null.
        /// </summary>
        SubmissionParagraphStyle _curStyle = null;

        public SubmissionPreviewForm()
        {
            InitializeComponent();
            Tern.TerSetLicenseKey(TerLicenseKey);
            success = true;
        }

        /// <summary>
        /// The order of the steps matters. Any header/footer document must replace the editor
        /// contents before styles are defined, and styles must exist before the title and rows,
        /// because those select styles by the TerStyleID values stored during definition.
        /// </summary>
        private void SubmissionPreviewForm_Load(object sender, EventArgs e)
        {
            _dirty = false;
            windowTitle = "e-SPECS Submissions";

            // Resets undo, removes the first-page, even-page and only-page header/footer variants,
            // and parks the caret at position 0 with an empty selection, so that later insertions
            // start from a known state.
            ternPreviewView.TerFlushUndo();
            ternPreviewView.TerDeleteFirstHdrFtr(true, false);
            ternPreviewView.TerDeleteFirstHdrFtr(false, false);
            ternPreviewView.TerDeleteHdrFtr((char)(int)HDR_FTR_TYPE.HDR_FTR_EVEN_PAGE, false);
            ternPreviewView.TerDeleteHdrFtr((char)(int)HDR_FTR_TYPE.HDR_FTR_ONLY_PAGE, false);
            ternPreviewView.TerSetCaretPos(0);
            ternPreviewView.SelectTerText(0, 0, 0, 0, true);

            // The flag is captured before RefreshHeaderFooter runs. If hfSettings ends up with a
            // different value afterwards, the captured value is put back and the form is marked
            // dirty so that the restored setting is offered for saving.
            bool bIncludesTOC = Submission.hfSettings.ShowonTOC;
            if ((Submission.hfSettings.HeaderRTF == string.Empty) ||
                (Submission.hfSettings.FooterRTF == string.Empty))
                Submission.RefreshHeaderFooter();

            if (Submission.hfSettings.ShowonTOC != bIncludesTOC)
            {
                Submission.hfSettings.ShowonTOC = bIncludesTOC;
                _dirty = true;
            }
            // Replaces the document with the default header/footer source and strips its body,
            // leaving only the header and footer for the TOC.
            if (Submission.hfSettings.ShowonTOC)
                _getTOCHeaderFooterRTF();

            _CreateTOCStyles();

            _addTOCTitle();

            // Submission mode fills the form with the editor, hides the style toolbar and turns
            // tracking off under the submission's author. If no entry rows were produced, it
            // reports the error, clears success and returns before the preview and manual steps.
            if (bLoadSubmission == true)
            {
                ternPreviewView.Dock = DockStyle.Fill;
                toolStripMenu.Visible = false;
                ternPreviewView.TerEnableTracking(false, Submission.Author, false, 0, Color.Red, 8, Color.Red);
                if (_loadSubmission() == false)
                {
                    MessageBox.Show("No submission entries found", "e-SPECS Submissions", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    success = false;
                    return;
                }
            }
            else if (bLoadTemplate == true)
            {
                // Template mode anchors the editor to all four edges below the toolbar instead of
                // docking it, keeping the style combo and buttons visible.
                ternPreviewView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)
                                | AnchorStyles.Right)));
                ternPreviewView.Dock = DockStyle.None;
                ternPreviewView.ShowToolBar = false;
                toolStripMenu.Visible = true;
                _loadTemplate();
            }

            // Marking the preview dirty makes closing offer a save, and saving is the step that
            // writes the RTF, PDF and DOCX output in preview mode.
            if (bPreviewTOC == true)
            {
                _dirty = true;
                ternPreviewView.ReadOnlyMode = false;
            }
            // The manual build replaces the document for each volume and ends by closing the form
            // itself.
            if (bLoadManual == true)
            {
                toolStripMenu.Visible = true;
                _buildManual();
            }

        }


        /// <summary>
        /// Each style is built the same way. The first TerEditStyle call opens the named style and
        /// returns its id, which is stored in TerStyleID. The formatting calls that follow apply to
        /// that style, and the closing TerEditStyle call commits it. Normal is defined first as
        /// plain 10 pt Arial in black, so the other styles start from a known base.
        /// </summary>
        private void _CreateTOCStyles()
        {
            //First Create a Default normal Style to override as headerstyle, etc
            //Headerstyle is based on Normal Style
            ternPreviewView.TerEditStyle(true, "Normal", true, (int)TER_STYLE_TYPE.NORMAL_STYLE, false);

            ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.NORMAL_JSTFY, true, false);
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.BOLD_CFMT, false, false);
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.ITAL_CFMT, false, false);
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.UNDERLN_CFMT, false, false);
            ternPreviewView.SetTerFont("Arial", false);
            ternPreviewView.SetTerPointSize(10, false);
            ternPreviewView.SetTerColor(Color.Black, false);
            ternPreviewView.TerEditStyle(false, "Normal", false, (int)TER_STYLE_TYPE.NORMAL_STYLE, true);


            // Header style. A Justification value outside the four handled cases makes no
            // justification call, so the paragraph format set earlier is kept.
            Submission.HeaderStyle.TerStyleID = ternPreviewView.TerEditStyle(true, Submission.HeaderStyle.Stylename, true, (int)TER_STYLE_TYPE.NORMAL_STYLE, false);

            switch (Submission.HeaderStyle.Justification)
            {
                case (int)JUSTIFICATION.JUSTIFICATION_LEFT:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.NORMAL_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_CENTER:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.CENTER_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_RIGHT:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.RIGHT_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_BOTH:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.JUSTIFIED, true, false);
                    break;
            }
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.BOLD_CFMT, Submission.HeaderStyle.Bold, false);
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.ITAL_CFMT, Submission.HeaderStyle.Itallic, false);
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.UNDERLN_CFMT, Submission.HeaderStyle.Underlined, false);
            ternPreviewView.SetTerFont(Submission.HeaderStyle.StyleFont, false);
            ternPreviewView.SetTerPointSize(Convert.ToInt32(Submission.HeaderStyle.FontSize), false);
            ternPreviewView.SetTerColor(Submission.HeaderStyle.FontColor, false);
            ternPreviewView.TerSetParaIndent(Submission.HeaderStyle.Indent, 0, 0, false);
            ternPreviewView.TerSetParaSpacing(Convert.ToInt32(Submission.HeaderStyle.Spacebefore), Convert.ToInt32(Submission.HeaderStyle.Spaceafter), -9999, false);

            ternPreviewView.TerEditStyle(false, Submission.HeaderStyle.Stylename, false, (int)TER_STYLE_TYPE.NORMAL_STYLE, true);



            // Volume style, using the same steps as the header style.
            Submission.VolumeStyle.TerStyleID = ternPreviewView.TerEditStyle(true, Submission.VolumeStyle.Stylename, true, (int)TER_STYLE_TYPE.NORMAL_STYLE, false);

            switch (Submission.VolumeStyle.Justification)
            {
                case (int)JUSTIFICATION.JUSTIFICATION_LEFT:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.NORMAL_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_CENTER:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.CENTER_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_RIGHT:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.RIGHT_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_BOTH:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.JUSTIFIED, true, false);
                    break;
            }
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.BOLD_CFMT, Submission.VolumeStyle.Bold, false);
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.ITAL_CFMT, Submission.VolumeStyle.Itallic, false);
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.UNDERLN_CFMT, Submission.VolumeStyle.Underlined, false);
            ternPreviewView.SetTerFont(Submission.VolumeStyle.StyleFont, false);
            ternPreviewView.SetTerPointSize(Convert.ToInt32(Submission.VolumeStyle.FontSize), false);
            ternPreviewView.SetTerColor(Submission.VolumeStyle.FontColor, false);
            ternPreviewView.TerSetParaIndent(Submission.VolumeStyle.Indent, 0, 0, false);
            ternPreviewView.TerSetParaSpacing(Convert.ToInt32(Submission.VolumeStyle.Spacebefore), Convert.ToInt32(Submission.VolumeStyle.Spaceafter), -9999, false);

            ternPreviewView.TerEditStyle(false, Submission.VolumeStyle.Stylename, false, (int)TER_STYLE_TYPE.NORMAL_STYLE, true);



            // Subgroup style.
            Submission.SubgroupStyle.TerStyleID = ternPreviewView.TerEditStyle(true, Submission.SubgroupStyle.Stylename, true, (int)TER_STYLE_TYPE.NORMAL_STYLE, false);

            switch (Submission.SubgroupStyle.Justification)
            {
                case (int)JUSTIFICATION.JUSTIFICATION_LEFT:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.NORMAL_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_CENTER:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.CENTER_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_RIGHT:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.RIGHT_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_BOTH:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.JUSTIFIED, true, false);
                    break;
            }
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.BOLD_CFMT, Submission.SubgroupStyle.Bold, false);
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.ITAL_CFMT, Submission.SubgroupStyle.Itallic, false);
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.UNDERLN_CFMT, Submission.SubgroupStyle.Underlined, false);
            ternPreviewView.SetTerFont(Submission.SubgroupStyle.StyleFont, false);
            ternPreviewView.SetTerPointSize(Convert.ToInt32(Submission.SubgroupStyle.FontSize), false);
            ternPreviewView.SetTerColor(Submission.SubgroupStyle.FontColor, false);
            ternPreviewView.TerSetParaIndent(Submission.SubgroupStyle.Indent, 0, 0, false);
            ternPreviewView.TerSetParaSpacing(Convert.ToInt32(Submission.SubgroupStyle.Spacebefore), Convert.ToInt32(Submission.SubgroupStyle.Spaceafter), -9999, false);

            ternPreviewView.TerEditStyle(false, Submission.SubgroupStyle.Stylename, false, (int)TER_STYLE_TYPE.NORMAL_STYLE, true);


            // Division style, which _addHistory and _addLegend also use for their headings.
            Submission.DivisionStyle.TerStyleID = ternPreviewView.TerEditStyle(true, Submission.DivisionStyle.Stylename, true, (int)TER_STYLE_TYPE.NORMAL_STYLE, false);

            switch (Submission.DivisionStyle.Justification)
            {
                case (int)JUSTIFICATION.JUSTIFICATION_LEFT:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.NORMAL_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_CENTER:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.CENTER_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_RIGHT:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.RIGHT_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_BOTH:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.JUSTIFIED, true, false);
                    break;
            }
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.BOLD_CFMT, Submission.DivisionStyle.Bold, false);
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.ITAL_CFMT, Submission.DivisionStyle.Itallic, false);
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.UNDERLN_CFMT, Submission.DivisionStyle.Underlined, false);
            ternPreviewView.SetTerFont(Submission.DivisionStyle.StyleFont, false);
            ternPreviewView.SetTerPointSize(Convert.ToInt32(Submission.DivisionStyle.FontSize), false);
            ternPreviewView.SetTerColor(Submission.DivisionStyle.FontColor, false);
            ternPreviewView.TerSetParaIndent(Submission.DivisionStyle.Indent, 0, 0, false);
            ternPreviewView.TerSetParaSpacing(Convert.ToInt32(Submission.DivisionStyle.Spacebefore), Convert.ToInt32(Submission.DivisionStyle.Spaceafter), -9999, false);

            ternPreviewView.TerEditStyle(false, Submission.DivisionStyle.Stylename, false, (int)TER_STYLE_TYPE.NORMAL_STYLE, true);



            // Entry style. It is the only style whose tab stops are applied while it is being
            // defined; the other styles get theirs when rows are added.
            Submission.EntryStyle.TerStyleID = ternPreviewView.TerEditStyle(true, Submission.EntryStyle.Stylename, true, (int)TER_STYLE_TYPE.NORMAL_STYLE, false);

            switch (Submission.EntryStyle.Justification)
            {
                case (int)JUSTIFICATION.JUSTIFICATION_LEFT:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.NORMAL_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_CENTER:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.CENTER_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_RIGHT:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.RIGHT_JSTFY, true, false);
                    break;
                case (int)JUSTIFICATION.JUSTIFICATION_BOTH:
                    ternPreviewView.SetTerParaFmt((int)PARA_FMT_VALS.JUSTIFIED, true, false);
                    break;
            }
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.BOLD_CFMT, Submission.EntryStyle.Bold, false);
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.ITAL_CFMT, Submission.EntryStyle.Itallic, false);
            ternPreviewView.SetTerCharStyle((int)CHAR_FMT_VALS.UNDERLN_CFMT, Submission.EntryStyle.Underlined, false);
            ternPreviewView.SetTerFont(Submission.EntryStyle.StyleFont, false);
            ternPreviewView.SetTerPointSize(Convert.ToInt32(Submission.EntryStyle.FontSize), false);
            ternPreviewView.SetTerColor(Submission.EntryStyle.FontColor, false);
            ternPreviewView.TerSetParaIndent(Submission.EntryStyle.Indent, 0, 0, false);
            ternPreviewView.TerSetParaSpacing(Convert.ToInt32(Submission.EntryStyle.Spacebefore), Convert.ToInt32(Submission.EntryStyle.Spaceafter), -9999, false);
            _setPreviewTabsFromStyle(Submission.EntryStyle);
            ternPreviewView.TerEditStyle(false, Submission.EntryStyle.Stylename, false, (int)TER_STYLE_TYPE.NORMAL_STYLE, true);

        }

        /// <summary>
        /// Maps the editor's tab type to the stored integer: margin-left gives 0, margin-right 1,
        /// indent-left 2 and indent-right 4. Any other type also gives 0. _SaveChanges uses it when
        /// copying tabs into style objects.
        /// </summary>
        private int _convertTabTypetoInt(int input)
        {
            if (input==(int)TerTabStop.TB_MARGIN_LEFT)return 0;
            if (input == (int)TerTabStop.TB_MARGIN_RIGHT) return 1;
            if (input == (int)TerTabStop.TB_INDENT_LEFT) return 2;
            if (input == (int)TerTabStop.TB_INDENT_RIGHT) return 4;

            return 0;
        }

        /// <summary>
        /// Maps the editor's tab alignment to the stored integer: left gives 0, right 1, center 2.
        /// Any other alignment, such as decimal, falls back to 0.
        /// </summary>
        private int _convertTabAligntoInt(int input)
        {
            if (input == (int)TerTabAlign.TB_LEFT_TAB)  return 0;
            if (input == (int)TerTabAlign.TB_RIGHT_TAB) return 1;
            if (input == (int)TerTabAlign.TB_CENTER_TAB) return 2;
            return 0;
        }

        /// <summary>
        /// Loads the RTF of entry "00001" from the project's origin as the default header/footer
        /// source. It takes the caret positions returned after TerPosBodyText with second argument
        /// 0 and then 1, selects the span between them and deletes it, which leaves the header and
        /// footer. Setting Data replaces the whole document, so callers run this before defining
        /// styles. The modified flag is cleared because this is setup rather than an edit.
        /// </summary>
        private void _getTOCHeaderFooterRTF()
        {
            string rtfOut;
            VersionControlDalc.GetSubmissionEntryDatafromOrigin(Submission.ProjectID, "00001", out rtfOut);  //get default header/footer
            ternPreviewView.Data = rtfOut;
            ternPreviewView.TerPosBodyText(0, 0, false);

            int hdrcp = 0, behind = 0;
            ternPreviewView.GetTerCursorPos(out hdrcp, ref behind);
            ternPreviewView.TerPosBodyText(0, 1, false);
            int ftrcp = 0, fbehing = 0;
            ternPreviewView.GetTerCursorPos(out ftrcp, ref fbehing);

            ternPreviewView.SelectTerText(hdrcp, behind, ftrcp, fbehing, false);
            ternPreviewView.TerDeleteBlock(false);
            ternPreviewView.TerSetModify(false);
        }

        /// <summary>
        /// Inserts the title line at the body position of the current section. It then moves the
        /// cursor to the value GET_BODY_PARAM returns and applies the header style there. The
        /// header style's tabs are applied only when its first tab position is positive, which
        /// requires Tabs to have at least one slot.
        /// </summary>
        private void _addTOCTitle()
        {
            StrTerField tFields;
            ternPreviewView.GetTerFields(out tFields);
            int nsect = ternPreviewView.TerGetSeqSect(tFields.CurSect);
            ternPreviewView.TerPosBodyText(nsect, 1, false);
            ternPreviewView.TerInsertLine("TABLE OF CONTENTS", -1, -1, -1, -1, false);
            int curParam=ternPreviewView.TerGetParam((int)GET_PARAM_VALUES.GET_BODY_PARAM);
            ternPreviewView.SetTerCursorPos(curParam, 0, false);
            ternPreviewView.TerSelectParaStyle(Submission.HeaderStyle.TerStyleID, true);
            if(Submission.HeaderStyle.Tabs[0]>0)
                _setPreviewTabsFromStyle(Submission.HeaderStyle);
        }

        /// <summary>
        /// Adds an "ISSUES" heading in the division style, then one row per earlier submission as
        /// its short date, a tab and its name, formatted with style id 0. A blank line follows the
        /// list. An empty list leaves just the heading and the blank line.
        /// </summary>
        private void _addHistory(List<Submission> history)
        {
            ternPreviewView.TerAppendText(("ISSUES"), -1, -1, false);
            int curParam = ternPreviewView.TerGetParam((int)GET_PARAM_VALUES.GET_BODY_PARAM);
            ternPreviewView.SetTerCursorPos(curParam, 0, false);
            ternPreviewView.TerSelectParaStyle(Submission.DivisionStyle.TerStyleID, true);

            foreach (Submission ii in history)
            {
                ternPreviewView.TerAppendText((ii.Date.ToShortDateString() + "\t" + ii.Name), -1, -1, false);
                curParam = ternPreviewView.TerGetParam((int)GET_PARAM_VALUES.GET_BODY_PARAM);
                ternPreviewView.SetTerCursorPos(curParam, 0, false);
                ternPreviewView.TerSelectParaStyle(0, true);

            }
            ternPreviewView.TerAppendText("\n", -1, -1, false);
        }


        /// <summary>
        /// Adds a "LEGEND" heading and an empty paragraph, both in the division style. The legend
        /// RTF is then inserted at the position given by -1, -1 in InsertRtfBuf.
        /// </summary>
        private void _addLegend(string legendrtf)
        {
            ternPreviewView.TerAppendText(("LEGEND"), -1, -1, false);
            int curParam = ternPreviewView.TerGetParam((int)GET_PARAM_VALUES.GET_BODY_PARAM);
            ternPreviewView.SetTerCursorPos(curParam, 0, false);
            ternPreviewView.TerSelectParaStyle(Submission.DivisionStyle.TerStyleID, true);

            ternPreviewView.TerAppendText("\n", -1, -1, false);
            curParam = ternPreviewView.TerGetParam((int)GET_PARAM_VALUES.GET_BODY_PARAM);
            ternPreviewView.SetTerCursorPos(curParam, 0, false);
            ternPreviewView.TerSelectParaStyle(Submission.DivisionStyle.TerStyleID, true);
            ternPreviewView.InsertRtfBuf(legendrtf,-1,-1,false);
        }

        /// <summary>
        /// Like the subgroup and division helpers below, this appends the text after styling it
        /// with the style object's font settings. It moves the cursor to the GET_BODY_PARAM
        /// position, applies the TerStyleID assigned in _CreateTOCStyles and then that style's
        /// tabs, so it must run after _CreateTOCStyles.
        /// </summary>
        private void _addVolume(string name)
        {
            string volumeTitle = Submission.VolumeStyle.GetFontStyledText(name);
            ternPreviewView.TerAppendText(volumeTitle, -1, -1, false);
            int curParam = ternPreviewView.TerGetParam((int)GET_PARAM_VALUES.GET_BODY_PARAM);
            ternPreviewView.SetTerCursorPos(curParam, 0, false);
            ternPreviewView.TerSelectParaStyle(Submission.VolumeStyle.TerStyleID, true);
            _setPreviewTabsFromStyle(Submission.VolumeStyle);

        }

        private void _addSubgroup(string name)
        {
            string subgroupTitle = Submission.SubgroupStyle.GetFontStyledText(name);

            ternPreviewView.TerAppendText(subgroupTitle, -1, -1, false);
            int nbdy = ternPreviewView.TerGetParam((int)GET_PARAM_VALUES.GET_BODY_PARAM);
            ternPreviewView.SetTerCursorPos(nbdy, 0, false);
            ternPreviewView.TerSelectParaStyle(Submission.SubgroupStyle.TerStyleID, true);
            _setPreviewTabsFromStyle(Submission.SubgroupStyle);
        }

        private void _addDivision(string name)
        {
            string divisionTitle = Submission.DivisionStyle.GetFontStyledText(name);

            ternPreviewView.TerAppendText(divisionTitle, -1, -1, false);
            int nbdy = ternPreviewView.TerGetParam((int)GET_PARAM_VALUES.GET_BODY_PARAM);
            ternPreviewView.SetTerCursorPos(nbdy, 0, false);
            ternPreviewView.TerSelectParaStyle(Submission.DivisionStyle.TerStyleID, true);
            _setPreviewTabsFromStyle(Submission.DivisionStyle);
        }

        /// <summary>
        /// Template-only overload. It differs from the row helpers in three ways: it appends with
        /// the last argument true, positions the cursor one below the GET_BODY_PARAM value, and
        /// applies tabs before the paragraph style rather than after.
        /// </summary>
        private void _addEntry(string strvalue)
        {
            string entryTitle = Submission.EntryStyle.GetFontStyledText(strvalue);

            ternPreviewView.TerAppendText(entryTitle, -1, -1, true);
            int nbdy = ternPreviewView.TerGetParam((int)GET_PARAM_VALUES.GET_BODY_PARAM)-1;
            ternPreviewView.SetTerCursorPos(nbdy, 0, true);
            _setPreviewTabsFromStyle(Submission.EntryStyle);
            ternPreviewView.TerSelectParaStyle(Submission.EntryStyle.TerStyleID, true);
        }

        /// <summary>
        /// Builds a row as name, date, author and page count separated by tabs. Omitted fields keep
        /// their tab, so the columns stay aligned. For example, with only dates enabled a row reads
        /// name, tab, date, tab, tab. Placeholder, section and project-file entries share the same
        /// steps. An empty entry appends its bare name without font styling or extra columns, and
        /// any other type appends nothing.
        /// </summary>
        private void _addEntry(SubmissionEntry entry,SubmissionEntryTypes type)
        {
            int nbdy = -1;
            string strValue = entry.Name + "\t";
            if (bIncludeDates)
                strValue += entry.Date.ToShortDateString();
            strValue += "\t";
            if (bIncludeAuthors)
                strValue += entry.Author;
            strValue += "\t";
            if (bIncludePageCounts)
                strValue +=entry.PageCount;

            switch (type)
            {
                case SubmissionEntryTypes.SE_PLACEHOLDER://place holders until data is actually there
                    {
                        // Replace removes every "SECTION " in the row, not only a leading prefix,
                        // so author text containing it is also affected.
                        if(!bIncludeSectionPrefix)
                            strValue = strValue.Replace("SECTION ", "");

                        strValue=Submission.EntryStyle.GetFontStyledText(strValue);
                        ternPreviewView.TerAppendText(strValue, -1, -1, false);
                        nbdy = ternPreviewView.TerGetParam((int)GET_PARAM_VALUES.GET_BODY_PARAM);
                        ternPreviewView.SetTerCursorPos(nbdy, 0, false);
                        _setPreviewTabsFromStyle(Submission.EntryStyle);
                        ternPreviewView.TerSelectParaStyle(Submission.EntryStyle.TerStyleID, true);
                        break;
                    }
                case SubmissionEntryTypes.SE_SECTION:
                case SubmissionEntryTypes.SE_PROJECTFILE:
                    {
                        if (!bIncludeSectionPrefix)
                            strValue = strValue.Replace("SECTION ","");
                        strValue = Submission.EntryStyle.GetFontStyledText(strValue);
                        ternPreviewView.TerAppendText(strValue, -1, -1, false);
                        nbdy = ternPreviewView.TerGetParam((int)GET_PARAM_VALUES.GET_BODY_PARAM);
                        ternPreviewView.SetTerCursorPos(nbdy, 0, false);
                        _setPreviewTabsFromStyle(Submission.EntryStyle);
                        ternPreviewView.TerSelectParaStyle(Submission.EntryStyle.TerStyleID, true);
                        break;
                    }
                // Empty entries skip the column layout and the tab setup, but still receive the
                // entry paragraph style.
                case SubmissionEntryTypes.SE_EMPTY:
                    {
                        ternPreviewView.TerAppendText(entry.Name, -1, -1, false);
                        nbdy = ternPreviewView.TerGetParam((int)GET_PARAM_VALUES.GET_BODY_PARAM);
                        ternPreviewView.SetTerCursorPos(nbdy, 0, false);
                        ternPreviewView.TerSelectParaStyle(Submission.EntryStyle.TerStyleID, true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Delegates to the shared extension, so the tab rules for preview rows live in
        /// TernExtensions.SetTabsFromStyle.
        /// </summary>
        private void _setPreviewTabsFromStyle(SubmissionParagraphStyle style)
        {
            TernExtensions.SetTabsFromStyle(ternPreviewView, style);
        }

        /// <summary>
        /// Appends the listing after the title: optional legend and history, then volume, subgroup
        /// and division headings with their entry rows. The legend and history are controlled by
        /// the Submission's own bIncludeLegend and bIncludeHistory properties. Returns true as soon
        /// as any entry row has been added. _startVolume also calls this, and it always walks every
        /// volume of the Submission.
        /// </summary>
        private bool _loadSubmission()
        {
            //RETURN true if there is at least one entry in the submission

            bool retVal = false;
            if (Submission.hfSettings.ShowonTOC == true)
            {
                ternPreviewView.TerSetFlags3(true, 0x08000);
            }

            if (Submission.bIncludeLegend)
            {
                string rtf = Submission.GetLegend();
                _addLegend(rtf);

            }


            if (Submission.bIncludeHistory)
            {
                List<Submission> submissions = VersionControlDalc.GetSubmissionHistoryList(Submission);
                _addHistory(submissions);
            }


            foreach (SubmissionVolume volume in Submission.Volumes.SubmissionVolumes)
            {
                if (bIncludeVolumes)
                    _addVolume(volume.Name);
                foreach (SubmissionSubgroup subgroup in volume.Subgroups.SubmissionSubgroups)
                {
                    if (bIncludeSubgroups)
                        _addSubgroup(subgroup.Name);
                    foreach (SubmissionDivision message in subgroup.SubmissionDivisions.SubmissionDivisions)
                    {

                        _addDivision(message.Name);
                        foreach (SubmissionEntry entry in message.entries.SubmissionEntries)
                        {
                           _addEntry(entry, entry.Type);
                           retVal = true;
                        }
                    }
                }
            }


                // After the rows, the cursor moves to the body of the current section. If the
                // first value from TerGetPageCount is odd and double siding is on, a page break, a
                // Normal-style paragraph with emptyPageText and a section break are added. For
                // example, a value of 3 gains a padding page before the next section.
                StrTerField tFields;
                ternPreviewView.GetTerFields(out tFields);
                int nsect = ternPreviewView.TerGetSeqSect(tFields.CurSect);
                ternPreviewView.TerPosBodyText(nsect, 1, false);

                int pagestart;
                int spec;
                ternPreviewView.TerGetPageCount(out pagestart, out spec);
                if (((pagestart % 2) != 0) && (bDblSiding))
                {
                    ternPreviewView.TerPosBodyText(nsect, 1, false);
                    ternPreviewView.TerPageBreak(false);
                    ternPreviewView.TerPosBodyText(nsect, 1, false);
                    int stylenormal=ternPreviewView.TerGetStyleId("Normal");
                    ternPreviewView.TerSelectParaStyle(stylenormal,false);
                    ternPreviewView.TerAppendText(emptyPageText,-1,-1,false);
                    ternPreviewView.TerSectBreak(false);
                }
            return retVal;
        }

        /// <summary>
        /// Loads the five style names into the combo in the same order the styles are defined.
        /// setComboStyleValue finds them by name. The rows below are sample data showing each
        /// style, with "PC" filling the page-count column.
        /// </summary>
        private void _loadTemplate()
        {
            toolStripComboBoxStyles.Items.Add("TCH"); //header row
            toolStripComboBoxStyles.Items.Add("TCV"); //volume row
            toolStripComboBoxStyles.Items.Add("TCS"); //subgroup row
            toolStripComboBoxStyles.Items.Add("TCD"); //division row
            toolStripComboBoxStyles.Items.Add("TCE"); //entry row


            _addVolume("VOLUME");
            _addSubgroup("SUBGROUP");
            _addDivision("DIVISION");

            string strValue = "SECTION TITLE" + "\t";
            strValue += DateTime.Today.ToShortDateString();
            strValue += "\t" + Submission.Author;
            strValue += "\t" + "PC";
            _addEntry(strValue);


            // These insertions are setup, not user edits, so the dirty flag is cleared; Modify
            // sets it again after a rebuild.
            ternPreviewView.PageMode=true;
            _dirty = false;

        }

        /// <summary>
        /// Reads the paragraph info at the cursor and that paragraph's style name, then selects the
        /// matching combo item. IndexOf returns -1 for an unknown name, which clears the combo
        /// selection. A name outside the five cases leaves _curStyle as it was.
        /// </summary>
        private void setComboStyleValue()
        {
            //cursor about to move - make sure the current style corresponds to the current point
            int jstfy=-1;
            int firstIndent=-1;
            int spaceBefore=-1;
            int spaceAfter=-1;
            int rgt=-1;
            int left=-1;
            int linemod=-1;
            int sbs=-1;
            int sas=-1;
            int slm=-1;
            int param=-1;
            int stylesheetParam=-1;
            int styleid=-1;
            string styleName = "";

            int cpEnd = 0, bEnd = 0;
            ternPreviewView.TerGetCaretPos();
            ternPreviewView.GetTerCursorPos(out cpEnd, ref bEnd);
            ternPreviewView.TerGetParaInfo(cpEnd, out jstfy,out firstIndent,out spaceBefore,
                out spaceAfter,out styleid,
                out rgt,out left,out linemod,out sbs,out sas,out slm,out param);
            ternPreviewView.TerGetStyleInfo(styleid, out styleName, out stylesheetParam);
            int indx=toolStripComboBoxStyles.Items.IndexOf(styleName);
                        // Setting SelectedIndex to a different value raises SelectedIndexChanged,
                        // which reapplies the chosen style to the paragraph at the cursor.
                        toolStripComboBoxStyles.SelectedIndex = indx;

            switch (styleName)  
            {
                case "TCH":  // header row
                    {
                        _curStyle = Submission.HeaderStyle;
                        break;
                    }
                case "TCV":  //volume row
                    {
                        _curStyle = Submission.VolumeStyle;
                        break;
                    }
                case "TCS":  //subgroup row
                    {
                        _curStyle = Submission.SubgroupStyle;
                        break;
                    }
                case "TCD":  //division row
                    {
                        _curStyle = Submission.DivisionStyle;
                        break;
                    }
                case "TCE":  //entry row
                    {
                        _curStyle = Submission.EntryStyle;
                        break;
                    }
            }
        }

        /// <summary>
        /// In submission mode the submission is updated. Otherwise each style's tabs are cleared
        /// and refilled from the editor, passing 0 to 4 in the order header, volume, subgroup,
        /// division, entry. A call with index -1 returns the count, which is capped at 10. Only
        /// positive positions are copied; zero leaves the cleared slot. DialogResult then becomes
        /// Yes.
        /// </summary>
        private void _SaveChanges()
        {
            if (bLoadSubmission == true)
                Submission.UpdateSubmission();
            else
            {

                // Ten slots each, matching the cap applied to every count below.
                int[] tabs = new int[10];
                int[] aligns = new int[10];
                int[] styles = new int[10];

                //get the tabs for the header style
                Submission.HeaderStyle.ClearTabs();
                int count = ternPreviewView.TerGetTabStop(0, -1, out tabs[0], out aligns[0], out styles[0]);
                count=(count > 10 ? 10 : count);
                for (int ii = 0; ii < count; ii++)
                {
                    ternPreviewView.TerGetTabStop(0, ii, out tabs[ii], out aligns[ii], out styles[ii]);
                    if (tabs[ii] > 0)
                    {
                        Submission.HeaderStyle.Tabs[ii] = tabs[ii];
                        Submission.HeaderStyle.TabStyles[ii] = _convertTabTypetoInt(styles[ii]);
                        Submission.HeaderStyle.TabAlignments[ii] = _convertTabAligntoInt(aligns[ii]);
                    }
                }

                //get the tabs for the volume style
                Submission.VolumeStyle.ClearTabs();
                count = ternPreviewView.TerGetTabStop(1, -1, out tabs[0], out aligns[0], out styles[0]);
                count = (count >10 ? 10 : count);
                for (int ii = 0; ii < count; ii++)
                {
                    ternPreviewView.TerGetTabStop(1, ii, out tabs[ii], out aligns[ii], out styles[ii]);
                    if (tabs[ii] > 0)
                    {
                        Submission.VolumeStyle.Tabs[ii] = tabs[ii];
                        Submission.VolumeStyle.TabStyles[ii] = _convertTabTypetoInt(styles[ii]);
                        Submission.VolumeStyle.TabAlignments[ii] = _convertTabAligntoInt(aligns[ii]);
                    }
                }

                //get the tabs for the subgroup style
                Submission.SubgroupStyle.ClearTabs();
                count = ternPreviewView.TerGetTabStop(2, -1, out tabs[0], out aligns[0], out styles[0]);
                count = (count > 10 ? 10 : count);
                for (int ii = 0; ii < count; ii++)
                {
                    ternPreviewView.TerGetTabStop(2, ii, out tabs[ii], out aligns[ii], out styles[ii]);
                    if (tabs[ii] > 0)
                    {
                        Submission.SubgroupStyle.Tabs[ii] = tabs[ii];
                        Submission.SubgroupStyle.TabStyles[ii] = _convertTabTypetoInt(styles[ii]);
                        Submission.SubgroupStyle.TabAlignments[ii] = _convertTabAligntoInt(aligns[ii]);
                    }
                }

                //get the tabs for the division style
                Submission.DivisionStyle.ClearTabs();
                count = ternPreviewView.TerGetTabStop(3, -1, out tabs[0], out aligns[0], out styles[0]);
                count = (count > 10 ? 10 : count);
                for (int ii = 0; ii < count; ii++)
                {
                    ternPreviewView.TerGetTabStop(3, ii, out tabs[ii], out aligns[ii], out styles[ii]);
                    if (tabs[ii] > 0)
                    {
                        Submission.DivisionStyle.Tabs[ii] = tabs[ii];
                        Submission.DivisionStyle.TabStyles[ii] = _convertTabTypetoInt(styles[ii]);
                        Submission.DivisionStyle.TabAlignments[ii] = _convertTabAligntoInt(aligns[ii]);
                    }
                }

                //get the tabs for the entry style
                Submission.EntryStyle.ClearTabs();
                count = ternPreviewView.TerGetTabStop(4, -1, out tabs[0], out aligns[0], out styles[0]);
                count = (count > 10 ? 10 : count);
                for (int ii = 0; ii < count; ii++)
                {
                    ternPreviewView.TerGetTabStop(4, ii, out tabs[ii], out aligns[ii], out styles[ii]);
                    if (tabs[ii] > 0)
                    {
                        Submission.EntryStyle.Tabs[ii] = tabs[ii];
                        Submission.EntryStyle.TabStyles[ii] = _convertTabTypetoInt(styles[ii]);
                        Submission.EntryStyle.TabAlignments[ii] = _convertTabAligntoInt(aligns[ii]);
                    }
                }

                DialogResult = DialogResult.Yes;
            }

            // In preview mode the document is written to RTFOutputPath, converted to files with
            // the same base name, for example toc.rtf to toc.pdf and toc.docx, and then deleted
            // unless it should be kept. These writes are not wrapped in a handler, so an IO or
            // conversion exception propagates to the caller.
            if (bPreviewTOC == true)
            {
                File.WriteAllText(RTFOutputPath, ternPreviewView.Data);
                if (bCreatePDF == true)
                {
                    RtfToPdfConverter.Convert(RTFOutputPath, Path.ChangeExtension(RTFOutputPath, ".pdf"));
                }
                if (bCreateDocx == true)
                {
                    RtfToDocxConverter.Convert(RTFOutputPath, Path.ChangeExtension(RTFOutputPath, ".docx"));
                }
                if (bRetainRTF == false)
                {
                    File.Delete(RTFOutputPath);
                }
            }
            _dirty = false;
        }

        private void toolStripButtonSave_Click(object sender, EventArgs e)
        {
            _SaveChanges();
        }

        private void ternPreviewView_Click(object sender, EventArgs e)
        {
            //cursor about to move - make sure the current style corresponds to the current point
            setComboStyleValue();
        }

        /// <summary>
        /// Applies the style named by the selected combo item to the paragraph at the cursor. The
        /// event also fires when setComboStyleValue changes the selection after a click.
        /// </summary>
        private void toolStripComboBoxStyles_SelectedIndexChanged(object sender, EventArgs e)
        {
            int cpEnd = 0, bEnd = 0;
            ternPreviewView.TerGetCaretPos();
            ternPreviewView.GetTerCursorPos(out cpEnd, ref bEnd);
                string selItem = toolStripComboBoxStyles.SelectedItem as string;
                int styleID=ternPreviewView.TerGetStyleId(selItem);
                ternPreviewView.TerSelectParaStyle(styleID, true);
        }

        /// <summary>
        /// Copies the tab positions at the caret into _curStyle (positions only, capped at 10) and
        /// opens the style dialog with that style and the current line's text. If the dialog is
        /// cancelled, nothing changes. Otherwise the whole template is rebuilt from the updated
        /// style objects: the document is cleared, the optional header/footer is added, and the
        /// styles, title and sample rows are recreated. The form is marked dirty afterwards because
        /// _loadTemplate clears the flag.
        /// </summary>
        private void toolStripButtonModify_Click(object sender, EventArgs e)
        {
            if (_curStyle == null)
                return;
            int cp = 0, bol = 0;
            ternPreviewView.TerGetCaretPos();
            ternPreviewView.GetTerCursorPos(out cp, ref bol);
            string line;
            int[] pos;
            ternPreviewView.TerGetLine(cp, out line, out pos);

            int tabpos=0;
            int align=0;
            int tpstyle=0;
            _curStyle.ClearTabs();  //from the list of current tabs in the editor
            int count = ternPreviewView.TerGetTabStop(cp, -1, out tabpos, out align, out tpstyle);
            count=(count > 10 ? 10 : count);
            for (int ii = 0; ii < count; ii++)
            {
                ternPreviewView.TerGetTabStop(cp, ii, out tabpos, out align, out tpstyle);
                if (tabpos > 0)
                {
                    _curStyle.Tabs[ii] = tabpos;
                }
            }

            StyleSettingForm styleForm = new StyleSettingForm();
            styleForm.CurParaStyle = _curStyle;
            styleForm.Linetext = line;
            DialogResult result = styleForm.ShowDialog();
            if (result == DialogResult.Cancel)
                return;

            ternPreviewView.Data = "";
            if(Submission.hfSettings.ShowonTOC==true)
                _getTOCHeaderFooterRTF();

            _CreateTOCStyles();

            _addTOCTitle();
            _loadTemplate();
            _dirty = true;
        }

        /// <summary>
        /// With unsaved work the user chooses Yes, No or Cancel. Yes saves and then sets OK,
        /// overriding the Yes that _SaveChanges sets. Cancel keeps the form open. A clean preview
        /// instead asks whether to accept the format and stores OK or Cancel as the result; the
        /// close goes ahead either way.
        /// </summary>
        private void SubmissionPreviewForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_dirty == true)
            {
                DialogResult result = MessageBox.Show("Save Changes?", "e-SPECS TOC Preview", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    _SaveChanges();
                    DialogResult = DialogResult.OK;
                }
                else if (result == DialogResult.No)
                {
                   
                    DialogResult = DialogResult.No;
                }
                else
                {
                    
                    // The close is cancelled, so the form stays open; the result only tells the
                    // caller which choice was made.
                    DialogResult = DialogResult.Cancel;
                    e.Cancel = true;
                }

            }
            else if(bPreviewTOC==true)
            {
                DialogResult=MessageBox.Show("Accept Current TOC Format?", "e-SPECS TOC Preview", 
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
               
            }

        }

        /// <summary>
        /// Any tab-stop change marks the work as unsaved, so closing offers to save it.
        /// </summary>
        private void ternPreviewView_TabStopChanged(object sender, EventArgs e)
        {
            _dirty = true;
        }

        private void ternPreviewView_TextChanged(object sender, EventArgs e)
        {
            _dirty = true;
        }

        private void ternPreviewView_TextChanged_1(object sender, EventArgs e)
        {

        }

        private void ternPreviewView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {

        }

        /// <summary>
        /// Starts a volume's document from scratch. It clears the editor, recreates the styles,
        /// loads the cover if its RTF is empty and inserts it, then adds a page break and a section
        /// break so the TOC starts in a new section. The title and full listing follow. Because
        /// Data is cleared, each volume's output file holds only that volume's cover and entries.
        /// </summary>
        private void _startVolume(SubmissionVolume volume)
        {
            ternPreviewView.Data="";
            _CreateTOCStyles();
            if (volume.CoverRTF == string.Empty)
                volume.GetCover();

            StrTerField tFields;
            ternPreviewView.GetTerFields(out tFields);
            int nsect = ternPreviewView.TerGetSeqSect(tFields.CurSect);
            ternPreviewView.TerSetFlags3(true, 0x08000);
            ternPreviewView.InsertRtfBuf(volume.CoverRTF, -1, -1, false);
            ternPreviewView.TerPageBreak(false);
                            ternPreviewView.TerPosBodyText(nsect, 1, false);
               ternPreviewView.TerSectBreak(false);

            ternPreviewView.GetTerFields(out tFields);
            nsect = ternPreviewView.TerGetSeqSect(tFields.CurSect);
                ternPreviewView.TerPosBodyText(nsect, 1, false);

            ternPreviewView.GetTerFields(out tFields);
            nsect = ternPreviewView.TerGetSeqSect(tFields.CurSect);

            _addTOCTitle();

            _loadSubmission();
        }


        /// <summary>
        /// Sets entry.Number from the section id derived from the display number in the entry name,
        /// and builds the entry's RTF if it is null or empty. It then adds a section break at the
        /// body position and inserts the RTF into the new section. After applying the section
        /// format state, it returns the cursor to that section's body.
        /// </summary>
        private void _appendSectionEntry(SubmissionEntry entry)
        {
            StrTerField tFields;
            ternPreviewView.GetTerFields(out tFields);
            int nsect = ternPreviewView.TerGetSeqSect(tFields.CurSect);
            entry.Number = Convert.ToString((Section.GetSectionIdFromDisplayNumber(Section.ExtractSectionNumber(entry.Name))));
            if (entry.RTF == null || entry.RTF == string.Empty)
                entry.BuildEntryData();
            
            ternPreviewView.TerPosBodyText(nsect, 1, false);
    
            ternPreviewView.TerSectBreak(false);
            ternPreviewView.GetTerFields(out tFields);
            nsect = ternPreviewView.TerGetSeqSect(tFields.CurSect);
            ternPreviewView.TerSetFlags3(true, 0x08000);
            ternPreviewView.TerSetFlags8(true, 0x04000000);
            ternPreviewView.InsertRtfBuf(entry.RTF, -1, -1, false);
            ternPreviewView.TerSetSectEx((int)SETSECTEX.SE_FORMAT_STATE, -1,true, 1);
            ternPreviewView.TerPosBodyText(nsect, 1, false);
            
            
        }

        /// <summary>
        /// RTF files, matched on a case-insensitive extension, are decoded from ASCII bytes and
        /// inserted after a section break; bytes above 127 decode as '?'. Other file types get a
        /// new section holding a "PLACEHOLDER FOR:" line and a page break. Their bytes are written
        /// beside the output path if no file of that name exists there, for example entry "Spec"
        /// with ".pdf" becomes Spec.pdf in that directory.
        /// </summary>
        private void _appendPlaceHolder(SubmissionEntry entry)
        {
            StrTerField tFields;
            ternPreviewView.GetTerFields(out tFields);
            int nsect = ternPreviewView.TerGetSeqSect(tFields.CurSect);
            if ((entry.FileType.ToLower() == ".rtf"))
            {
                string rtfstring = new ASCIIEncoding().GetString(entry.Data);
                ternPreviewView.TerSectBreak(false);
                ternPreviewView.TerSetFlags3(true, 0x08000);
                ternPreviewView.InsertRtfBuf(rtfstring, -1, -1, false);
            }
            else
            {
                if (ternPreviewView.TerGetHdrFtrPos(-1) != 0)
                {
                    ternPreviewView.Command=0x2a5;   //break out of hdr/ftr
                }
                ternPreviewView.TerSectBreak(false);
                ternPreviewView.GetTerFields(out tFields);
                nsect = ternPreviewView.TerGetSeqSect(tFields.CurSect);


                ternPreviewView.TerPosBodyText(nsect, 1, false);
                ternPreviewView.TerInsertLine("PLACEHOLDER FOR: " + entry.Name, -1, -1, -1, -1, false);
                ternPreviewView.TerPageBreak(false);
                if (RTFOutputPath != null && RTFOutputPath != string.Empty)
                {
                    FileInfo fi = new FileInfo(RTFOutputPath);
                    string strfile = Path.Combine(fi.DirectoryName, entry.Name + entry.FileType);
                    FileInfo fileinf = new FileInfo(strfile);
                    if (!fileinf.Exists)
                    {
                        File.WriteAllBytes(strfile, entry.Data);
                    }
                }
            }
        }


        /// <summary>
        /// Builds one output file per volume. It resets the document, styles, header/footer and
        /// view commands, then for each volume calls _startVolume and appends section entries and
        /// placeholders. Empty entries only advance the progress. After each volume the RTF is
        /// written and optionally converted and deleted. Close at the end raises FormClosing, which
        /// may prompt depending on _dirty and bPreviewTOC.
        /// </summary>
        private void _buildManual()
        {
            //set progress ui
            int progressCounter = 1;
            labelProgress.Visible = true;
            labelProgress.Text = "0% Complete...";
            progressBar.Visible = true;
            progressBar.Maximum = itemCount;
            progressBar.Value = 0;

            ternPreviewView.Data="";
            _CreateTOCStyles();
            if ((Submission.hfSettings.HeaderRTF == string.Empty) ||
                (Submission.hfSettings.FooterRTF == string.Empty))
                Submission.RefreshHeaderFooter();
            ternPreviewView.Command = 0x2e8;   //set read only MODE
            ternPreviewView.Command = 0x2a4;   //enable page mode
            
            StrTerField tFields;
            ternPreviewView.GetTerFields(out tFields);
            int nsect = ternPreviewView.TerGetSeqSect(tFields.CurSect);
            ternPreviewView.TerPosBodyText(nsect, 1, false);
            int pagestart, spec;
            ternPreviewView.TerGetPageCount(out pagestart, out spec);
            // Same odd-page rule as in _loadSubmission, but this inserts only a page break.
            // _startVolume clears the document again for the first volume.
            if (((pagestart % 2) != 0) && (bDblSiding))
            {
                ternPreviewView.TerPosBodyText(nsect, 1, false);
                ternPreviewView.TerPageBreak(true);
            }

            ternPreviewView.TerPosBodyText(nsect, 1, false);
            progressBar.Value = 0;
            progressCounter = 1;

            foreach (SubmissionVolume volume in Submission.Volumes.SubmissionVolumes)
            {
                _startVolume(volume);
                foreach (SubmissionSubgroup subgroup in volume.Subgroups.SubmissionSubgroups)
                {
                    foreach (SubmissionDivision message in subgroup.SubmissionDivisions.SubmissionDivisions)
                    {
                        foreach (SubmissionEntry entry in message.entries.SubmissionEntries)
                        {
                            if (entry.Type == SubmissionEntryTypes.SE_SECTION)
                            {
                                _appendSectionEntry(entry);
                            }
                            if (entry.Type == SubmissionEntryTypes.SE_PLACEHOLDER || entry.Type==SubmissionEntryTypes.SE_PROJECTFILE)
                            {
                                _appendPlaceHolder(entry);
                            }
                            // The percentage is computed in integer arithmetic before it becomes a
                            // double. For example, with a counter of 7 and 20 items, 700 / 20
                            // gives 35, and with 1 of 3, 100 / 3 gives 33.
                            double pctValue = (progressCounter * 100 / itemCount);
                            labelProgress.Text = "Building file output - "+
                                Convert.ToString(pctValue) + "% Complete...";
                            labelProgress.Refresh();
                            progressBar.Increment(1);
                            progressCounter++;
                            this.Refresh();
                        }
                    }
                }

                //Write out the formatted file as both RTF, Docx and PDF (optional)
                if (RTFOutputPath != null && RTFOutputPath != string.Empty)
                {
                    labelProgress.Text = "Building PDF file output";
                    labelProgress.Update();
                    FileInfo fi = new FileInfo(RTFOutputPath);
                    // Each volume's file is named from the submission and volume names and placed
                    // in RTFOutputPath's directory, for example "Project - Volume 1.rtf".
                    string strfile = Path.Combine(fi.DirectoryName, Submission.Name + " - " + volume.Name + ".rtf");
                    // An existing file is overwritten, so the conversions below read the current
                    // editor contents.
                    File.WriteAllText(strfile,ternPreviewView.Data);
                    if (bCreatePDF == true)
                    {
                        labelProgress.Text = "Building PDF file output";
                        // Jumps the bar to 90% of itemCount before the PDF conversion. For
                        // example, 40 items gives 40 - 4 = 36. The DOCX step below uses 5%, giving
                        // 38.
                        double pctValue = (itemCount * .10);
                        progressBar.Value = itemCount - (int)pctValue;
                        labelProgress.Update();
                        if (RtfToPdfConverter != null)
                        {
                            try
                            {
                                string outputPath = Path.ChangeExtension(strfile, ".pdf");
                                RtfToPdfConverter.Convert(strfile, outputPath);
                            }
                            catch (Exception ce)
                            {
                                // A failed conversion is reported and the build continues with the
                                // remaining outputs and volumes.
                                ErrorReporter.ReportError(ce);
                            }
                        }
                    }
                    if (bCreateDocx == true)
                    {
                        labelProgress.Text = "Building DOCX file output";
                        double pctValue = (itemCount * .05);
                        progressBar.Value = itemCount - (int)pctValue;
                        labelProgress.Update();
                        if (RtfToDocxConverter != null)
                        {
                            try
                            {
                                string outputPath = Path.ChangeExtension(strfile, ".docx");
                                RtfToDocxConverter.Convert(strfile, outputPath);
                            }
                            catch (Exception ce)
                            {
                                ErrorReporter.ReportError(ce);
                            }
                        }
                    }
                    // This deletes strfile once the conversions have read it.
                    if (bRetainRTF == false)
                    {
                        File.Delete(strfile);
                    }

                }
            }

            // Hides the progress UI and repaints before the form closes.
            labelProgress.Visible = false;
            progressBar.Visible = false;
            this.Refresh();


            Close();
        }
    }
}
