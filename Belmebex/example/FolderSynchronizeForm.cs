using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belmebex.Base;
using Belmebex.Base.Synchronize;
using Belmebex.Base.Synchronize.UI;

namespace Belmebex.Example
{
	/// <summary>
	/// The host's part of a synchronize task: keeps the files of two folders in step. Set 1 is the
	/// local folder (taking its copy exports it), set 2 the other folder (taking its copy imports it);
	/// the log lies in the local folder.
	/// </summary>
	internal class FolderSynchronizeForm : SynchronizeTaskForm<string, FolderFile>
	{
		private const string LogFileName = ".synclog";

		private readonly string localFolder;
		private readonly string otherFolder;

		public FolderSynchronizeForm( string localFolder, string otherFolder )
		{
			this.localFolder = localFolder;
			this.otherFolder = otherFolder;
			Text = "Synchronize " + localFolder + " with " + otherFolder;
		}

		protected override SynchronizeTaskDataGridView<string, FolderFile> GetDataGridView()
		{
			return new SynchronizeTaskDataGridView<string, FolderFile>();
		}

		protected override BackgroundTask GetSyncTask()
		{
			return new CopyTask( this );
		}

		protected override SynchronizeTaskData<string, FolderFile> GetSyncTaskData()
		{
			return new SynchronizeTaskData<string, FolderFile>( ReadFolder( localFolder ), ReadFolder( otherFolder ),
				new FolderSynchronizeLog( Path.Combine( localFolder, LogFileName ) ) );
		}

		private static IDictionary<string, FolderFile> ReadFolder( string folder )
		{
			return Directory.GetFiles( folder ).Where( path => Path.GetFileName( path ) != LogFileName )
				.ToDictionary( path => Path.GetFileName( path ), path => new FolderFile( path ) );
		}

		/// <summary>
		/// Copies each file whose action is set over the other folder's copy, keeps the write time, and
		/// logs it.
		/// </summary>
		private class CopyTask : BackgroundTask
		{
			private readonly FolderSynchronizeForm form;

			public CopyTask( FolderSynchronizeForm form )
				: base( form.backgroundWorkerSync, null )
			{
				this.form = form;
			}

			public override void Start()
			{
				var infos = form.TaskData.SyncInfos.Where( info => info.SyncAction != SynchronizeAction.None ).ToList();
				TotalWorkItems = infos.Count;

				foreach ( var info in infos )
				{
					if ( CheckForCancellation() )
					{
						break;
					}

					bool export = info.SyncAction == SynchronizeAction.UseItemFromSet1;
					ReportNextWorkItem( ( export ? "Exporting " : "Importing " ) + info.Key + "..." );
					string source = export ? info.Item1.Path : info.Item2.Path;
					string target = Path.Combine( export ? form.otherFolder : form.localFolder, info.Key );
					File.Copy( source, target, true );
					File.SetLastWriteTimeUtc( target, File.GetLastWriteTimeUtc( source ) );
					form.TaskData.Log.AddOrUpdateEntry( info.Key, info.SyncAction, DateTime.UtcNow );
				}

				form.TaskData.Log.Save();
				ReportWorkComplete( "Synchronization complete." );
			}
		}
	}
}
