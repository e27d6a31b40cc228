/*
 * Layout areas keyed for width handling, from SideBar = 0 to Search = 4.
 */
namespace Days.LrdConstant
{
    public enum WidthArea
    {
        SideBar,
        Preview,
        Properites,
        Thumbnail,
        Search,
    }
}
