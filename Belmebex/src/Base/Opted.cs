/*
 * Opt state: unset (None), opted in, or opted out.
 */
namespace Belmebex.Base
{
    public enum Opted
    {
        None,
        In,
        Out
    }
}
