/*
 * Sync choice: do nothing, or use the item from set 1 or set 2.
 */
namespace Belmebex.Base.Synchronize
{
	public enum SynchronizeAction
	{
		None,
		UseItemFromSet1,
		UseItemFromSet2
	}
}
