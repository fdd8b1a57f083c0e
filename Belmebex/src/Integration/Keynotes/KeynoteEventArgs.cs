using System;

namespace Belmebex.Integration.Keynotes
{
  /// <summary>
  /// Event args for a keynote.
  /// </summary>
  public class KeynoteEventArgs : EventArgs
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="keynote">the keynote</param>
    public KeynoteEventArgs(Keynote keynote)
    {
      // The setter is internal, so code in this assembly may swap the keynote on the same args
      // object.
      Keynote = keynote;
    }

    /// <summary>
    /// The keynote.
    /// </summary>
    public Keynote Keynote { get; internal set; }
  }
}
