// Stand-in for the vendor's TE Edit control (SubSystems.TE), which can't be had here. The
// values are the stand-in's own, not the vendor's.
namespace SubSystems.TE.tc
{
	/// <summary>
	/// Paragraph justification as stored with a style.
	/// </summary>
	public enum JUSTIFICATION
	{
		JUSTIFICATION_LEFT = 0,
		JUSTIFICATION_CENTER = 1,
		JUSTIFICATION_RIGHT = 2,
		JUSTIFICATION_BOTH = 3
	}
}
