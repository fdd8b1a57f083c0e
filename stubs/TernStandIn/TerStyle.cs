// Stand-in for the vendor's TE Edit control (SubSystems.TE), which can't be had here.
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using SubSystems.TE.tc;

namespace SubSystems.TE
{
	/// <summary>
	/// A set of paragraph and character formats: a named style of the document, or the formats a
	/// paragraph was given. Lengths are in twips (1/1440 inch).
	/// </summary>
	internal class TerStyle
	{
		public TerStyle(string name)
		{
			Name = name;
			FontName = "Arial";
			PointSize = 10;
			Color = Color.Black;
			Justify = (int)PARA_FMT_VALS.NORMAL_JSTFY;
			Tabs = new List<int[]>();
		}

		public string Name { get; set; }
		public bool Bold { get; set; }
		public bool Italic { get; set; }
		public bool Underline { get; set; }
		public string FontName { get; set; }
		public int PointSize { get; set; }
		public Color Color { get; set; }
		/// <summary>
		/// A PARA_FMT_VALS value.
		/// </summary>
		public int Justify { get; set; }
		public int LeftIndent { get; set; }
		public int RightIndent { get; set; }
		public int FirstIndent { get; set; }
		public int SpaceBefore { get; set; }
		public int SpaceAfter { get; set; }
		/// <summary>
		/// Exact line spacing; 0 means single spacing.
		/// </summary>
		public int LineSpacing { get; set; }
		/// <summary>
		/// Tab stops as { position, TerTabAlign, TerTabStop }, in ascending position.
		/// </summary>
		public List<int[]> Tabs { get; private set; }

		public TerStyle Clone()
		{
			TerStyle copy = (TerStyle)MemberwiseClone();
			copy.Tabs = new List<int[]>();
			foreach (int[] tab in Tabs)
			{
				copy.Tabs.Add((int[])tab.Clone());
			}

			return copy;
		}

		public void SetCharStyle(int style, bool on)
		{
			if ((style & (int)CHAR_FMT_VALS.BOLD_CFMT) != 0)
			{
				Bold = on;
			}

			if ((style & (int)CHAR_FMT_VALS.ITAL_CFMT) != 0)
			{
				Italic = on;
			}

			if ((style & (int)CHAR_FMT_VALS.UNDERLN_CFMT) != 0)
			{
				Underline = on;
			}
		}

		/// <summary>
		/// Adds a tab stop, replacing one at the same position.
		/// </summary>
		public void SetTab(int type, int position, int align)
		{
			Tabs.RemoveAll(tab => tab[0] == position);
			Tabs.Add(new int[] { position, align, type });
			Tabs.Sort((a, b) => a[0].CompareTo(b[0]));
		}

		public Font CreateFont()
		{
			FontStyle style = FontStyle.Regular;
			if (Bold)
			{
				style |= FontStyle.Bold;
			}

			if (Italic)
			{
				style |= FontStyle.Italic;
			}

			if (Underline)
			{
				style |= FontStyle.Underline;
			}

			return new Font(FontName, PointSize, style);
		}

		public HorizontalAlignment GetAlignment()
		{
			switch (Justify)
			{
				case (int)PARA_FMT_VALS.CENTER_JSTFY:
					return HorizontalAlignment.Center;
				case (int)PARA_FMT_VALS.RIGHT_JSTFY:
					return HorizontalAlignment.Right;
				default:
					// A RichTextBox has no full justification; it shows justified text left aligned.
					return HorizontalAlignment.Left;
			}
		}

		/// <summary>
		/// The RTF paragraph control words of these formats.
		/// </summary>
		public string GetParagraphRtf()
		{
			StringBuilder rtf = new StringBuilder();
			switch (Justify)
			{
				case (int)PARA_FMT_VALS.CENTER_JSTFY:
					rtf.Append("\\qc");
					break;
				case (int)PARA_FMT_VALS.RIGHT_JSTFY:
					rtf.Append("\\qr");
					break;
				case (int)PARA_FMT_VALS.JUSTIFIED:
					rtf.Append("\\qj");
					break;
				default:
					rtf.Append("\\ql");
					break;
			}

			rtf.AppendFormat("\\li{0}\\ri{1}\\fi{2}\\sb{3}\\sa{4}", LeftIndent, RightIndent, FirstIndent, SpaceBefore, SpaceAfter);
			if (LineSpacing > 0)
			{
				rtf.AppendFormat("\\sl-{0}\\slmult0", LineSpacing);
			}

			foreach (int[] tab in Tabs)
			{
				if (tab[1] == (int)TerTabAlign.TB_RIGHT_TAB)
				{
					rtf.Append("\\tqr");
				}
				else if (tab[1] == (int)TerTabAlign.TB_CENTER_TAB)
				{
					rtf.Append("\\tqc");
				}

				rtf.AppendFormat("\\tx{0}", tab[0]);
			}

			return rtf.ToString();
		}

		/// <summary>
		/// The RTF character control words of these formats, without font and color, which need
		/// the document's tables.
		/// </summary>
		public string GetCharacterRtf()
		{
			return (Bold ? "\\b" : string.Empty) + (Italic ? "\\i" : string.Empty) + (Underline ? "\\ul" : string.Empty) + "\\fs" + (PointSize * 2);
		}
	}
}
