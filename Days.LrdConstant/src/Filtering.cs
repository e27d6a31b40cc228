/*
 * Filtering levels 0 to 2: none, then motion, then all.
 */
namespace Days.LrdConstant
{
    public enum Filtering
    {
        FilteringNone = 0,
	    FilteringMotion,
	    FilteringAll
    }
}
