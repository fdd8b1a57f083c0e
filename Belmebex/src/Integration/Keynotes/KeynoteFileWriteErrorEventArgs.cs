using System;
using Belmebex.Base;

namespace Belmebex.Integration.Keynotes
{
  /// <summary>
  /// Event args for a keynote file write error.
  /// </summary>
  public class KeynoteFileWriteErrorEventArgs : RetryOnErrorEventArgs
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="exception">the exception that occurred</param>
    /// <param name="keynoteFileName">the keynote file name</param>
    public KeynoteFileWriteErrorEventArgs(Exception exception, string keynoteFileName)
      : base(exception)
    {
      // Kept with the exception so a handler asked whether to retry can name the file that failed.
      KeynoteFileName = keynoteFileName;
    }

    /// <summary>
    /// The keynote file name.
    /// </summary>
    public string KeynoteFileName { get; private set; }
  }
}
