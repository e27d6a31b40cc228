/*
 * Declares the Win32 functions and native data layouts that the client calls through P/Invoke:
 * touch input, key state, monitor and DPI lookup, window placement, message posting, byte-size and
 * path formatting, and the IME open state. The structs are laid out sequentially so that their
 * field order matches the native layouts, and the flag enums hold only the bits declared here.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// MONITOR_DPI_TYPE of GetDpiForMonitor.
    /// </summary>
    public enum DpiType
    {
        /// <summary>
        /// Effective is the DPI the system scales by, 96 at 100 percent.
        /// </summary>
        Effective = 0,
    }

    /// <summary>
    /// SetWindowPos flags (SWP_*).
    /// </summary>
    [Flags]
    public enum SetWindowPosFlags : uint
    {
        /// <summary>
        /// The flags combine with OR: SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE is 0x0013, which
        /// keeps the size and place and does not activate the window.
        /// </summary>
        SWP_NOSIZE = 0x0001,
        SWP_NOMOVE = 0x0002,
        SWP_NOACTIVATE = 0x0010,
        SWP_DRAWFRAME = 0x0020,
    }

    /// <summary>
    /// StrFormatByteSizeEx flags (SFBS_FLAGS_*).
    /// </summary>
    public enum SFBS_FLAGS
    {
        /// <summary>
        /// Drops the digits past those shown instead of rounding them.
        /// </summary>
        TRUNCATE_UNDISPLAYED_DECIMAL_DIGITS = 0x0002,
    }

    /// <summary>
    /// Right and Bottom are exclusive edges, so the width is Right - Left.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    /// <summary>
    /// Monitor rectangle handed to the EnumDisplayMonitors callback.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ScreenInfo
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// Win32 calls of the client (user32, shcore, shlwapi, imm32).
    /// </summary>
    public static class LrdNative
    {
        /// <summary>
        /// Return true to go on to the next monitor, or false to stop the enumeration.
        /// </summary>
        public delegate bool MonitorEnumProc(IntPtr hMonitor, IntPtr hdcMonitor, ref ScreenInfo lprcMonitor, int dwData);

        /// <summary>
        /// One touch point of a WM_TOUCH message; x and y are in hundredths of a physical pixel.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TOUCHINPUT
        {
            /// <summary>
            /// Divide by 100 to get physical pixels: an x of 12345 is pixel 123.45.
            /// </summary>
            public int x;
            public int y;
            public IntPtr hSource;
            public uint dwID;
            public uint dwFlags;
            public uint dwMask;
            public uint dwTime;
            public UIntPtr dwExtraInfo;
            public uint cxContact;
            public uint cyContact;
        }

        /// <summary>
        /// cbSize must be the marshalled size of one TOUCHINPUT, and cInputs must not exceed the
        /// array length.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetTouchInputInfo(IntPtr hTouchInput, int cInputs, [Out] TOUCHINPUT[] pInputs, int cbSize);

        /// <summary>
        /// The high bit is set, making the result negative, while the key is down.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern short GetAsyncKeyState(int vKey);

        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromPoint(System.Drawing.Point pt, uint dwFlags);

        /// <summary>
        /// The result is an HRESULT; only when it is zero are dpiX and dpiY valid.
        /// </summary>
        [DllImport("shcore.dll")]
        public static extern IntPtr GetDpiForMonitor(IntPtr hmonitor, DpiType dpiType, out uint dpiX, out uint dpiY);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, SetWindowPosFlags uFlags);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        public static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, MonitorEnumProc lpfnEnum, int dwData);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, int lParam);

        /// <summary>
        /// Writes at most cchBuf characters, so pszBuf needs at least that capacity.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrFormatByteSizeEx(ulong ull, SFBS_FLAGS flags, StringBuilder pszBuf, uint cchBuf);

        /// <summary>
        /// The context must be given back through ImmReleaseContext with the same window.
        /// </summary>
        [DllImport("imm32.dll")]
        public static extern int ImmGetContext(IntPtr hWnd);

        [DllImport("imm32.dll")]
        public static extern int ImmGetOpenStatus(int hIMC);

        [DllImport("imm32.dll")]
        public static extern bool ImmReleaseContext(IntPtr hWnd, int hIMC);

        /// <summary>
        /// cchMax counts the terminating null, so the compacted path has at most cchMax - 1
        /// characters, and pszOut needs that capacity.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern bool PathCompactPathEx(StringBuilder pszOut, string pszSrc, uint cchMax, int dwFlags);

        /// <summary>
        /// Returns the length of the shared prefix, and achPath must hold MAX_PATH characters.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int PathCommonPrefix(string pszFile1, string pszFile2, StringBuilder achPath);
    }
}
