// Stand-in for the vendor's TE Edit control (SubSystems.TE), which can't be had here. The
// values are the stand-in's own, not the vendor's.
namespace SubSystems.TE.tc
{
	/// <summary>
	/// Kinds of style edited with Tern.TerEditStyle.
	/// </summary>
	public enum TER_STYLE_TYPE
	{
		/// <summary>
		/// A paragraph style, holding paragraph and character formats.
		/// </summary>
		NORMAL_STYLE = 0
	}
}
