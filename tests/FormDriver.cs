using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// Drives the registration program's forms as a user does (their own handlers and controls, message boxes
	/// answered), and keeps the spec server's one Versions row as it was.
	/// </summary>
	internal static class FormDriver
	{
		private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		/// <summary>
		/// Runs the action, answering every message box it shows; returns their texts.
		/// </summary>
		public static List<string> Answer( Action action, DialogResult answer = DialogResult.OK )
		{
			var texts = new List<string>();
			var seen = new HashSet<Form>( Application.OpenForms.Cast<Form>() );
			using ( var timer = new System.Windows.Forms.Timer { Interval = 50 } )
			{
				timer.Tick += ( sender, e ) =>
				{
					foreach ( Form box in Application.OpenForms.Cast<Form>().Where( f => f.Modal && seen.Add( f ) ).ToList() )
					{
						texts.Add( (string) box.GetType().GetField( "msgbox_text", Private ).GetValue( box ) );
						box.DialogResult = answer;
					}
				};
				timer.Start();
				action();
			}
			return texts;
		}

		/// <summary>
		/// Shows the form and waits for the version check it starts (LatestVersionUrl: the stand-in under stubs/).
		/// </summary>
		public static void Show( Form form )
		{
			InMessageLoop( form.Show, form, "backgroundWorkerGetLatestVersionInfo" );
		}

		/// <summary>
		/// Runs the action as the program's message loop does and waits (30 s at most) until the form's workers
		/// have finished, completion handlers included. Their posts run on this thread (mono's
		/// WindowsFormsSynchronizationContext posts to the thread that first made one).
		/// </summary>
		public static void InMessageLoop( Action action, Form form, params string[] workers )
		{
			SynchronizationContext previous = SynchronizationContext.Current;
			var loop = new LoopContext();
			SynchronizationContext.SetSynchronizationContext( loop );
			try
			{
				action();
				Stopwatch watch = Stopwatch.StartNew();
				Action posted;
				while ( workers.Any( w => Get<BackgroundWorker>( form, w ).IsBusy ) || !loop.Posted.IsEmpty )
				{
					Assert.True( watch.Elapsed.TotalSeconds < 30, "The background work did not finish." );
					Application.DoEvents();
					if ( loop.Posted.TryDequeue( out posted ) )
						posted();
				}
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext( previous );
			}
		}

		private sealed class LoopContext : SynchronizationContext
		{
			public readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();

			public override void Post( SendOrPostCallback callback, object state )
			{
				Posted.Enqueue( () => callback( state ) );
			}
		}

		/// <summary>
		/// Calls one of the form's private event handlers.
		/// </summary>
		public static void Call( Form form, string handler )
		{
			form.GetType().GetMethod( handler, Private ).Invoke( form, new object[] { null, EventArgs.Empty } );
		}

		/// <summary>
		/// One of the form's private controls or fields.
		/// </summary>
		public static T Get<T>( Form form, string field )
		{
			return (T) form.GetType().GetField( field, Private | BindingFlags.Public ).GetValue( form );
		}

		/// <summary>
		/// Runs the action with the server version set to the given one, and restores the Versions row after.
		/// </summary>
		public static void WithVersions( Action action, string especsVersion = null )
		{
			object[] row = Versions( "SELECT * FROM Versions" );
			try
			{
				if ( especsVersion != null )
					Versions( "UPDATE Versions SET especs_version = @p0", especsVersion );
				action();
			}
			finally
			{
				Versions( "UPDATE Versions SET especs_version = @p0, especsexpires = @p1, expires = @p2, numberAllowed = @p3, SerialNumber = @p4, " +
					"CompanyName = @p5, emailContact = @p6, FLL = @p7, SFL = @p8, OLL = @p9", row );
			}
		}

		/// <summary>
		/// Runs SQL on ESPECS_SYSTEM with the values as @p0, @p1...; returns the first row read, if any.
		/// </summary>
		public static object[] Versions( string sql, params object[] values )
		{
			using ( IDbConnection conn = ActiveServer.GetConnection( "ESPECS_SYSTEM" ) )
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandText = sql;
				for ( int i = 0; i < values.Length; i++ )
					Connection.AddParameter( cmd, "@p" + i, values[i] );
				Connection.FormatParameters( cmd );
				using ( IDataReader reader = cmd.ExecuteReader() )
				{
					if ( !reader.Read() )
						return null;
					var row = new object[reader.FieldCount];
					reader.GetValues( row );
					return row;
				}
			}
		}
	}
}
