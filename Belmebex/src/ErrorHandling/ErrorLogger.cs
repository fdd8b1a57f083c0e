using System;

namespace Belmebex.ErrorHandling
{
	/// <summary>
	/// Static front for one shared ILog. Every member forwards to Instance, so the log is created
	/// on first use with the default file name "EspecsLog.txt" until LogFileName is set.
	/// </summary>
	public static class ErrorLogger
	{
		static ILog instance;

		public static ILog Instance
		{
			get
			{
				if ( instance == null )
					instance = new Log( "EspecsLog.txt" );

				return instance;
			}
		}

		public static bool Enabled { get => Instance.Enabled; set => Instance.Enabled = value; }

		public static string LogFileName { get => Instance.LogFileName; set => Instance.LogFileName = value; }

		public static void LogError( Exception ex ) { Instance.LogError( ex ); }

		public static void LogMessage( string message ) { Instance.LogMessage( message ); }

		// clears contents of log file (AKA recreates empty log file)
		// where the log file is specified by the LogFileName property
		public static void RecreateLogFile() { Instance.RecreateLogFile(); }

		// opens a window which shows the contents of the log file
		public static void ShowLog() { Instance.ShowLog(); }
	}
}
