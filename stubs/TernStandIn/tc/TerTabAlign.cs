// Stand-in for the vendor's TE Edit control (SubSystems.TE), which can't be had here. The
// values are the stand-in's own, not the vendor's.
namespace SubSystems.TE.tc
{
	/// <summary>
	/// Alignment of the text at a tab stop.
	/// </summary>
	public enum TerTabAlign
	{
		TB_LEFT_TAB = 0,
		TB_RIGHT_TAB = 1,
		TB_CENTER_TAB = 2
	}
}
