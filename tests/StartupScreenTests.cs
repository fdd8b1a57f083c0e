/*
 * Places the start page control in a shown form and checks what updateDocument shows, first when
 * no listener answers its home address and then when a local HttpListener does. It also checks the
 * recent-project buttons. FreePort supplies an unused loopback port, and Host makes the control
 * live before the test calls it.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Belmebex.Especs;
using Xunit;

namespace Belmebex.Tests
{
	/// <summary>
	/// The start page as a host places it, with its address answered (or not) on this machine.
	/// </summary>
	[Collection( "SpecServer" )]   // dialogs run one at a time, on one thread
	public class StartupScreenTests
	{
		[Fact]
		public void UnreachableHomeShowsTheMaintenanceNotice()
		{
			// Nothing listens on the home port, so the page shows the alternate text and the
			// maintenance picture and resets BPMImageID to "0".
			var page = Host( new StartupScreenCtrl { HomeURL = "http://127.0.0.1:" + FreePort() + "/", VersionUrl = "http://127.0.0.1/versions" } );
			page.updateDocument();

			Assert.True( page.Controls.Find( "textBoxVersionsAltText", true )[0].Visible );
			Assert.True( page.Controls.Find( "pictureBoxUnderMaintenance", true )[0].Visible );
			Assert.False( page.Controls.Find( "webBrowserVersions", true )[0].Visible );
			Assert.Equal( "0", page.BPMImageID );
		}

		[Fact]
		public void ReachableHomeShowsTheVersionsPage()
		{
			int port = FreePort();
			using ( var listener = new HttpListener() )
			{
				listener.Prefixes.Add( "http://127.0.0.1:" + port + "/" );
				listener.Start();
				// One request is answered with an empty response, which is enough for the home to
				// count as reachable. The BPMImageID given to the page then stays as it was.
				listener.BeginGetContext( ar => listener.EndGetContext( ar ).Response.Close(), null );
				var page = Host( new StartupScreenCtrl { HomeURL = "http://127.0.0.1:" + port + "/", VersionUrl = "http://127.0.0.1:" + port + "/versions", BPMImageID = "41" } );
				page.updateDocument();

				Assert.False( page.Controls.Find( "textBoxVersionsAltText", true )[0].Visible );
				Assert.True( page.Controls.Find( "webBrowserVersions", true )[0].Visible );
				Assert.Equal( "41", page.BPMImageID );
			}
		}

		[Fact]
		public void RecentProjectButtonsShowTheGivenProjects()
		{
			var page = Host( new StartupScreenCtrl() );
			page.Project1 = "Clinic";
			page.Project2 = "School";
			page.LoadProjectList();

			var buttons = Enumerable.Range( 1, 5 ).Select( i => page.Controls.Find( "button_Project" + i, true )[0] ).ToArray();
			// Two project names are set, so only the first two of the five buttons are visible.
			Assert.Equal( new[] { true, true, false, false, false }, buttons.Select( b => b.Visible ) );
			Assert.Equal( "School", buttons[1].Text );
		}

		private static StartupScreenCtrl Host( StartupScreenCtrl page )
		{
			var form = new Form();
			form.Controls.Add( page );
			form.Show();
			// DoEvents handles the messages that Show queued, so the control is loaded before the
			// test uses it.
			Application.DoEvents();
			return page;
		}

		internal static int FreePort()
		{
			// Port 0 lets the system pick a free loopback port, and stopping the probe releases
			// that port for the test.
			var probe = new TcpListener( IPAddress.Loopback, 0 );
			probe.Start();
			int port = ( (IPEndPoint)probe.LocalEndpoint ).Port;
			probe.Stop();
			return port;
		}
	}
}
