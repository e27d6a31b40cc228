using System;
using System.Runtime.InteropServices;
using System.Text;
namespace Days.LrdUtility
{
	/// <summary>
	/// P/Invoke declarations for shlwapi size formatting.
	/// </summary>
	internal class NativeMethods
	{
		/// <summary>
		/// cchBuf must not exceed pszBuf capacity; text is written into pszBuf.
		/// </summary>
		[DllImport("shlwapi.dll")]
		internal static extern IntPtr StrFormatByteSize64(ulong qdw,StringBuilder pszBuf,uint cchBuf);

		/// <summary>
		/// Sizes in bytes of the volume that holds path: free to the caller, total, free in all.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);
	}
}
