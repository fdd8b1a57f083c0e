// Stand-in for the vendor's TE Edit control (SubSystems.TE, "Tern"), which can't be had here. It
// keeps the document in a RichTextBox and writes it out as RTF with its text, formats, named
// styles, page and section breaks and headers/footers. It has only the members the library
// calls; lengths are in twips (1/1440 inch), as in the vendor's control.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using SubSystems.TE.tc;

namespace SubSystems.TE
{
	/// <summary>
	/// A rich-text editing control. The document is a list of paragraphs ("lines"), split into
	/// sections by section breaks. Lines and columns are counted from 0.
	/// </summary>
	public class Tern : Control
	{
		private const int CommandReadOnlyMode = 0x2e8;
		private const int CommandPageMode = 0x2a4;
		private const string PageBreak = "\\page";
		private const string SectionBreak = "\\sect";
		private const int TwipsPerPixel = 15;

		private static readonly Regex ParagraphEndRegex = new Regex(@"(?<!\\)\\par(?![a-z])");
		private static readonly Regex ParagraphStartRegex = new Regex(@"^\s*\\pard(?![a-z])");
		private static readonly Regex HeaderFooterRegex = new Regex(@"\{\\(header|footer)[lrf]?(?![a-z])");

		private RichTextBox box;
		private int command;
		private TerStyle editedStyle;
		private int flags3;
		private int flags8;
		/// <summary>
		/// The header and footer groups of the document, by RTF destination ("header", "footerf"...).
		/// </summary>
		private Dictionary<string, string> headersFooters = new Dictionary<string, string>();
		private List<TerParagraph> paragraphs = new List<TerParagraph>();
		private Dictionary<string, int> sectionOptions = new Dictionary<string, int>();
		private List<TerStyle> styles = new List<TerStyle>();

		/// <summary>
		/// Creates an empty document with the style "Normal".
		/// </summary>
		public Tern()
		{
			box = new RichTextBox();
			box.Dock = DockStyle.Fill;
			box.HideSelection = false;
			box.Click += (sender, e) => OnClick(e);
			box.TextChanged += (sender, e) => OnTextChanged(e);
			box.PreviewKeyDown += (sender, e) => OnPreviewKeyDown(e);
			Controls.Add(box);
			ResetDocument();
		}

		#region Properties

		public bool BorderMargin { get; set; }

		/// <summary>
		/// Runs an editor command: 0x2e8 turns read-only mode on and 0x2a4 page mode. Other
		/// commands concern editor states the stand-in does not have (the caret never enters a
		/// header or footer) and change nothing. Reads the last command given.
		/// </summary>
		public int Command
		{
			get
			{
				return command;
			}

			set
			{
				command = value;
				if (value == CommandReadOnlyMode)
				{
					ReadOnlyMode = true;
				}
				else if (value == CommandPageMode)
				{
					PageMode = true;
				}
			}
		}

		/// <summary>
		/// The document as RTF. Setting RTF (text starting with "{\rtf") replaces the document and
		/// its styles; other text becomes the plain text of a new document, and an empty string
		/// empties it.
		/// </summary>
		public string Data
		{
			get
			{
				return BuildRtf();
			}

			set
			{
				ResetDocument();
				if (string.IsNullOrEmpty(value))
				{
					box.Clear();
				}
				else if (value.TrimStart().StartsWith("{\\rtf"))
				{
					box.Rtf = ExtractHeadersFooters(value);
				}
				else
				{
					box.Text = value;
				}

				SyncParagraphs();
			}
		}

		public string DictPath { get; set; }

		public bool DoClassCleanup { get; set; }

		public byte[] DocxData { get; set; }

		public bool FittedView { get; set; }

		public bool HorzScrollBar
		{
			get { return (box.ScrollBars & RichTextBoxScrollBars.Horizontal) != 0; }
			set { box.ScrollBars = value ? (box.ScrollBars | RichTextBoxScrollBars.Horizontal) : (box.ScrollBars & ~RichTextBoxScrollBars.Horizontal); }
		}

		public string HtmlAddOnKey { get; set; }

		public bool InServer { get; set; }

		public bool InWebPage { get; set; }

		public bool PageMode { get; set; }

		public bool PrintViewMode { get; set; }

		public bool ReadOnlyMode
		{
			get { return box.ReadOnly; }
			set { box.ReadOnly = value; }
		}

