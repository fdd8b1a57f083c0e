namespace Belmebex.Base.Collections
{
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Remembers the pending update state of items, matching items with the given comparer. Only
	/// items with a state other than None are held; a later state replaces the earlier one, except
	/// that a New item stays New when modified and is forgotten when removed, as it was never saved.
	/// </summary>
	public class PendingUpdateStateLookup<T> : IPendingUpdateStateLookup<T>
	{
		private Dictionary<T, PendingUpdateState> states;

		public PendingUpdateStateLookup(IEqualityComparer<T> comparer)
		{
			states = new Dictionary<T, PendingUpdateState>(comparer);
		}

		/// <summary>
		/// The number of items that have a pending state.
		/// </summary>
		public int Count
		{
			get { return states.Count; }
		}

		public void ClearStates()
		{
			states.Clear();
		}

		/// <summary>
		/// The order of the items is not defined. None gives an empty list.
		/// </summary>
		public List<T> GetItemsHavingState(PendingUpdateState state)
		{
			return states.Where(pair => pair.Value == state).Select(pair => pair.Key).ToList();
		}

		/// <summary>
		/// None for an item that has no pending state.
		/// </summary>
		public PendingUpdateState GetState(T item)
		{
			PendingUpdateState state;
			if (states.TryGetValue(item, out state))
			{
				return state;
			}
			return PendingUpdateState.None;
		}

		/// <summary>
		/// The given item replaces a matching one already held, so the latest instance is the one
		/// returned. Setting None forgets the item.
		/// </summary>
		public void SetState(T item, PendingUpdateState state)
		{
			if (GetState(item) == PendingUpdateState.New)
			{
				if (state == PendingUpdateState.Modified)
				{
					state = PendingUpdateState.New;
				}
				else if (state == PendingUpdateState.Removed)
				{
					state = PendingUpdateState.None;
				}
			}

			states.Remove(item);
			if (state != PendingUpdateState.None)
			{
				states.Add(item, state);
			}
		}
	}
}
