namespace Belmebex.VersionControl
{
    //! Modes of font styles for sections in the table of contents.
	public enum TOCFontStyle
	{
		//"Normal text mode for sections in the TOC."
		FS_NORMAL,
			//"All capital text mode for sections in the TOC."
			FS_ALLCAP,
			//"First word capitalized text ode for sections in the TOC."
			FS_FIRSTLETTERCAP
	};
}
