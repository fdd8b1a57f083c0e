/*
 * Carries the outcome of a keynote import, adding an optional exception to the source set and mode
 * that the base arguments hold.
 */
using System;
namespace Belmebex.Integration.Keynotes
{
    public class ImportKeynotesCompletedEventArgs : ImportKeynotesEventArgs
    {
        /// <summary>
        /// Chains to the three-argument constructor with a null error, so Error stays null when no
        /// exception is passed.
        /// </summary>
        public ImportKeynotesCompletedEventArgs(KeynoteSet sourceSet, ImportMode mode) : this(sourceSet, mode, null)
        { }

        public ImportKeynotesCompletedEventArgs(KeynoteSet sourceSet, ImportMode mode, Exception error) : base(sourceSet, mode)
        {
            this.Error = error;
        }

        public Exception Error
        {
            get;
            private set;
        }
    }
}
