/*
 * Places a text entry's label beside or above its text box.
 */
namespace Belmebex.Base.Controls
{
    public enum TextEntryLabelPosition
    {
        BesideTextBox,
        AboveTextBox
    }
}
