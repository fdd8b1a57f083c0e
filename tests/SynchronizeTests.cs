/*
 * Drives a note synchronization between a local and a remote dictionary, both through the
 * synchronize dialog and through its data object directly. NoteSyncForm supplies the grid, task
 * data built from its Local, Remote and Log fields, and a background task that copies each chosen
 * note across; the tests set those fields before calling Show. Note dates are days of January
 * 2024, and a log entry dated January 10 marks the last sync.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Belmebex.Base;
using Belmebex.Base.Synchronize;
using Belmebex.Base.Synchronize.UI;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// A host's synchronize task (here: notes kept locally and remotely) through SynchronizeTaskForm.
	/// </summary>
	[Collection( "SpecServer" )]   // dialogs run one at a time, on one thread
	public class SynchronizeTests
	{
		/// <summary>
		/// Last sync date for the log entries. The expected statuses treat a note modified after it
		/// as changed on that side, for example day 20, and a note modified before it, for example
		/// day 5, as unchanged.
		/// </summary>
		private static readonly DateTime Synced = new DateTime( 2024, 1, 10 );

		[Fact]
		public void DialogImportsExportsAndResolvesConflicts()
		{
			var form = new NoteSyncForm();
			// With the log entry for d: a and b exist on one side only and c has equal dates. d
			// changed only locally (day 20 after the sync, remote day 5 before it). e has no log
			// entry and differing dates, which gives the statuses asserted below.
			form.Local = Notes( "a", 5, "c", 1, "d", 20, "e", 20 );
			form.Remote = Notes( "b", 5, "c", 1, "d", 5, "e", 21 );
			form.Log.AddOrUpdateEntry( "d", SynchronizeAction.UseItemFromSet1, Synced );
			form.Show();
			// Pumps pending window messages once before the grid is inspected.
			Application.DoEvents();

			// Rows list the local keys in order, then the remote-only key b last.
			Assert.Equal( new[] { "a:Out-Of-Date", "c:Up-To-Date", "d:Out-Of-Date", "e:Conflict", "b:Out-Of-Date" }, form.Rows() );
			// Unchecking the filter hides the one up-to-date row, c, and checking it again brings
			// all five rows back.
			form.MenuItem( "toolStripMenuItemShowUpToDateItems" ).Checked = false;
			Assert.Equal( 4, form.Grid.Rows.Count );
			form.MenuItem( "toolStripMenuItemShowUpToDateItems" ).Checked = true;
			Assert.Equal( 5, form.Grid.Rows.Count );

			// Newest wins for the conflict e, whose remote copy (day 21) is newer than the local
			// one (day 20), so e becomes an import. Exports-only then keeps exports for a and d
			// and leaves remote-only b with no action.
			form.MenuItem( "takeNewestToolStripMenuItem" ).PerformClick();
			form.MenuItem( "selectExportsOnlyToolStripMenuItem" ).PerformClick();
			Assert.Equal( new[] { "a:Export", "c:", "d:Export", "e:Import", "b:" }, form.Actions() );

			( (Button)form.Controls.Find( "buttonSync", true )[0] ).PerformClick();
			// Polls up to 500 times at 10 ms, about five seconds, until the task has run and the
			// form is no longer visible.
			for ( int i = 0; i < 500 && form.Visible; i++ )
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep( 10 );
			}

			// Remote now holds all five keys and local lacks only b. The exported and imported
			// notes are the same instances, because the task assigns the items directly.
			Assert.Equal( DialogResult.OK, form.DialogResult );
			Assert.Equal( new[] { "a", "b", "c", "d", "e" }, form.Remote.Keys.OrderBy( k => k ) );
			Assert.Equal( new[] { "a", "c", "d", "e" }, form.Local.Keys.OrderBy( k => k ) );
			Assert.Same( form.Local["d"], form.Remote["d"] );
			Assert.Same( form.Remote["e"], form.Local["e"] );
			// Only the three items with an action are logged, and the earlier d entry is replaced
			// rather than duplicated.
			Assert.Equal( new[] { "a", "d", "e" }, form.Log.GetKeys().OrderBy( k => k ) );
			Assert.True( form.Log.Saved );
		}

		[Fact]
		public void StatusFollowsTheLogAndBulkActionsFollowTheStatus()
		{
			// Every key except same gets a log entry at the sync date.
			var log = new NoteLog();
			foreach ( string key in new[] { "both", "none", "remote" } )
				log.AddOrUpdateEntry( key, SynchronizeAction.UseItemFromSet1, Synced );
			// Local days come first and remote days second. Both sides of both changed after the
			// sync. Neither side of none changed, despite their differing dates. Only the remote
			// side of remote changed. same has no log entry but equal dates.
			var data = new SynchronizeTaskData<string, Note>( Notes( "both", 20, "none", 3, "remote", 3, "same", 7 ),
				Notes( "both", 21, "none", 4, "remote", 15, "same", 7 ), log );
			data.CreateSyncInfos();
			Func<string, SynchronizeInfo<string, Note>> info = key => data.SyncInfos.Single( i => i.Key == key );

			Assert.Equal( SynchronizeStatus.Conflict, info( "both" ).Status );
			Assert.Equal( SynchronizeStatus.UpToDate, info( "none" ).Status );
			Assert.Equal( SynchronizeStatus.UpToDate, info( "same" ).Status );
			Assert.Equal( SynchronizeAction.UseItemFromSet2, info( "remote" ).SyncAction );

			// Local-only mode clears the remote-only change to None, and the default mode restores
			// the import.
			data.SetSyncActionsForOutOfDateItemsToUseSet1Only();
			Assert.Equal( SynchronizeAction.None, info( "remote" ).SyncAction );
			data.SetSyncActionsForOutOfDateItemsToDefault();
			Assert.Equal( SynchronizeAction.UseItemFromSet2, info( "remote" ).SyncAction );
			data.SetSyncActionsForConflictItems( SynchronizeAction.UseItemFromSet1 );
			Assert.Equal( SynchronizeAction.UseItemFromSet1, info( "both" ).SyncAction );
			// Newest picks set 2 for both, because its remote day 21 is later than the local day
			// 20.
			data.SetSyncActionsForConflictItemsToUseNewest();
			Assert.Equal( SynchronizeAction.UseItemFromSet2, info( "both" ).SyncAction );
		}

		[Fact]
		public void FailedTaskIsReportedAndKeepsTheDialogOpen()
		{
			// Fail makes the task throw before copying anything.
			var form = new NoteSyncForm { Fail = true };
			form.Local = Notes( "a", 5 );
			form.Remote = Notes();
			form.Show();
			Application.DoEvents();
			List<string> shown = FormDriver.Answer( () =>
			{
				( (Button)form.Controls.Find( "buttonSync", true )[0] ).PerformClick();
				// Waits up to about five seconds for the worker to stop. The following 50 rounds
				// then handle any messages queued after it stopped.
				for ( int i = 0; i < 500 && FormDriver.Get<System.ComponentModel.BackgroundWorker>( form, "backgroundWorkerSync" ).IsBusy; i++ )
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep( 10 );
				}
				for ( int i = 0; i < 50; i++ )
					Application.DoEvents();
			} );

			// The exception's message is expected as the only collected text. The dialog stays
			// open with no result, nothing is copied and the log is not saved.
			Assert.Equal( new[] { "remote set unreachable" }, shown );
			Assert.True( form.Visible );
			Assert.Equal( DialogResult.None, form.DialogResult );
			Assert.False( form.Remote.ContainsKey( "a" ) );
			Assert.False( form.Log.Saved );
		}

		/// <summary>Notes by key from key/day pairs (day of January 2024 last modified).</summary>
		private static Dictionary<string, Note> Notes( params object[] keysAndDays )
		{
			// Reads the arguments as key/day pairs. An odd count throws IndexOutOfRangeException,
			// a repeated key throws from Dictionary.Add, and an impossible day throws from the
			// DateTime constructor. For example, Notes("c", 1) maps c to a note modified on
			// January 1, 2024.
			var notes = new Dictionary<string, Note>();
			for ( int i = 0; i < keysAndDays.Length; i += 2 )
				notes.Add( (string)keysAndDays[i], new Note { Modified = new DateTime( 2024, 1, (int)keysAndDays[i + 1] ) } );
			return notes;
		}

		public class Note : ILastModifiedDated
		{
			public DateTime Modified;

			public DateTime GetLastModifiedDate()
			{
				return Modified;
			}
		}

		/// <summary>
		/// Keyed by item key, so each item has at most one entry.
		/// </summary>
		private class NoteLog : KeyedCollection<string, SynchronizeLogEntry<string>>, ISynchronizeLog<string>
		{
			public bool Saved;

			public void AddOrUpdateEntry( string itemKey, SynchronizeAction synchronizeAction, DateTime synchronizeDate )
			{
				// Remove returns false when the key is absent, so this line plus Add either
				// replaces an existing entry or adds a new one.
				Remove( itemKey );
				Add( new SynchronizeLogEntry<string>( itemKey, synchronizeAction, synchronizeDate ) );
			}

			public HashSet<string> GetKeys()
			{
				// Returns a new set, so changes made by callers do not reach the log.
				return new HashSet<string>( this.Select( e => e.ItemKey ) );
			}

			public void Save()
			{
				// Only records the call, for the assertions on Saved.
				Saved = true;
			}

			protected override string GetKeyForItem( SynchronizeLogEntry<string> item )
			{
				return item.ItemKey;
			}
		}

		/// <summary>The host's subclass: the task copies the chosen note across and logs it.</summary>
		private class NoteSyncForm : SynchronizeTaskForm<string, Note>
		{
			public Dictionary<string, Note> Local;
			public Dictionary<string, Note> Remote;
			public NoteLog Log = new NoteLog();
			public bool Fail;

			public DataGridView Grid
			{
				get { return GridView; }
			}

			public ToolStripMenuItem MenuItem( string name )
			{
				// Searches the drop-down buttons of the toolStripSelections strip. Single throws
				// unless exactly one item has the given name.
				var strip = (ToolStrip)Controls.Find( "toolStripSelections", true )[0];
				return strip.Items.OfType<ToolStripDropDownButton>().SelectMany( b => b.DropDownItems.OfType<ToolStripMenuItem>() ).Single( m => m.Name == name );
			}

			public IEnumerable<string> Rows()
			{
				return Grid.Rows.Cast<DataGridViewRow>().Select( r => r.Cells["Item"].Value + ":" + r.Cells["Status"].Value );
			}

			public IEnumerable<string> Actions()
			{
				// Export wins when both boxes are checked, and neither checked gives an empty
				// action.
				return Grid.Rows.Cast<DataGridViewRow>().Select( r => r.Cells["Item"].Value + ":" +
					( (bool)r.Cells["Export"].Value ? "Export" : (bool)r.Cells["Import"].Value ? "Import" : "" ) );
			}

			protected override SynchronizeTaskDataGridView<string, Note> GetDataGridView()
			{
				return new SynchronizeTaskDataGridView<string, Note>();
			}

			protected override SynchronizeTaskData<string, Note> GetSyncTaskData()
			{
				return new SynchronizeTaskData<string, Note>( Local, Remote, Log );
			}

			protected override BackgroundTask GetSyncTask()
			{
				return new NoteSyncTask( this );
			}

			private class NoteSyncTask : BackgroundTask
			{
				private readonly NoteSyncForm form;

				/// <summary>
				/// Hands the form's own background worker to the base task.
				/// </summary>
				public NoteSyncTask( NoteSyncForm form )
					: base( form.backgroundWorkerSync, null )
				{
					this.form = form;
				}

				public override void Start()
				{
					// Thrown before any copy or log write, so a failed run leaves both
					// dictionaries and the log unchanged.
					if ( form.Fail )
						throw new InvalidOperationException( "remote set unreachable" );
					foreach ( var info in form.TaskData.SyncInfos.Where( i => i.SyncAction != SynchronizeAction.None ) )
					{
						ReportNextWorkItem( info.Key );
						// UseItemFromSet1 sends the local note to remote, and any other non-None
						// action takes the remote note into local.
						if ( info.SyncAction == SynchronizeAction.UseItemFromSet1 )
							form.Remote[info.Key] = info.Item1;
						else
							form.Local[info.Key] = info.Item2;
						// Each copy is logged with the current time, and Save runs once after the
						// loop.
						form.Log.AddOrUpdateEntry( info.Key, info.SyncAction, DateTime.Now );
					}
					form.Log.Save();
				}
			}
		}
	}
}