		public bool RTFOutput { get; set; }

		public bool ShowRuler { get; set; }

		public bool ShowStatusBar { get; set; }

		public bool ShowToolBar { get; set; }

		public bool ShowVertRuler { get; set; }

		public string SpellTimeDllFolder { get; set; }

		public string SpellTimeKey { get; set; }

		public string TernKey { get; set; }

		public bool UseWindow { get; set; }

		public bool VertScrollBar
		{
			get { return (box.ScrollBars & RichTextBoxScrollBars.Vertical) != 0; }
			set { box.ScrollBars = value ? (box.ScrollBars | RichTextBoxScrollBars.Vertical) : (box.ScrollBars & ~RichTextBoxScrollBars.Vertical); }
		}

		public bool WordWrap
		{
			get { return box.WordWrap; }
			set { box.WordWrap = value; }
		}

		/// <summary>
		/// Whether changes are tracked, and the reviewer they are recorded for.
		/// </summary>
		private bool TrackChanges { get; set; }

		private string TrackingReviewer { get; set; }

		private int CaretLine
		{
			get
			{
				int line, col;
				GetLineAndColumn(box.SelectionStart, out line, out col);
				return line;
			}
		}

		private string[] Lines
		{
			get { return box.Text.Split('\n'); }
		}

		#endregion

		/// <summary>
		/// The stand-in needs no licence: the key is accepted and not checked.
		/// </summary>
		public static void TerSetLicenseKey(string key)
		{
		}

		#region Caret and selection

		/// <summary>
		/// Gets the line and column of the caret.
		/// </summary>
		public void GetTerCursorPos(out int line, ref int col)
		{
			GetLineAndColumn(box.SelectionStart, out line, out col);
		}

		/// <summary>
		/// Gets the section holding the caret.
		/// </summary>
		public void GetTerFields(out StrTerField fields)
		{
			SyncParagraphs();
			fields = new StrTerField();
			fields.CurSect = GetSectionOfLine(CaretLine);
		}

		public void SelectTerText(int line1, int col1, int line2, int col2, bool repaint)
		{
			int start = GetPosition(line1, col1);
			int end = GetPosition(line2, col2);
			box.Select(Math.Min(start, end), Math.Abs(end - start));
		}

		/// <summary>
		/// The caret as a character position in the text.
		/// </summary>
		public int TerGetCaretPos()
		{
			return box.SelectionStart;
		}

		public void TerSetCaretPos(int pos)
		{
			box.Select(pos, 0);
		}

		/// <summary>
		/// Puts the caret at a line and column; both are kept within the text.
		/// </summary>
		public void SetTerCursorPos(int line, int col, bool repaint)
		{
			box.Select(GetPosition(line, col), 0);
		}

		/// <summary>
		/// Puts the caret at the start (pos 0) or end (pos 1) of the body text of a section; a
		/// section number past the last section means the last one.
		/// </summary>
		public void TerPosBodyText(int sect, int pos, bool repaint)
		{
			SyncParagraphs();
			int section = Math.Min(sect, GetSectionOfLine(paragraphs.Count - 1));
			List<int> lines = Enumerable.Range(0, paragraphs.Count).Where(line => GetSectionOfLine(line) == section).ToList();
			box.Select((pos == 0) ? GetPosition(lines.First(), 0) : GetPosition(lines.Last(), int.MaxValue), 0);
		}

		/// <summary>
		/// Sections are numbered in order in the stand-in, so the sequential number is the
		/// section's own.
		/// </summary>
		public int TerGetSeqSect(int sect)
		{
			return sect;
		}

		/// <summary>
		/// The caret is never in a header or footer in the stand-in, which keeps those as RTF
		/// outside the text; so this is 0, meaning the body.
		/// </summary>
		public int TerGetHdrFtrPos(int type)
		{
			return 0;
		}

		#endregion

		#region Text

		/// <summary>
		/// Adds the text as a new last paragraph; an empty last paragraph takes the text itself. A
		/// style id of 0 or more is selected for the paragraph. The stand-in has no font table, so
		/// the font is that of the end of the text.
		/// </summary>
		public void TerAppendText(string text, int font, int paraStyleId, bool repaint)
		{
			SyncParagraphs();
			box.Select(box.TextLength, 0);
			InsertParagraph(text);
			if (paraStyleId >= 0)
			{
				TerSelectParaStyle(paraStyleId, repaint);
			}
		}

