namespace Belmebex.Base.Controls
{
    /// <summary>
    /// Defines the search auto direcionality.
    /// </summary>
    public enum FindOccurrence
    {
        /// <summary>
        /// Next is the default.
        /// </summary>
        Next,
        Previous
    }
}
