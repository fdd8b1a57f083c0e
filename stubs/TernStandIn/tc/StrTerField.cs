// Stand-in for the vendor's TE Edit control (SubSystems.TE), which can't be had here. The
// values are the stand-in's own, not the vendor's.
namespace SubSystems.TE.tc
{
	/// <summary>
	/// The editor state that Tern.GetTerFields reports.
	/// </summary>
	public struct StrTerField
	{
		/// <summary>
		/// The index of the section holding the caret; sections are counted from 0.
		/// </summary>
		public int CurSect;
	}
}
