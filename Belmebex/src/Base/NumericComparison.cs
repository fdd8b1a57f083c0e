namespace Belmebex.Base
{
	/// <summary>
	/// Defines the different logical comparisons that can be performed on two numbers.
	/// </summary>
	public enum NumericComparison
	{
		/// <summary>
		/// Indicates a value that should equal another value.
		/// </summary>
		Equals,

		/// <summary>
		/// Indicates a value that should be greater than another value.
		/// </summary>
		Greater,

		/// <summary>
		/// Indicates a value that should be greater than or equal to another value.
		/// </summary>
		GreaterOrEqual,

		/// <summary>
		/// Indicates a value that should be less than another value.
		/// </summary>
		Less,

		/// <summary>
		/// Indicates a value that should be less than or equal to another value.
		/// </summary>
		LessOrEqual
	}
}
