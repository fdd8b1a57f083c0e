/*
 * Chooses between binding every keynote in a section and binding one keynote.
 */
namespace Belmebex.Integration.Keynotes {
	public enum KeynoteBindingCreationMode
	{
		CreateBindingsForAllKeynotesInSection,
		CreateBindingsForSpecificKeynote
	}
}
