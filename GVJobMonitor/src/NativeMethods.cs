/*
 * Declares the Win32 calls for finding a process's top-level windows and bringing one forward.
 * EnumWindows, with its callback, and GetWindowThreadProcessId match windows to a process. The
 * remaining calls attach thread input, read or set the foreground lock timeout, post messages and
 * activate a window.
 */
using System;
using System.Runtime.InteropServices;

namespace JobMonitorExeWithHTML
{
    /// <summary>
    /// user32 / kernel32 calls that ShowForeground makes.
    /// </summary>
    internal static class NativeMethods
    {
        public const uint SPI_GETFOREGROUNDLOCKTIMEOUT = 0x2000;
        public const uint SPI_SETFOREGROUNDLOCKTIMEOUT = 0x2001;

        /// <summary>
        /// Called once for each top-level window; returning zero stops EnumWindows early, and
        /// nonzero continues.
        /// </summary>
        public delegate int EnumerateWindowsCallback(IntPtr hWnd, int lParam);

        [DllImport("user32.dll")]
        public static extern int EnumWindows(EnumerateWindowsCallback lpEnumFunc, int lParam);

        /// <summary>
        /// Writes the owning process id into lpdwProcessId and returns the id of the window's
        /// thread.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, int lParam);

        /// <summary>
        /// This is the same native function as the setter below, but here pvParam is passed by
        /// reference so the current value can be read back.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SystemParametersInfo")]
        public static extern bool SystemParametersInfoGet(uint uiAction, uint uiParam, ref uint pvParam, uint fWinIni);

        [DllImport("user32.dll", EntryPoint = "SystemParametersInfo")]
        public static extern bool SystemParametersInfoSet(uint uiAction, uint uiParam, uint pvParam, uint fWinIni);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("kernel32.dll")]
        public static extern uint GetCurrentThreadId();

        [DllImport("user32.dll")]
        public static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);

        [DllImport("user32.dll")]
        public static extern IntPtr SetActiveWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool BringWindowToTop(IntPtr hWnd);
    }
}
