using System;
using System.Runtime.InteropServices;

namespace Days.Tools
{
    /// <summary>
    /// user32 calls used by the tools.
    /// </summary>
    public static class NativeMethods
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
    }
}
