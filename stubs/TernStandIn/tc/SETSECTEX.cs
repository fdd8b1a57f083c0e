// Stand-in for the vendor's TE Edit control (SubSystems.TE), which can't be had here. The
// values are the stand-in's own, not the vendor's.
namespace SubSystems.TE.tc
{
	/// <summary>
	/// Section options set by Tern.TerSetSectEx.
	/// </summary>
	public enum SETSECTEX
	{
		/// <summary>
		/// Whether the section keeps the formatting of the text inserted into it.
		/// </summary>
		SE_FORMAT_STATE = 1
	}
}
