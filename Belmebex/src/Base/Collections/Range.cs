namespace Belmebex.Base.Collections
{
	using System;

	/// <summary>
	/// A closed range of values: both Min and Max belong to it.
	/// </summary>
	public class Range<T>
		where T : IComparable<T>
	{
		public Range(T min, T max)
		{
			Min = min;
			Max = max;
		}

		public T Min { get; private set; }

		public T Max { get; private set; }

		/// <summary>
		/// True when Min &lt;= value &lt;= Max.
		/// </summary>
		public bool Contains(T value)
		{
			return (Min.CompareTo(value) <= 0) && (value.CompareTo(Max) <= 0);
		}
	}
}
