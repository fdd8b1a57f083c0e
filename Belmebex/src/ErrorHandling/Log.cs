using System;
using System.IO;
using System.Diagnostics;

namespace Belmebex.ErrorHandling
{
    /// <summary>
    /// Log object that will record various text to a file.
    /// </summary>
    public class Log : ILog
    {
        /// <summary>
        /// Whether or not the log is enabled. If not, LogMessage() and LogError() will do nothing.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Returns the full path to the log file.
        /// </summary>
        public string LogFileFullPath
        {
            // Combined each time it is read, so changing the folder or the file name moves later
            // writes to the new path.
            get { return Path.Combine(LogFolderName, LogFileName); }
        }

        /// <summary>
        /// Get or set the name of the log file (without the folder name).
        /// </summary>
        public string LogFileName { get; set; }

        /// <summary>
        /// Get or set the folder to be used for logging.
        /// </summary>
        public string LogFolderName { get; set; }

        /// <summary>
        /// Create a new Log in the given folder with the given file name.
        /// </summary>
        public Log(string logFolderName, string logFileName)
        {
            LogFolderName = logFolderName;
            LogFileName = logFileName;
            Enabled = true;
            // Each new Log starts with an empty file, so anything logged by an earlier session at
            // the same path is lost.
            RecreateLogFile();
        }

        /// <summary>
        /// Create a new Log object from just the log file name, using the temp folder.
        /// </summary>
        public Log(string logFileName)
            : this(Path.GetTempPath(), logFileName)
        {
        }

        /// <summary>
        /// Log an error.
        /// </summary>
        public void LogError(Exception ex)
        {
            LogText(BuildLogString(ex));
        }

        /// <summary>
        /// Log a message.
        /// </summary>
        public void LogMessage(string message)
        {
            LogText(BuildLogString(message));
        }

        /// <summary>
        /// Create the log file. If one already existed, it will be deleted before creating a new one.
        /// </summary>
        public void RecreateLogFile()
        {
            // Failures are swallowed. If the file cannot be created, LogText still tries to
            // append, and appending creates the file when it can.
            try
            {
                if (!Directory.Exists(LogFolderName))
                    Directory.CreateDirectory(LogFolderName);

                if (File.Exists(LogFileFullPath))
                    File.Delete(LogFileFullPath);

                File.Create(LogFileFullPath).Dispose();
            }
            catch (Exception)
            {
                //eh. can't log that the log broke, plus it will mask the original exception.
            }
        }

        /// <summary>
        /// Show the log using the default application for *.txt, or report that it is missing.
        /// </summary>
        public void ShowLog()
        {
            // Opens the file with the shell's default handler for its extension.
            if (File.Exists(LogFileFullPath))
                new Process { StartInfo = { FileName = LogFileFullPath } }.Start();
            else
                ErrorReporter.ReportError("Log file not found. Either nothing has been logged yet this session, or the log file was deleted.");
        }

        /// <summary>
        /// Log text.
        /// </summary>
        protected virtual void LogText(string text)
        {
            try
            {
                // The Enabled check is the only thing that stops writing. RecreateLogFile ignores
                // it.
                if (!Enabled)
                    return;

                // Every entry reopens the file, and a failed write is silently dropped.
                File.AppendAllText(LogFileFullPath, text);
            }
            catch (Exception)
            {
                //eh. can't log that the log broke, plus it will mask the original exception.
            }
        }

        private static string BuildLogString(Exception ex)
        {
            // The time uses the current culture's DateTime format, for example "3/4/2024 10:15:00
            // AM: ...".
            return DateTime.Now + ": " + ex.ToString() + Environment.NewLine;
        }
        
        private static string BuildLogString(string message)
        {
            return DateTime.Now + ": " + message + Environment.NewLine;
        }
    }
}
