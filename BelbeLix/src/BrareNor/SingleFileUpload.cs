/*
 * Uploads a single local file over FTP. When bIsCheck is set, the file's folder relative to
 * rootString is appended to middleString. The folder is then cleaned of invalid path characters
 * and created through ftpUploadUtil.createFolder. A SIZE probe warns about an existing remote
 * file, and a STOR streams the content in buffer-sized chunks. SetFileVector, SetRootFolder and
 * SetParameter must run before Upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;
using System.Drawing;
using Days.JalveRio;

namespace BrareNor
{
    public class SingleFileUpload : FtpUploadBase, IFtpUplaod
    {
        private string UploadFile = string.Empty;

        #region 함수
        public bool GetSingleFile()
        {
            return true;
        }
        public void SetFileVector(List<string> list)
        {
            // Only the first entry is kept and any others are ignored; an empty list throws
            // ArgumentOutOfRangeException.
            UploadFile = list[0];
        }
        public void SetParameter(string host, string middle, bool bCheck, ulong size)
        {
            base.SetParameter(host, middle, bCheck, size);
        }

        public void SetRootFolder(string folder)
        {
            rootString = folder;
        }

        /// <summary>
        /// Returns the cleaned remote file name whether the upload finishes, is stopped by bCancel,
        /// or is declined at the warning. An empty local name returns that empty name after the
        /// folder has been created.
        /// </summary>
        public string Upload(ref FileStream fs, ref bool bIndCancel, ref bool bCancel, Action<ulong> act)
        {
            try
            {
                // 경로 파싱
                FileInfo fi = new FileInfo(UploadFile);

                // Unlike the multi-file uploader, the local subfolder is mirrored only when
                // bIsCheck is set, and the result is written back into the middleString field
                // itself.
                if (bIsCheck)
                {
                    string usingFolder = UploadFile.Replace(rootString, string.Empty);
                    usingFolder = usingFolder.Replace("\\", SlashString);

                    int nPos = usingFolder.IndexOf(SlashString);
                    if (nPos != -1)
                    {
                        // This uses the same arithmetic as the multi-file path: for root "C:\data"
                        // and file "C:\data\a\b\f.txt", "/a/b/f.txt" yields "a/b", so middleString
                        // gains "a/b/". A file directly in the root adds only "/".
                        middleString = middleString + usingFolder.Substring(nPos == 0 ? 1 : 0, Math.Max(0, usingFolder.Length - fi.Name.Length - 1 - (nPos == 0 ? 1 : 0)));
                        middleString += SlashString;
                    }
                }

                // 폴더 유효성 체크. Path.GetInvalidPathChars()는 '[' 이런거 체크하지 못한다.
                var wrongCharacters = Path.GetInvalidPathChars();
                string newFolderName = middleString;
                
                if (newFolderName.IndexOfAny(wrongCharacters) >= 0)
                {
                    newFolderName = wrongCharacters.Aggregate(newFolderName, (s, p) => s.Replace(p.ToString(), string.Empty));
                }

                if (!ftpUploadUtil.createFolder(Host, newFolderName))
                    throw(new Exception());

                if (string.IsNullOrEmpty(fi.Name))
                    return (fi.Name);

                // 파일 유효성 체크
                string newFileNname = string.Empty;
                
                var wrongChar = Path.GetInvalidFileNameChars();
                // The invalid file-name characters are stripped only when the name contains an
                // invalid path character.
                if (fi.Name.IndexOfAny(wrongCharacters) >= 0)
                {
                    newFileNname = wrongChar.Aggregate(fi.Name, (s, p) => s.Replace(p.ToString(), string.Empty));
                }
                else
                {
                    newFileNname = fi.Name;
                }

                // 사이즈로 있는 파일인지 체크
                FtpWebRequest reqCheck = BelbeLixer.CreateRequest(Host + newFolderName + newFileNname, "SIZE");
                // A failed probe, such as an error reply for a missing file, is swallowed by the
                // empty catch, and the upload proceeds.
                try
                {
                    bool bCan = false;
                    var act_show = new Action(() =>
                    {
                        var win = new Days.JalveRio.LrdMessageBox(BelbeLix.Properties.Resources.RES_strApplicationName,
                            BelbeLix.Properties.Resources.RES_v04_strWarning,
                            BelbeLix.Properties.Resources.RES_v04_strWarningSameFile + Environment.NewLine + "  " + newFileNname,
                            SystemIcons.Question, System.Windows.MessageBoxButton.YesNo,
                             string.Empty,
                            BelbeLix.Properties.Resources.Culture,
                            null, null,
                            true);

                        win.Show();
                        if (win.DialogResult.HasValue && win.DialogResult.Value == false)
                            bCan = true;
                    });

                    using (var response = (FtpWebResponse)reqCheck.GetResponse())
                    if (response.ContentLength > 0)
                    {
                        // Invoke waits for the dialog, so bCan holds the user's answer here. No
                        // once-only flag is needed, because there is just one file.
                        Application.Current.Dispatcher.Invoke(act_show);   // 파일이 있다는 Warning Box
                        bIndCancel = bCan;
                    }
                }
                catch
                { }

                // 업로드 시작
                FtpWebRequest request = BelbeLixer.CreateRequest(Host + newFolderName + newFileNname, "STOR");
                // A No at the warning, or a bIndCancel already set by the caller, returns the name
                // before any data is sent.
                if (bIndCancel)
                    return newFileNname;

                // The request stream is opened before the local file, so an unreadable local file
                // fails only after the STOR connection is open.
                using (Stream stream = request.GetRequestStream())
                {
                    using (fs = new FileStream(UploadFile, FileMode.Open, FileAccess.Read))
                    {
                        while (true)
                        {
                            int readCount = fs.Read(buffer, 0, buffer.Length);
                            if (readCount == 0)
                                break;
                            // The progress callback always receives 0 from this method.
                            stream.Write(buffer, 0, readCount);

                            /* 여기서는 UpdateFileSize를 넣을수 없다. 자신이 시작할때 넣은 숫자만큼 더 들어가기 때문에.. */
                            if (act != null)
                                act(0);

                            // Cancel only leaves the loop. The request is still completed below,
                            // so the bytes sent so far are committed and the name is returned as
                            // on success.
                            if (bCancel) break;
                        }
                    }
                }
                fs = null;

                FtpWebResponse response2 = (FtpWebResponse)request.GetResponse();
                response2.Close();

                return newFileNname;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
        #endregion
    }
}