		/// <summary>
		/// Inserts the text as a paragraph of its own: into the caret's paragraph when that is
		/// empty, else as a new paragraph after it. The other arguments give the line, column and
		/// formats the vendor's control can take; the stand-in always inserts at the caret.
		/// </summary>
		public void TerInsertLine(string text, int line, int col, int font, int paraStyleId, bool repaint)
		{
			SyncParagraphs();
			InsertParagraph(text);
		}

		/// <summary>
		/// Inserts RTF at a line and column, or at the caret when the line is -1. The caret ends
		/// after the inserted text. An empty paragraph that takes the RTF loses its style and
		/// formats, as the paragraphs the RTF adds have none.
		/// </summary>
		public void InsertRtfBuf(string rtf, int line, int col, bool repaint)
		{
			SyncParagraphs();
			if (line >= 0)
			{
				box.Select(GetPosition(line, col), 0);
			}

			if (Lines[CaretLine].Length == 0)
			{
				paragraphs[CaretLine].StyleId = -1;
				paragraphs[CaretLine].Format = null;
			}

			int start = box.SelectionStart;
			int length = box.TextLength - box.SelectionLength;
			ChangeText(() => InsertRtfLines(rtf));
			box.Select(start + box.TextLength - length, 0);
		}

		/// <summary>
		/// Deletes the selected text.
		/// </summary>
		public void TerDeleteBlock(bool repaint)
		{
			SyncParagraphs();
			ChangeText(() => box.SelectedText = string.Empty);
		}

		/// <summary>
		/// Gets the text of a line, and for each character the id of the paragraph style (-1 when
		/// none was selected).
		/// </summary>
		public void TerGetLine(int line, out string text, out int[] styleIds)
		{
			SyncParagraphs();
			line = ClampLine(line);
			text = Lines[line];
			styleIds = Enumerable.Repeat(paragraphs[line].StyleId, text.Length).ToArray();
		}

		/// <summary>
		/// GET_BODY_PARAM gives the number of lines of the body text; other values give -1.
		/// </summary>
		public int TerGetParam(int param)
		{
			return (param == (int)GET_PARAM_VALUES.GET_BODY_PARAM) ? Lines.Length : -1;
		}

		/// <summary>
		/// Starts a new page at the caret.
		/// </summary>
		public void TerPageBreak(bool repaint)
		{
			InsertBreak(PageBreak);
		}

		/// <summary>
		/// Starts a new section at the caret.
		/// </summary>
		public void TerSectBreak(bool repaint)
		{
			InsertBreak(SectionBreak);
		}

		/// <summary>
		/// The number of pages, counted by page and section breaks, and the page of the caret.
		/// </summary>
		public void TerGetPageCount(out int pages, out int currentPage)
		{
			SyncParagraphs();
			int caretLine = CaretLine;
			pages = 1;
			currentPage = 1;
			for (int line = 1; line < paragraphs.Count; line++)
			{
				if (paragraphs[line].BreakBefore != null)
				{
					pages++;
					if (line <= caretLine)
					{
						currentPage++;
					}
				}
			}
		}

		public void TerFlushUndo()
		{
			box.ClearUndo();
		}

		public void TerSetModify(bool modified)
		{
			box.Modified = modified;
		}

		#endregion

		#region Headers and footers

		/// <summary>
		/// Deletes the first-page header (or footer).
		/// </summary>
		public void TerDeleteFirstHdrFtr(bool header, bool repaint)
		{
			headersFooters.Remove(header ? "headerf" : "footerf");
		}

		/// <summary>
		/// Deletes the header and footer of a kind, given by the letter that follows \header in
		/// RTF (see HDR_FTR_TYPE).
		/// </summary>
		public void TerDeleteHdrFtr(char type, bool repaint)
		{
			headersFooters.Remove("header" + type);
			headersFooters.Remove("footer" + type);
		}

		#endregion

		#region Styles and formats

