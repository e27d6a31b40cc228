/*
 * Minimum sizes stored as enum values: window 980 wide and 700 high, sidebar 150, property pane
 * 200; cast to int to use them.
 */
namespace Days.LrdConstant
{
    public enum widnowSize
    {
        DEF_MIN_WINDOW_HEIGHT = 700,
        DEF_MIN_WINDOW_WIDTH = 980,
        MIN_SIDEBAR_WIDTH = 150,
        MIN_PROPPANE_WIDTH = 200,
    }
}
