/*
 * Treats keynotes as equal when their Id values match, ignoring every other keynote field.
 */
using System;
using System.Collections.Generic;

namespace Belmebex.Integration.Keynotes
{
  /// <summary>
  /// Compares two keynotes by ID.
  /// </summary>
  class KeynoteIdComparer : IEqualityComparer<Keynote>
  {
    public bool Equals(Keynote x, Keynote y)
    {
      return x.Id.Equals(y.Id);
    }

    public int GetHashCode(Keynote obj)
    {
      // Hashing only Id keeps equal keynotes in the same hash bucket.
      return obj.Id.GetHashCode();
    }
  }
}
