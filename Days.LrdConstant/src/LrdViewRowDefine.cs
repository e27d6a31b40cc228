/*
 * Row kinds numbered from 1, so a value of 0 matches no member.
 */
namespace Days.LrdConstant
{
    public enum LrdViewRowDefine
    {
        ImportBar = 1,
        SmartSearchBar = 2,
        ImportSearchBar = 3,
        DuplicateBar = 4,
    }
}
