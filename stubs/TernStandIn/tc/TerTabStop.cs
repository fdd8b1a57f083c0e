// Stand-in for the vendor's TE Edit control (SubSystems.TE), which can't be had here. The
// values are the stand-in's own, not the vendor's.
namespace SubSystems.TE.tc
{
	/// <summary>
	/// What a tab stop position is measured from.
	/// </summary>
	public enum TerTabStop
	{
		TB_MARGIN_LEFT = 0,
		TB_MARGIN_RIGHT = 1,
		TB_INDENT_LEFT = 2,
		TB_INDENT_RIGHT = 4
	}
}
