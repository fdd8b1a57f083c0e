/*
 * Checks two things. A usage statistic request reaches a local HTTP listener with its path and
 * query intact, and a post to an unused port lets no exception escape. The message log and the
 * timed error log write, suppress and recreate their files as the assertions expect.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Belmebex.ErrorHandling;
using Belmebex.WebStats;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// The usage statistic (to an address on this machine) and the error log files.
	/// </summary>
	[Collection( "SpecServer" )]   // dialogs run one at a time, on one thread
	public class UtilityTests
	{
		[Fact]
		public void StatisticReachesTheGivenAddressAndAFailedOneIsIgnored()
		{
			int port = StartupScreenTests.FreePort();
			using ( var listener = new HttpListener() )
			{
				listener.Prefixes.Add( "http://127.0.0.1:" + port + "/" );
				listener.Start();
				// The listener starts waiting before the post is sent. The 10 s wait fails the
				// test if no request arrives.
				IAsyncResult pending = listener.BeginGetContext( null, null );

				WebStatistic.PostStatisticsData( "http://127.0.0.1:" + port + "/stats?product=especs&event=start" );

				Assert.True( pending.AsyncWaitHandle.WaitOne( 10000 ) );
				HttpListenerContext context = listener.EndGetContext( pending );
				Assert.Equal( "/stats?product=especs&event=start", context.Request.RawUrl );
				context.Response.Close();
			}

			// Nothing listens on this fresh port, so the post fails; the test requires only that
			// no exception escapes.
			WebStatistic.PostStatisticsData( "http://127.0.0.1:" + StartupScreenTests.FreePort() + "/stats" );
		}

		[Fact]
		public void LogWritesMessagesAndErrorsOnlyWhileEnabled()
		{
			string folder = Path.Combine( Path.GetTempPath(), "belmebex-log-" + Guid.NewGuid().ToString( "N" ) );
			// The file already holds text, and creating the Log is expected to empty it.
			File.WriteAllText( Path.Combine( Directory.CreateDirectory( folder ).FullName, "run.txt" ), "last session" );
			var log = new Log( folder, "run.txt" );
			Assert.Equal( "", File.ReadAllText( log.LogFileFullPath ) );

			log.LogMessage( "opened project" );
			log.LogError( new InvalidOperationException( "section locked" ) );
			// Disabling the log drops later messages, so only two lines are written.
			log.Enabled = false;
			log.LogMessage( "not written" );
			string[] lines = File.ReadAllLines( log.LogFileFullPath );
			Assert.EndsWith( ": opened project", lines[0] );
			Assert.Contains( "System.InvalidOperationException: section locked", lines[1] );
			Assert.DoesNotContain( lines, l => l.Contains( "not written" ) );

			log.RecreateLogFile();
			Assert.Equal( "", File.ReadAllText( log.LogFileFullPath ) );
			Directory.Delete( folder, true );
		}

		[Fact]
		public void TimedLoggerWritesStartAndFinishToTheErrorLog()
		{
			// A unique file name keeps runs apart, and the error log is expected in the temp
			// folder.
			ErrorLogger.LogFileName = "belmebex-timed-" + Guid.NewGuid().ToString( "N" ) + ".txt";
			string path = Path.Combine( Path.GetTempPath(), ErrorLogger.LogFileName );
			using ( new TimedLogger( "Loading keynotes..." ) )
			{
			}

			string[] lines = File.ReadAllLines( path );
			Assert.EndsWith( ": Loading keynotes...", lines[0] );
			Assert.Matches( @": \.\.\.\([0-9.,E-]+ sec\.\) Loading keynotes finished\.$", lines[1] );
			// An empty message is rejected with ArgumentException.
			Assert.Throws<ArgumentException>( () => new TimedLogger( "" ) );

			File.Delete( path );
			// Once the file is deleted, showing the log is expected to report it as missing.
			Assert.StartsWith( "Log file not found.", FormDriver.Answer( ErrorLogger.ShowLog ).Single() );
		}
	}
}
