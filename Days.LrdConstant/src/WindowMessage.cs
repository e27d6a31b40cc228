/*
 * Win32 window message codes with their standard Windows values, so incoming message numbers can
 * be compared against named members.
 */
namespace Days.LrdConstant
{
    public enum WindowMessage
    {
        WM_SETTINGCHANGE = 0x001A,
        WM_GETMINMAXINFO = 0x0024,
        WM_WINDOWPOSCHANGING = 0x0046,
        WM_WINDOWPOSCHANGED = 0x0047,
        WM_DISPLAYCHANGE = 0x007E,
        /// <summary>
        /// This is the non-client double-click, such as on the title bar, and differs from
        /// WM_LBUTTONDBLCLK 0x0203 in the client area.
        /// </summary>
        WM_NCLBUTTONDBLCLK = 0x00A3,

        WM_MOUSEMOVE = 0x0200,
        WM_LBUTTONDOWN = 0x0201,
        WM_LBUTTONUP = 0x0202,
        WM_LBUTTONDBLCLK = 0x0203,
        WM_RBUTTONDOWN = 0x0204,
        WM_RBUTTONUP = 0x0205,
        WM_MOUSEWHEEL = 0x020A,
        WM_XBUTTONDOWN = 0x020B,

        WM_TOUCH = 0x0240,
        WM_APPCOMMAND = 0x0319,
    }
}
