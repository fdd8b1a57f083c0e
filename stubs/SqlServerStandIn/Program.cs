// Stand-in for SQL Server for this project's tests and example: starts the TDS server with the
// settings of App.config and runs until stopped.
using System;
using System.Threading;

namespace SqlServerStandIn
{
	/// <summary>
	/// Runs the stand-in as a program: `mono SqlServerStandIn.exe`.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Starts the server and waits until the process is ended.
		/// </summary>
		public static void Main()
		{
			var server = new TdsServer();
			server.Start();
			Console.WriteLine( "SQL Server stand-in listening on 127.0.0.1:" + server.Port );
			Thread.Sleep( Timeout.Infinite );
		}
	}
}
