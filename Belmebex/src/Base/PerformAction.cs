/*
 * Whether to perform an action: never, always, or after prompting.
 */
namespace Belmebex.Base
{
    public enum PerformAction
    {
        Never,
        Always,
        Prompt
    }
}
