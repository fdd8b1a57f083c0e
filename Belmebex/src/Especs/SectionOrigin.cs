/*
 * Lists section origins. Unknown is last, has implicit value 3 and has no description.
 */
namespace Belmebex.Especs {
	public enum SectionOrigin
	{
		[System.ComponentModel.Description("Manual Insert")]
		InsertedFromMaster,
		[System.ComponentModel.Description("Bindings")]
		AddedByBindings,
		[System.ComponentModel.Description("Imported")]
		ImportedFromFile,
		Unknown

	}
}
