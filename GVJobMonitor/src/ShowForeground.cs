/*
 * Posts custom window messages to the top-level windows of another process and brings a window to
 * the foreground. postMessaging stores the target in static fields and passes EnumerateWindows to
 * EnumWindows, which calls it for each top-level window to collect those owned by that process; it
 * then posts the message to each one. Because the target and the handle list are static, calls
 * must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JobMonitorExeWithHTML
{
    class ShowForeground
    {
        private static Process target_proc = null;
        private static List<IntPtr> target_hwnd = new List<IntPtr>();

        /// <summary>
        /// EnumWindows callback: keeps handles whose owning process id matches target_proc and
        /// returns 1 so enumeration continues over all windows.
        /// </summary>
        public static int EnumerateWindows(IntPtr hWnd, int lParam)
        {
            UInt32 processId = 0;
            NativeMethods.GetWindowThreadProcessId(hWnd, ref processId);
            if (processId == target_proc.Id)
                target_hwnd.Add(hWnd);

            return 1;
        }

        public static void show(Process target)
        {
            postMessaging(target, (int)wm.WM_SHOW_WINDOW);
        }

        public static void closeProp(Process target)
        {
            postMessaging(target, (int)wm.WM_USER_CLOSEPROP);
        }

        private static void postMessaging(Process target, int msg)
        {
            target_proc = target;
            target_hwnd.Clear();
            NativeMethods.EnumWindows(new NativeMethods.EnumerateWindowsCallback(EnumerateWindows), 0);

            // If no window was found, for example because the process shows none, nothing is
            // posted.
            if (target_hwnd.Count == 0) return;

            foreach (var h in target_hwnd)
                NativeMethods.PostMessage(h, msg, IntPtr.Zero, 1);
        }


        /// <summary>
        /// Temporarily sets the foreground lock timeout to 0 and restores the saved value at the
        /// end. If the foreground window belongs to another thread, input is attached to that
        /// thread around the activation calls and detached afterwards. The return value is
        /// SetForegroundWindow's result.
        /// </summary>
        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            UInt32 trans_time = 0;
            NativeMethods.SystemParametersInfoGet(NativeMethods.SPI_GETFOREGROUNDLOCKTIMEOUT, 0x0000, ref trans_time, 0x0000);
            NativeMethods.SystemParametersInfoSet(NativeMethods.SPI_SETFOREGROUNDLOCKTIMEOUT, 0x0000, 0x0000, 0x0000);

            UInt32 processId = 0;
            var foreground_threadId = NativeMethods.GetWindowThreadProcessId(NativeMethods.GetForegroundWindow(), ref processId);
            var current_threadId = NativeMethods.GetCurrentThreadId();

            var is_attached = foreground_threadId != current_threadId;
            if (is_attached)
                NativeMethods.AttachThreadInput(current_threadId, foreground_threadId, true);
            NativeMethods.SetActiveWindow(hWnd);
            var result = NativeMethods.SetForegroundWindow(hWnd);
            NativeMethods.BringWindowToTop(hWnd);
            if (is_attached)
                NativeMethods.AttachThreadInput(current_threadId, foreground_threadId, false);

            NativeMethods.SystemParametersInfoSet(NativeMethods.SPI_SETFOREGROUNDLOCKTIMEOUT, 0x0000, trans_time, 0x0000);

            return result;
        }


    }
}
