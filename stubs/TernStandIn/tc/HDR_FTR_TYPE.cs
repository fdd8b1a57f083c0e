// Stand-in for the vendor's TE Edit control (SubSystems.TE), which can't be had here. The
// values are the stand-in's own, not the vendor's.
namespace SubSystems.TE.tc
{
	/// <summary>
	/// Kinds of header and footer, as the letter that follows \header or \footer in RTF.
	/// </summary>
	public enum HDR_FTR_TYPE
	{
		/// <summary>
		/// Headers and footers of the even (left) pages: \headerl and \footerl.
		/// </summary>
		HDR_FTR_EVEN_PAGE = 'l',
		/// <summary>
		/// Headers and footers of a section's only page. RTF has no destination for them, so
		/// a document set through Data never holds one.
		/// </summary>
		HDR_FTR_ONLY_PAGE = 'o'
	}
}
