/*
 * Holds the settings shared by both FTP uploaders: host, remote target folder, local root, a check
 * flag, a size value and one 256 KiB read buffer reused for every chunk read.
 */
using System.Windows;
using System.Windows.Threading;
using Days.JalveRio;

namespace BrareNor
{
    public class FtpUploadBase
    {
        #region 상수
        protected const string SlashString = "/";
        #endregion

        protected string Host = string.Empty;
        protected bool bIsCheck;
        protected string middleString = string.Empty;
        protected string rootString = string.Empty;
        protected byte[] buffer = new byte[1024 * 256];
        protected ulong totalByte;
        #region 함수
        /// <summary>
        /// Stores the values as given, with no checks; rootString is set separately by
        /// SetRootFolder.
        /// </summary>
        public void SetParameter(string host, string middle, bool bCheck, ulong size)
        {
            Host = host;
            bIsCheck = bCheck;
            middleString = middle;
            totalByte = size;
        }
        #endregion
    }
}
