using System;

namespace Belmebex.Base
{
    /// <summary>
    /// Defines an object that remembers when it was last
    /// modified.
    /// </summary>
    public interface ILastModifiedDated
    {
        /// <summary>
        /// Gives when the object was last changed.
        /// </summary>
        DateTime GetLastModifiedDate();
    }
}
