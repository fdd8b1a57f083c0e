using System.Collections.Generic;
using System.Linq;

namespace Belmebex.Utilities
{
    /// <summary>
    /// Whole-number helpers for progress percentages and ranges.
    /// </summary>
    public static class NumberUtilities
    {
        /// <summary>
        /// What percent value is of total, rounded down, e.g. 5 of 10 gives 50 and 1 of 3 gives 33.
        /// </summary>
        public static int GetPercentage(int value, int total)
        {
            return (int) ((long) value * 100 / total);
        }

        /// <summary>
        /// The given percent of total, rounded down, e.g. 50 percent of 50 gives 25.
        /// </summary>
        public static int GetPercentOf(int percent, int total)
        {
            return (int) ((long) percent * total / 100);
        }

        /// <summary>
        /// Every whole number from start to end, both included, in rising order, e.g. 1 to 3 gives
        /// 1, 2, 3; an end below start gives an empty list.
        /// </summary>
        public static List<int> GetRange(int start, int end)
        {
            if (end < start)
                return new List<int>();

            return Enumerable.Range(start, end - start + 1).ToList();
        }
    }
}
