namespace Belmebex.Base.Synchronize
{
	using System;

	/// <summary>
	/// The comparison of one item across the two sets of a <see cref="SynchronizeTaskData{TKey,TItem}"/>:
	/// the item from each set (default when the set lacks it), its status, the action that the
	/// status suggests and the action chosen.
	/// </summary>
	public class SynchronizeInfo<TKey, TItem>
		where TItem : ILastModifiedDated
	{
		#region Constructors
		public SynchronizeInfo(TKey key, TItem item1, bool inSet1, TItem item2, bool inSet2,
			SynchronizeStatus status, SynchronizeAction defaultAction)
		{
			Key = key;
			Item1 = item1;
			IsInSet1 = inSet1;
			Item2 = item2;
			IsInSet2 = inSet2;
			Status = status;
			DefaultAction = defaultAction;
			SyncAction = defaultAction;
		}
		#endregion Constructors

		#region Properties
		public TKey Key { get; private set; }

		public TItem Item1 { get; private set; }

		public TItem Item2 { get; private set; }

		public bool IsInSet1 { get; private set; }

		public bool IsInSet2 { get; private set; }

		public SynchronizeStatus Status { get; private set; }

		/// <summary>
		/// For an out-of-date item, the set whose copy changed; None for the other statuses.
		/// </summary>
		public SynchronizeAction DefaultAction { get; private set; }

		/// <summary>
		/// The action to perform; starts as DefaultAction.
		/// </summary>
		public SynchronizeAction SyncAction { get; set; }
		#endregion Properties
	}
}
