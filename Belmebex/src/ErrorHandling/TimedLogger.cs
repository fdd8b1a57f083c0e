/*
 * Logs the start and end of a timed operation: the constructor logs the description plus an
 * ellipsis and then starts a stopwatch, and Dispose stops it and logs the elapsed seconds, so a
 * using block brackets work with two lines. A trailing "..." is trimmed first, so "Loading..."
 * logs "Loading..." then "...(1.5 sec.) Loading finished."; a description of just "..." is trimmed
 * to empty.
 */
using System;
using System.Diagnostics;

namespace Belmebex.ErrorHandling
{
    public class TimedLogger : IDisposable
    {
        private const string Ellipsis = "...";

        private string description;
        private Stopwatch watch = new Stopwatch();

        public TimedLogger(string description)
        {
            if (string.IsNullOrEmpty(description))
                throw new ArgumentException("The description cannot be null or empty.");

            this.description = description;

            if (this.description.EndsWith(TimedLogger.Ellipsis))
                this.description = this.description.Remove(this.description.Length - Ellipsis.Length, Ellipsis.Length);

            LogDescription(true);
            watch.Start();
        }

        public void Dispose()
        {
            watch.Stop();
            LogDescription(false);
        }

        private void LogDescription(bool start)
        {
            string message = description;

            if (start)
                message += Ellipsis;
            else
                message = string.Format(Ellipsis + "({0} sec.) {1} finished.", watch.Elapsed.TotalSeconds, description);

            ErrorLogger.LogMessage(message);
        }
    }
}
