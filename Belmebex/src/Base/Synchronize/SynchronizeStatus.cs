/*
 * Sync state of an item: up to date, out of date, or in conflict.
 */
namespace Belmebex.Base.Synchronize
{
	public enum SynchronizeStatus
	{
		UpToDate,
		OutOfDate,
		Conflict
	}
}
