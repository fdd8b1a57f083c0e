/*
 * Keeps, for each file name, the action and UTC time of its last synchronization. The entries are
 * read from a tab-separated text file when the object is built, and Save writes them all back.
 * GetKeyForItem keys each entry by file name, so AddOrUpdateEntry changes an existing entry in
 * place and adds a new one only for an unseen name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Belmebex.Base.Synchronize;

namespace Belmebex.Example
{
	/// <summary>
	/// The last synchronization of each file name, kept in a text file (one "name TAB action TAB
	/// UTC ticks" line per file).
	/// </summary>
	internal class FolderSynchronizeLog : KeyedCollection<string, SynchronizeLogEntry<string>>, ISynchronizeLog<string>
	{
		private readonly string logPath;

		/// <summary>
		/// Reads the log file when there is one.
		/// </summary>
		public FolderSynchronizeLog( string logPath )
		{
			this.logPath = logPath;

			if ( File.Exists( logPath ) )
			{
				foreach ( string[] fields in File.ReadAllLines( logPath ).Select( line => line.Split( '\t' ) ) )
				{
					// A line with fewer than three fields, an unknown action name or a name
					// already read throws here, because Add rejects duplicate keys.
					Add( new SynchronizeLogEntry<string>( fields[0], (SynchronizeAction)Enum.Parse( typeof( SynchronizeAction ), fields[1] ),
						new DateTime( long.Parse( fields[2], CultureInfo.InvariantCulture ), DateTimeKind.Utc ) ) );
				}
			}
		}

		public void AddOrUpdateEntry( string itemKey, SynchronizeAction synchronizeAction, DateTime synchronizeDate )
		{
			if ( Contains( itemKey ) )
			{
				this[itemKey].SynchronizeAction = synchronizeAction;
				this[itemKey].SynchronizeDate = synchronizeDate;
			}
			else
			{
				Add( new SynchronizeLogEntry<string>( itemKey, synchronizeAction, synchronizeDate ) );
			}
		}

		public HashSet<string> GetKeys()
		{
			return new HashSet<string>( this.Select( entry => entry.ItemKey ) );
		}

		public void Save()
		{
			// The action is written by name so that Enum.Parse can read it back, and the ticks use
			// the invariant culture so the constructor's parse works on any locale.
			File.WriteAllLines( logPath, this.Select( entry => string.Join( "\t", entry.ItemKey, entry.SynchronizeAction,
				entry.SynchronizeDate.Ticks.ToString( CultureInfo.InvariantCulture ) ) ) );
		}

		protected override string GetKeyForItem( SynchronizeLogEntry<string> item )
		{
			return item.ItemKey;
		}
	}
}
