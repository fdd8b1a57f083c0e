/*
 * Object with no data whose string form is always empty.
 */
namespace Belmebex.Base.Controls
{
	public class PlaceholderData
	{
		public PlaceholderData()
		{
		}

		public override string ToString()
		{
			return string.Empty;
		}
	}
}
