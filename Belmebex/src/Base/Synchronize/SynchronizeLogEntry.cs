namespace Belmebex.Base.Synchronize
{
	using System;

	/// <summary>
	/// Records the last synchronization of one item: which set won and when.
	/// </summary>
	public class SynchronizeLogEntry<TKey>
	{
		#region Constructors
		public SynchronizeLogEntry(TKey itemKey, SynchronizeAction synchronizeAction, DateTime synchronizeDate)
		{
			ItemKey = itemKey;
			SynchronizeAction = synchronizeAction;
			SynchronizeDate = synchronizeDate;
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Key of the synchronized item.
		/// </summary>
		public TKey ItemKey { get; private set; }

		/// <summary>
		/// The action taken at the last synchronization.
		/// </summary>
		public SynchronizeAction SynchronizeAction { get; set; }

		/// <summary>
		/// When the item was last synchronized; items modified after it have changed since.
		/// </summary>
		public DateTime SynchronizeDate { get; set; }
		#endregion Properties
	}
}
