// Stand-in for the vendor's TE Edit control (SubSystems.TE), which can't be had here. The
// values are the stand-in's own, not the vendor's.
namespace SubSystems.TE.tc
{
	/// <summary>
	/// Paragraph formats set by Tern.SetTerParaFmt.
	/// </summary>
	public enum PARA_FMT_VALS
	{
		NORMAL_JSTFY = 0,
		CENTER_JSTFY = 1,
		RIGHT_JSTFY = 2,
		JUSTIFIED = 3
	}
}
