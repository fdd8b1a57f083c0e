/*
 * Undefined is 0, so an unset mode is neither Replace nor Add.
 */
namespace Belmebex.Integration.Keynotes
{
	public enum ImportMode
	{
		Undefined,
		Replace,
		Add
	}
}
