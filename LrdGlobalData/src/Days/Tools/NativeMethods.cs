using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Days.Tools
{
    /// <summary>
    /// user32 and shlwapi calls used by the tools and the client.
    /// </summary>
    public static class NativeMethods
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetCursorPos(out POINT lpPoint);

        /// <summary>
        /// With a null pszOut, pcchOut receives the needed length (characters, with the null).
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern uint AssocQueryString(Assoc.ASSOCF flags, Assoc.ASSOCSTR str, string pszAssoc, string pszExtra, StringBuilder pszOut, ref uint pcchOut);

        [DllImport("shlwapi.dll")]
        public static extern int AssocCreate(ref Guid clsid, ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out object ppv);
    }

    /// <summary>
    /// The shell's file association query (shlwapi): the class and interface ids for
    /// AssocCreate and the ASSOCF / ASSOCSTR values the client passes.
    /// </summary>
    public static class Assoc
    {
        public static Guid CLSID_QueryAssociations = new Guid("a07034fd-6caa-4954-ac3f-97a27216f98a");
        public static Guid IID_IQueryAssociations = new Guid("c46ca590-3c3f-11d2-bee6-0000f805ca57");

        [Flags]
        public enum ASSOCF : uint
        {
            NONE = 0x00000000,
            INIT_BYEXENAME = 0x00000002,
            NOTRUNCATE = 0x00000020,
            VERIFY = 0x00000040,
        }

        public enum ASSOCSTR
        {
            COMMAND = 1,
            FRIENDLYAPPNAME = 4,
        }
    }

    /// <summary>
    /// IQueryAssociations (shlwapi), as far as the client calls it: Init binds it to one key,
    /// GetString reads one string of that key (with a null pszOut, pcchOut receives the length).
    /// </summary>
    [ComImport]
    [Guid("c46ca590-3c3f-11d2-bee6-0000f805ca57")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQueryAssociations
    {
        void Init(Assoc.ASSOCF flags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssoc, UIntPtr hkProgid, IntPtr hwnd);

        void GetString(Assoc.ASSOCF flags, Assoc.ASSOCSTR str, [MarshalAs(UnmanagedType.LPWStr)] string pszExtra, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszOut, ref int pcchOut);
    }
}
