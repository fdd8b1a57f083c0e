namespace Belmebex.Base
{
    /// <summary>
    /// Defines the interface to an object that supports the concept of being
    /// either selected or deselected by the UI.
    /// </summary>
    public interface ISelectable
    {
        /// <summary>
        /// True if the object has been selected, false if it's been deselected.
        /// </summary>
        bool Selected
        {
            // Read-only here; whatever selects the object changes it elsewhere.
            get;
        }
    }
}
