/*
 * Declares a per-item record of pending update states that can be set, read, cleared and filtered
 * by state.
 */
namespace Belmebex.Base.Collections
{
	using System.Collections.Generic;

	public interface IPendingUpdateStateLookup<TItem>
	{
		#region Properties
		int Count { get; }
		#endregion Properties

		#region Methods
		void ClearStates();
		List<TItem> GetItemsHavingState(PendingUpdateState state);
		PendingUpdateState GetState(TItem item);
		void SetState(TItem item, PendingUpdateState state);
		#endregion Methods
	}
}
