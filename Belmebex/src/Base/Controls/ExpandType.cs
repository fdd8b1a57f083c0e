/*
 * Expansion modes: none, a single item, or all.
 */
using System;

namespace Belmebex.Base.Controls
{
    public enum ExpandType
    {
        None,
        Single,
        All
    }
}
