// Stand-in for the vendor's TE Edit control (SubSystems.TE), which can't be had here.
namespace SubSystems.TE
{
	/// <summary>
	/// What the control knows about one paragraph beyond its text: the style it was given, its
	/// paragraph formats, and the break that starts it.
	/// </summary>
	internal class TerParagraph
	{
		public TerParagraph()
		{
			StyleId = -1;
		}

		/// <summary>
		/// The index of the style selected for the paragraph, or -1.
		/// </summary>
		public int StyleId { get; set; }

		/// <summary>
		/// The paragraph's formats, or null when none was set on it.
		/// </summary>
		public TerStyle Format { get; set; }

		/// <summary>
		/// "\page" or "\sect" when a page or section break comes before the paragraph, else null.
		/// </summary>
		public string BreakBefore { get; set; }
	}
}
