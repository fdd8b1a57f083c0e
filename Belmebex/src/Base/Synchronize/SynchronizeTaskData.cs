namespace Belmebex.Base.Synchronize
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Compares two sets of items, keyed alike, and holds the action to take for each item.
	/// </summary>
	/// <remarks>
	/// CreateSyncInfos gives each key found in either set one <see cref="SynchronizeInfo{TKey,TItem}"/>:
	/// <list type="bullet">
	/// <item>In one set only: OutOfDate, default action takes the item from that set.</item>
	/// <item>In both, same last-modified date: UpToDate, action None.</item>
	/// <item>In both with a log entry: only one copy modified after the entry's date: OutOfDate,
	/// default action takes that copy; both modified after it: Conflict, action None; neither:
	/// UpToDate.</item>
	/// <item>In both with different dates and no log entry: Conflict, action None.</item>
	/// </list>
	/// </remarks>
	public class SynchronizeTaskData<TKey, TItem>
		where TItem : ILastModifiedDated
	{
		#region Constructors
		/// <param name="set1">Items of the first set by key (the local set: taking it is an export).</param>
		/// <param name="set2">Items of the second set by key (the remote set: taking it is an import).</param>
		/// <param name="log">Last synchronization of each key; may be null.</param>
		public SynchronizeTaskData(IDictionary<TKey, TItem> set1, IDictionary<TKey, TItem> set2, ISynchronizeLog<TKey> log)
		{
			Set1 = set1;
			Set2 = set2;
			Log = log;
			SyncInfos = new List<SynchronizeInfo<TKey, TItem>>();
		}
		#endregion Constructors

		#region Properties
		public IDictionary<TKey, TItem> Set1 { get; private set; }

		public IDictionary<TKey, TItem> Set2 { get; private set; }

		public ISynchronizeLog<TKey> Log { get; private set; }

		/// <summary>
		/// One entry per key, keys of set 1 first in set 1's order, then keys found only in set 2.
		/// Empty until CreateSyncInfos is called.
		/// </summary>
		public List<SynchronizeInfo<TKey, TItem>> SyncInfos { get; private set; }
		#endregion Properties

		#region Methods
		/// <summary>
		/// Rebuilds SyncInfos from the two sets and the log, each action set to its default.
		/// </summary>
		public void CreateSyncInfos()
		{
			SyncInfos.Clear();

			foreach (KeyValuePair<TKey, TItem> pair in Set1)
			{
				TItem item2;
				if (Set2.TryGetValue(pair.Key, out item2))
				{
					SyncInfos.Add(CompareItems(pair.Key, pair.Value, item2));
				}
				else
				{
					SyncInfos.Add(new SynchronizeInfo<TKey, TItem>(pair.Key, pair.Value, true, default(TItem), false,
						SynchronizeStatus.OutOfDate, SynchronizeAction.UseItemFromSet1));
				}
			}

			foreach (KeyValuePair<TKey, TItem> pair in Set2.Where(p => !Set1.ContainsKey(p.Key)))
			{
				SyncInfos.Add(new SynchronizeInfo<TKey, TItem>(pair.Key, default(TItem), false, pair.Value, true,
					SynchronizeStatus.OutOfDate, SynchronizeAction.UseItemFromSet2));
			}
		}

		/// <summary>
		/// Sets the action of every conflict item.
		/// </summary>
		public void SetSyncActionsForConflictItems(SynchronizeAction action)
		{
			foreach (SynchronizeInfo<TKey, TItem> info in GetInfos(SynchronizeStatus.Conflict))
			{
				info.SyncAction = action;
			}
		}

		/// <summary>
		/// Each conflict item takes the copy with the later last-modified date.
		/// </summary>
		public void SetSyncActionsForConflictItemsToUseNewest()
		{
			foreach (SynchronizeInfo<TKey, TItem> info in GetInfos(SynchronizeStatus.Conflict))
			{
				info.SyncAction = (info.Item1.GetLastModifiedDate() >= info.Item2.GetLastModifiedDate())
					? SynchronizeAction.UseItemFromSet1
					: SynchronizeAction.UseItemFromSet2;
			}
		}

		/// <summary>
		/// Each out-of-date item takes the copy that changed.
		/// </summary>
		public void SetSyncActionsForOutOfDateItemsToDefault()
		{
			foreach (SynchronizeInfo<TKey, TItem> info in GetInfos(SynchronizeStatus.OutOfDate))
			{
				info.SyncAction = info.DefaultAction;
			}
		}

		public void SetSyncActionsForOutOfDateItemsToNone()
		{
			foreach (SynchronizeInfo<TKey, TItem> info in GetInfos(SynchronizeStatus.OutOfDate))
			{
				info.SyncAction = SynchronizeAction.None;
			}
		}

		/// <summary>
		/// Out-of-date items whose changed copy is in set 1 take it (exports); the others get None.
		/// </summary>
		public void SetSyncActionsForOutOfDateItemsToUseSet1Only()
		{
			SetOutOfDateActionsTo(SynchronizeAction.UseItemFromSet1);
		}

		/// <summary>
		/// Out-of-date items whose changed copy is in set 2 take it (imports); the others get None.
		/// </summary>
		public void SetSyncActionsForOutOfDateItemsToUseSet2Only()
		{
			SetOutOfDateActionsTo(SynchronizeAction.UseItemFromSet2);
		}

		private SynchronizeInfo<TKey, TItem> CompareItems(TKey key, TItem item1, TItem item2)
		{
			DateTime modified1 = item1.GetLastModifiedDate();
			DateTime modified2 = item2.GetLastModifiedDate();
			SynchronizeStatus status = SynchronizeStatus.UpToDate;
			SynchronizeAction action = SynchronizeAction.None;

			if (modified1 != modified2)
			{
				if ((Log != null) && Log.Contains(key))
				{
					DateTime synchronized = Log[key].SynchronizeDate;
					bool changed1 = modified1 > synchronized;
					bool changed2 = modified2 > synchronized;

					if (changed1 && changed2)
					{
						status = SynchronizeStatus.Conflict;
					}
					else if (changed1 || changed2)
					{
						status = SynchronizeStatus.OutOfDate;
						action = changed1 ? SynchronizeAction.UseItemFromSet1 : SynchronizeAction.UseItemFromSet2;
					}
				}
				else
				{
					status = SynchronizeStatus.Conflict;
				}
			}

			return new SynchronizeInfo<TKey, TItem>(key, item1, true, item2, true, status, action);
		}

		private IEnumerable<SynchronizeInfo<TKey, TItem>> GetInfos(SynchronizeStatus status)
		{
			return SyncInfos.Where(info => info.Status == status);
		}

		private void SetOutOfDateActionsTo(SynchronizeAction action)
		{
			foreach (SynchronizeInfo<TKey, TItem> info in GetInfos(SynchronizeStatus.OutOfDate))
			{
				info.SyncAction = (info.DefaultAction == action) ? action : SynchronizeAction.None;
			}
		}
		#endregion Methods
	}
}