		/// <summary>
		/// Starts (start true) or ends the editing of a style and returns its id. Starting creates
		/// the style, based on "Normal", when no style has the name. While a style is edited, the
		/// format methods change the style instead of the text; ending it applies the style again
		/// to the paragraphs that have it.
		/// </summary>
		public int TerEditStyle(bool start, string name, bool create, int styleType, bool repaint)
		{
			int id = TerGetStyleId(name);
			if (start)
			{
				if (id < 0)
				{
					TerStyle style = styles[0].Clone();
					style.Name = name;
					styles.Add(style);
					id = styles.Count - 1;
				}

				editedStyle = styles[id];
				return id;
			}

			editedStyle = null;
			SyncParagraphs();
			for (int line = 0; line < paragraphs.Count; line++)
			{
				if (paragraphs[line].StyleId == id)
				{
					paragraphs[line].Format = styles[id].Clone();
					ShowFormat(line, true);
				}
			}

			return id;
		}

		/// <summary>
		/// The id of the style with the name, or -1.
		/// </summary>
		public int TerGetStyleId(string name)
		{
			return styles.FindIndex(style => style.Name == name);
		}

		/// <summary>
		/// Gets the name and kind of a style; an unknown id gives an empty name.
		/// </summary>
		public void TerGetStyleInfo(int id, out string name, out int styleType)
		{
			name = (id >= 0 && id < styles.Count) ? styles[id].Name : string.Empty;
			styleType = (int)TER_STYLE_TYPE.NORMAL_STYLE;
		}

		/// <summary>
		/// Gives the caret's paragraph the style's formats. An unknown id changes nothing.
		/// </summary>
		public void TerSelectParaStyle(int styleId, bool repaint)
		{
			if (styleId < 0 || styleId >= styles.Count)
			{
				return;
			}

			SyncParagraphs();
			int line = CaretLine;
			paragraphs[line].StyleId = styleId;
			paragraphs[line].Format = styles[styleId].Clone();
			ShowFormat(line, true);
		}

		/// <summary>
		/// Gets the formats of a line's paragraph: justification (PARA_FMT_VALS), first-line
		/// indent, space before and after, style id (-1 for none), right and left indent, exact
		/// line spacing (0 for single) and the number of tab stops.
		/// </summary>
		public void TerGetParaInfo(int line, out int justify, out int firstIndent, out int spaceBefore, out int spaceAfter, out int styleId,
			out int rightIndent, out int leftIndent, out int lineSpacing, out int borders, out int shading, out int flags, out int tabCount)
		{
			SyncParagraphs();
			TerParagraph paragraph = paragraphs[ClampLine(line)];
			TerStyle format = paragraph.Format ?? styles[0];
			justify = format.Justify;
			firstIndent = format.FirstIndent;
			spaceBefore = format.SpaceBefore;
			spaceAfter = format.SpaceAfter;
			styleId = paragraph.StyleId;
			rightIndent = format.RightIndent;
			leftIndent = format.LeftIndent;
			lineSpacing = format.LineSpacing;
			// The stand-in has no paragraph borders, shading or flags.
			borders = 0;
			shading = 0;
			flags = 0;
			tabCount = format.Tabs.Count;
		}

		public void SetTerParaFmt(int format, bool on, bool repaint)
		{
			ChangeParagraphFormat(style => style.Justify = on ? format : (int)PARA_FMT_VALS.NORMAL_JSTFY);
		}

		public void TerSetParaIndent(int left, int right, int first, bool repaint)
		{
			ChangeParagraphFormat(style =>
			{
				style.LeftIndent = left;
				style.RightIndent = right;
				style.FirstIndent = first;
			});
		}

		/// <summary>
		/// Sets the space before and after the paragraph, and the exact line spacing when it is 0
		/// or more (a negative value keeps the line spacing).
		/// </summary>
		public void TerSetParaSpacing(int before, int after, int lineSpacing, bool repaint)
		{
			ChangeParagraphFormat(style =>
			{
				style.SpaceBefore = before;
				style.SpaceAfter = after;
				if (lineSpacing >= 0)
				{
					style.LineSpacing = lineSpacing;
				}
			});
		}

		/// <summary>
		/// Removes all tab stops.
		/// </summary>
		public void TerClearTabs(bool repaint)
		{
			ChangeParagraphFormat(style => style.Tabs.Clear());
		}

		/// <summary>
		/// Adds a tab stop; type is a TerTabStop value, align a TerTabAlign value.
		/// </summary>
		public void TerSetTab(int type, int position, int align, bool repaint)
		{
			ChangeParagraphFormat(style => style.SetTab(type, position, align));
		}

