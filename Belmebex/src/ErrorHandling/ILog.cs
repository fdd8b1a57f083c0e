namespace Belmebex.ErrorHandling
{
	using System;


	/// <summary>
	/// Defines the log implementation that this framework uses.
	/// </summary>
	public interface ILog
	{
		#region Properties
		bool Enabled
		{
			get;
			set;
		}

		/// <summary>
		/// Read-only; presumably combines folder and file name.
		/// </summary>
		string LogFileFullPath
		{
			get;
		}

		string LogFileName
		{
			get;
			set;
		}

		string LogFolderName
		{
			get;
			set;
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Writes the exception to the log file.
		/// </summary>
		void LogError(Exception ex);

		/// <summary>
		/// Logs the given message to the log file.
		/// </summary>
		void LogMessage(string message);

		/// <summary>
		/// Deletes, then creates the log file.
		/// </summary>
		void RecreateLogFile();

		/// <summary>
		/// Causes the log file to be opened by the default text editor.
		/// </summary>
		void ShowLog();

		#endregion Methods
	}
}
