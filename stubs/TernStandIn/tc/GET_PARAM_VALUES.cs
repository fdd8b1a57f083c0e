// Stand-in for the vendor's TE Edit control (SubSystems.TE), which can't be had here. The
// values are the stand-in's own, not the vendor's.
namespace SubSystems.TE.tc
{
	/// <summary>
	/// Values that Tern.TerGetParam reports.
	/// </summary>
	public enum GET_PARAM_VALUES
	{
		/// <summary>
		/// The number of lines (paragraphs) of the body text.
		/// </summary>
		GET_BODY_PARAM = 1
	}
}