		/// <summary>
		/// Gets the number of tab stops of a line's paragraph and, for an index of 0 or more, the
		/// position, alignment (TerTabAlign) and type (TerTabStop) of that tab stop. An index out
		/// of range gives zeros.
		/// </summary>
		public int TerGetTabStop(int line, int index, out int position, out int align, out int type)
		{
			SyncParagraphs();
			List<int[]> tabs = (paragraphs[ClampLine(line)].Format ?? styles[0]).Tabs;
			bool found = index >= 0 && index < tabs.Count;
			position = found ? tabs[index][0] : 0;
			align = found ? tabs[index][1] : 0;
			type = found ? tabs[index][2] : 0;
			return tabs.Count;
		}

		/// <summary>
		/// Turns a character format (CHAR_FMT_VALS) on or off.
		/// </summary>
		public void SetTerCharStyle(int style, bool on, bool repaint)
		{
			ChangeCharacterFormat(format => format.SetCharStyle(style, on), font =>
			{
				FontStyle fontStyle = font.Style;
				FontStyle change = ((style & (int)CHAR_FMT_VALS.BOLD_CFMT) != 0 ? FontStyle.Bold : 0)
					| ((style & (int)CHAR_FMT_VALS.ITAL_CFMT) != 0 ? FontStyle.Italic : 0)
					| ((style & (int)CHAR_FMT_VALS.UNDERLN_CFMT) != 0 ? FontStyle.Underline : 0);
				return new Font(font, on ? (fontStyle | change) : (fontStyle & ~change));
			});
		}

		public void SetTerFont(string typeFace, bool repaint)
		{
			ChangeCharacterFormat(format => format.FontName = typeFace, font => new Font(typeFace, font.Size, font.Style));
		}

		public void SetTerPointSize(int pointSize, bool repaint)
		{
			ChangeCharacterFormat(format => format.PointSize = pointSize, font => new Font(font.FontFamily, pointSize, font.Style));
		}

		public void SetTerColor(Color color, bool repaint)
		{
			if (editedStyle != null)
			{
				editedStyle.Color = color;
			}
			else
			{
				box.SelectionColor = color;
			}
		}

		#endregion

		#region Options

		/// <summary>
		/// Turns change tracking on or off for a reviewer. The stand-in records the setting; it
		/// does not mark changes.
		/// </summary>
		public void TerEnableTracking(bool enable, string reviewer, bool trackFormatting, int insertStyle, Color insertColor, int deleteStyle, Color deleteColor)
		{
			TrackChanges = enable;
			TrackingReviewer = reviewer;
		}

		/// <summary>
		/// Sets (set true) or clears option flags of the third flag set.
		/// </summary>
		public void TerSetFlags3(bool set, int flags)
		{
			flags3 = set ? (flags3 | flags) : (flags3 & ~flags);
		}

		/// <summary>
		/// Sets (set true) or clears option flags of the eighth flag set.
		/// </summary>
		public void TerSetFlags8(bool set, int flags)
		{
			flags8 = set ? (flags8 | flags) : (flags8 & ~flags);
		}

