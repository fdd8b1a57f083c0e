using SubSystems.TE;
using SubSystems.TE.tc;

using Belmebex.VersionControl;

namespace Belmebex.PropertiesEditor.PropertyEditorControls
{
	/// <summary>
	/// Helpers for the Tern rich-text editor.
	/// </summary>
	public static class TernExtensions
	{
		/// <summary>
		/// Replaces the tab stops with the style's: one per slot of the style whose position is
		/// above 0. While a style is being edited in the editor this sets that style's tabs,
		/// otherwise those of the caret's paragraph. The style's stored codes are turned into
		/// editor values: type margin-left 0, margin-right 1, indent-left 2, indent-right 4;
		/// alignment left 0, right 1, center 2. Other codes mean margin-left and left.
		/// </summary>
		public static void SetTabsFromStyle(this Tern tern, SubmissionParagraphStyle style)
		{
			tern.TerClearTabs(false);
			for (int i = 0; i < style.Tabs.Length; i++)
			{
				if (style.Tabs[i] > 0)
				{
					tern.TerSetTab(GetTabType(style.TabStyles[i]), style.Tabs[i], GetTabAlign(style.TabAlignments[i]), false);
				}
			}
		}

		private static int GetTabAlign(int code)
		{
			switch (code)
			{
				case 1:
					return (int)TerTabAlign.TB_RIGHT_TAB;
				case 2:
					return (int)TerTabAlign.TB_CENTER_TAB;
				default:
					return (int)TerTabAlign.TB_LEFT_TAB;
			}
		}

		private static int GetTabType(int code)
		{
			switch (code)
			{
				case 1:
					return (int)TerTabStop.TB_MARGIN_RIGHT;
				case 2:
					return (int)TerTabStop.TB_INDENT_LEFT;
				case 4:
					return (int)TerTabStop.TB_INDENT_RIGHT;
				default:
					return (int)TerTabStop.TB_MARGIN_LEFT;
			}
		}
	}
}
