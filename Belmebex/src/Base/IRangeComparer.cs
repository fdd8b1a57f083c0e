namespace Belmebex.Base
{
    /// <summary>
    /// Defines the interface to an object that can compare a range of values
    /// with a specific value.
    /// </summary>
    public interface IRangeComparer<TRange, TValue>
    {
        #region Methods
        /// <returns><list type="">
        /// <item>-1 : Indicates the value is less than the range.</item>
        /// <item>0 : Indicates that the value is within the range.</item>
        /// <item>1 : Indicates that the value is greater than the range.</item>
        /// </list></returns>
        int Compare(TRange range, TValue value);
        #endregion Methods
    }
}