		/// <summary>
		/// Sets an option (SETSECTEX) of the caret's section.
		/// </summary>
		public void TerSetSectEx(int option, int value, bool repaint, int reserved)
		{
			SyncParagraphs();
			sectionOptions[GetSectionOfLine(CaretLine) + ":" + option] = value;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The RichTextBox's RTF with the style sheet and the headers and footers added before the
		/// body, and each paragraph's formats and the breaks between them.
		/// </summary>
		private string BuildRtf()
		{
			SyncParagraphs();
			string rtf = box.Rtf;
			int bodyStart = rtf.IndexOf("\\pard");
			if (bodyStart < 0)
			{
				return rtf;
			}

			StringBuilder result = new StringBuilder(rtf.Substring(0, bodyStart));
			result.Append("{\\stylesheet");
			for (int id = 0; id < styles.Count; id++)
			{
				result.AppendFormat("{{\\s{0}{1}{2} {3};}}", id, styles[id].GetParagraphRtf(), styles[id].GetCharacterRtf(), styles[id].Name);
			}

			result.Append("}");
			foreach (string group in headersFooters.Values)
			{
				result.Append(group);
			}

			string[] segments = ParagraphEndRegex.Split(rtf.Substring(bodyStart));
			for (int i = 0; i < segments.Length; i++)
			{
				string segment = segments[i];
				if (i < paragraphs.Count)
				{
					TerParagraph paragraph = paragraphs[i];
					if (i > 0 && paragraph.BreakBefore != null)
					{
						result.Append(paragraph.BreakBefore).Append(' ');
					}

					if (paragraph.Format != null)
					{
						Match start = ParagraphStartRegex.Match(segment);
						result.Append(start.Success ? start.Value : "\\pard");
						result.Append(paragraph.StyleId >= 0 ? "\\s" + paragraph.StyleId : string.Empty);
						result.Append(paragraph.Format.GetParagraphRtf());
						segment = segment.Substring(start.Length);
					}
				}

				result.Append(segment);
				if (i < segments.Length - 1)
				{
					result.Append("\\par");
				}
			}

			return result.ToString();
		}

		/// <summary>
		/// Changes the formats of the style being edited, or else of the caret's paragraph.
		/// </summary>
		private void ChangeParagraphFormat(Action<TerStyle> change)
		{
			if (editedStyle != null)
			{
				change(editedStyle);
				return;
			}

			SyncParagraphs();
			int line = CaretLine;
			if (paragraphs[line].Format == null)
			{
				paragraphs[line].Format = styles[0].Clone();
			}

			change(paragraphs[line].Format);
			ShowFormat(line, false);
		}

		/// <summary>
		/// Changes the formats of the style being edited, or else the font of the selected text.
		/// </summary>
		private void ChangeCharacterFormat(Action<TerStyle> changeStyle, Func<Font, Font> changeFont)
		{
			if (editedStyle != null)
			{
				changeStyle(editedStyle);
			}
			else
			{
				box.SelectionFont = changeFont(box.SelectionFont ?? box.Font);
			}
		}

		/// <summary>
		/// Makes a text change and keeps one paragraph entry per line: lines the change adds get
		/// new entries after the caret's line, and lines it removes lose theirs.
		/// </summary>
		private void ChangeText(Action change)
		{
			int line = CaretLine;
			int before = Lines.Length;
			change();
			int added = Lines.Length - before;
			if (added > 0)
			{
				paragraphs.InsertRange(line + 1, Enumerable.Range(0, added).Select(i => new TerParagraph()));
			}
			else if (added < 0)
			{
				paragraphs.RemoveRange(line + 1, -added);
			}
		}

		/// <summary>
		/// Replaces the selection with the RTF's text, run by run with each run's font and color. A
		/// RichTextBox on mono keeps RTF given as SelectedRtf in one line, so its paragraphs would come
		/// out as one; text inserted as SelectedText keeps its line breaks.
		/// </summary>
		private void InsertRtfLines(string rtf)
		{
			using (RichTextBox source = new RichTextBox())
			{
				source.Rtf = rtf;
				box.SelectedText = string.Empty;
				int runStart = 0;
				while (runStart < source.TextLength)
				{
					source.Select(runStart, 1);
					Font font = source.SelectionFont;
					Color color = source.SelectionColor;
					int runEnd = runStart + 1;
					for (; runEnd < source.TextLength; runEnd++)
					{
						source.Select(runEnd, 1);
						if (!Equals(source.SelectionFont, font) || source.SelectionColor != color)
						{
							break;
						}
					}

					int at = box.SelectionStart;
					box.SelectedText = source.Text.Substring(runStart, runEnd - runStart);
					box.Select(at, runEnd - runStart);
					box.SelectionFont = font;
					box.SelectionColor = color;
					box.Select(at + runEnd - runStart, 0);
					runStart = runEnd;
				}
			}
		}

		private int ClampLine(int line)
		{
			return Math.Max(0, Math.Min(line, Lines.Length - 1));
		}

		/// <summary>
		/// Removes the header and footer groups from the RTF and keeps them, the last of each kind.
		/// </summary>
		private string ExtractHeadersFooters(string rtf)
		{
			foreach (Match match in HeaderFooterRegex.Matches(rtf).Cast<Match>().Reverse())
			{
				int depth = 0;
				int end = match.Index;
				for (; end < rtf.Length; end++)
				{
					if (rtf[end] == '\\')
					{
						end++;
					}
					else if (rtf[end] == '{')
					{
						depth++;
					}
					else if (rtf[end] == '}' && --depth == 0)
					{
						break;
					}
				}

				string word = match.Value.Substring(2);
				if (!headersFooters.ContainsKey(word))
				{
					headersFooters.Add(word, rtf.Substring(match.Index, end - match.Index + 1));
				}

				rtf = rtf.Remove(match.Index, end - match.Index + 1);
			}

			return rtf;
		}

		private void GetLineAndColumn(int position, out int line, out int col)
		{
			string text = box.Text.Substring(0, Math.Min(position, box.TextLength));
			line = text.Count(c => c == '\n');
			col = text.Length - (text.LastIndexOf('\n') + 1);
		}

		/// <summary>
		/// The text position of a line and column, each kept within the text.
		/// </summary>
		private int GetPosition(int line, int col)
		{
			string[] lines = Lines;
			line = ClampLine(line);
			int position = 0;
			for (int i = 0; i < line; i++)
			{
				position += lines[i].Length + 1;
			}

			return position + Math.Max(0, Math.Min(col, lines[line].Length));
		}

		private int GetSectionOfLine(int line)
		{
			int section = 0;
			for (int i = 1; i <= line && i < paragraphs.Count; i++)
			{
				if (paragraphs[i].BreakBefore == SectionBreak)
				{
					section++;
				}
			}

			return section;
		}

		/// <summary>
		/// Splits the caret's paragraph at the caret and starts the new paragraph with the break.
		/// </summary>
		private void InsertBreak(string breakWord)
		{
			SyncParagraphs();
			int line = CaretLine;
			box.Select(box.SelectionStart, 0);
			ChangeText(() => box.SelectedText = "\n");
			paragraphs[line + 1].BreakBefore = breakWord;
			paragraphs[line + 1].StyleId = paragraphs[line].StyleId;
			paragraphs[line + 1].Format = paragraphs[line].Format?.Clone();
		}

		/// <summary>
		/// Puts the text into the caret's paragraph when it is empty, else into a new paragraph
		/// after it. The caret ends after the text.
		/// </summary>
		private void InsertParagraph(string text)
		{
			int line = CaretLine;
			if (Lines[line].Length == 0)
			{
				box.Select(GetPosition(line, 0), 0);
				ChangeText(() => box.SelectedText = text);
			}
			else
			{
				box.Select(GetPosition(line, int.MaxValue), 0);
				ChangeText(() => box.SelectedText = "\n" + text);
			}
		}

		private void ResetDocument()
		{
			editedStyle = null;
			headersFooters.Clear();
			sectionOptions.Clear();
			styles.Clear();
			styles.Add(new TerStyle("Normal"));
			paragraphs.Clear();
		}

		/// <summary>
		/// Shows a paragraph's formats in the RichTextBox, with the character formats too when
		/// asked. The selection is kept.
		/// </summary>
		private void ShowFormat(int line, bool withCharacterFormats)
		{
			TerStyle format = paragraphs[line].Format;
			int selectionStart = box.SelectionStart;
			int selectionLength = box.SelectionLength;

			int start = GetPosition(line, 0);
			box.Select(start, GetPosition(line, int.MaxValue) - start);
			if (withCharacterFormats)
			{
				box.SelectionFont = format.CreateFont();
				box.SelectionColor = format.Color;
			}

			box.SelectionAlignment = format.GetAlignment();
			box.SelectionIndent = (format.LeftIndent + format.FirstIndent) / TwipsPerPixel;
			box.SelectionHangingIndent = -format.FirstIndent / TwipsPerPixel;
			box.SelectionRightIndent = format.RightIndent / TwipsPerPixel;
			box.SelectionTabs = format.Tabs.Select(tab => tab[0] / TwipsPerPixel).ToArray();

			box.Select(selectionStart, selectionLength);
		}

		/// <summary>
		/// Keeps one paragraph entry per line after edits made by the user: missing entries are
		/// added, and surplus ones dropped, at the end.
		/// </summary>
		private void SyncParagraphs()
		{
			int count = Lines.Length;
			while (paragraphs.Count < count)
			{
				paragraphs.Add(new TerParagraph());
			}

			if (paragraphs.Count > count)
			{
				paragraphs.RemoveRange(count, paragraphs.Count - count);
			}
		}

		#endregion
	}
}
