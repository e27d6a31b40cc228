/*
 * Two duplicate-check modes: Exact is 0 and Library is 1.
 */
namespace Days.LrdConstant
{
	public enum DuplicateClipMode
	{
		Exact = 0,
		Library,
	}
}
