/*
 * UI themes indexed 0 to 2: Light, Dark and Dark9x.
 */
namespace Days.LrdConstant
{
    public enum ThemeIndex
    {
        Light,
        Dark,
        Dark9x,
    }
}
