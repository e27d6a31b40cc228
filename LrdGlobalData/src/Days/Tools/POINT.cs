/*
 * Mirrors the Win32 POINT layout, two sequential ints with X then Y, so GetCursorPos can fill it,
 * and converts explicitly to System.Drawing.Point.
 */
using System.Runtime.InteropServices;

namespace Days.Tools
{
    /// <summary>
    /// Win32 POINT, in screen pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static explicit operator System.Drawing.Point(POINT p)
        {
            return new System.Drawing.Point(p.X, p.Y);
        }
    }
}
