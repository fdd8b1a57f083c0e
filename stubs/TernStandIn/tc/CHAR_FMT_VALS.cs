// Stand-in for the vendor's TE Edit control (SubSystems.TE), which can't be had here. The
// values are the stand-in's own, not the vendor's.
namespace SubSystems.TE.tc
{
	/// <summary>
	/// Character formats set by Tern.SetTerCharStyle.
	/// </summary>
	public enum CHAR_FMT_VALS
	{
		BOLD_CFMT = 1,
		ITAL_CFMT = 2,
		UNDERLN_CFMT = 4
	}
}
