/*
 * An item's pending change: none, new, modified, or removed.
 */
namespace Belmebex.Base
{
    public enum PendingUpdateState
    {
        None,
        New,
        Modified,
        Removed
    }
}
