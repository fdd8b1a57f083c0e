namespace Belmebex.Base.Synchronize
{
	using System;
	using Belmebex.Base.Collections;

	/// <summary>
	/// Defines a keyed log of synchronization entries.
	/// </summary>
	public interface ISynchronizeLog<TKey> : IKeyedCollection<TKey, SynchronizeLogEntry<TKey>>
	{
		#region Methods
		/// <summary>
		/// Adds an entry for the key, or updates the existing one.
		/// </summary>
		void AddOrUpdateEntry(TKey itemKey, SynchronizeAction synchronizeAction, DateTime synchronizeDate);
		/// <summary>
		/// Persists the log.
		/// </summary>
		void Save();
		#endregion Methods
	}
}
